/*
 * Builds string lists of vehicle makes, and of the models for one make, from the
 * VehicleMakeModelDataModel resolved through TinyIoC. Results are appended to a list the caller
 * supplies, and that same list is returned. An optional forced value is added when the stored data
 * lacks it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyIoC;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using System.Linq;
using QuameFen.Shared.Core.Models.Common;

namespace QuameFen.Shared.Core.Models.LotManager
{
	public class VehicleMakeModelModel:RangerModel
	{
		public VehicleMakeModelModel ()
		{
		}

		public async Task<List<string>> GetMakes()
		{
			return await GetMakes (new List<string> ());
		}

		/// <summary>
		/// Entries already in oList stay ahead of the queried makes, and a null oList is replaced
		/// by a new list. If the data model resolves to null or returns no items, the list comes
		/// back unchanged.
		/// </summary>
		public async Task<List<string>> GetMakes(List<string> oList, string sForcedMake=null)
		{
			List<string> lstCurrent = oList;
			if (lstCurrent == null) {
				lstCurrent = new List<string> ();
			}
			Logger.Trace ("[VehicleMakeModelModel:GetMakes]");
			VehicleMakeModelDataModel oModel = TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel>();

			if (oModel != null) {
				List<VehicleMakeModel> lstItems = await  oModel.QueryMakes ();
				if (lstItems != null) {

					// The forced make is matched after trimming and ignoring case, so " ford "
					// finds "Ford" and nothing is added. When it is absent, it is added with its
					// text as given and the items are re-sorted by Make; otherwise the queried
					// order is kept.
					if (sForcedMake != null && sForcedMake.Trim ().Length > 0) {
						if (lstItems.FindIndex (obj => obj.Make.Trim ().ToLower ().Equals (sForcedMake.Trim ().ToLower ())) < 0) {
							Logger.Trace ("[VehicleMakeModelModel:GetMakes] Forced Insert");
							lstItems.Add (new VehicleMakeModel (){ Make = sForcedMake });
							lstItems = lstItems.OrderBy (arg => arg.Make).ToList ();
						}
					}

					foreach (VehicleMakeModel oCurrent in lstItems) {
						lstCurrent.Add (oCurrent.Make);

					}
				}

			}

			return lstCurrent;

		}


		public async Task<List<string>> GetModels(string sMake)
		{
			return await GetModels (sMake,new List<string> ());
		}


		public async Task<List<string>> GetModels(string sMake, List<string> oList, string sForcedModel=null)
		{
			List<string> lstCurrent = oList;
			if (lstCurrent == null) {
				lstCurrent = new List<string> ();
			}
			Logger.Trace ("[VehicleMakeModelModel:GetModels]");

			// A null make skips the query and returns the list untouched. The forced model follows
			// the same match, insert and re-sort rule as in GetMakes, but compares on Model.
			if (sMake != null) {

				VehicleMakeModelDataModel oModel = TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel>();

				if (oModel != null) {
					List<VehicleMakeModel> lstItems = await  oModel.QueryModels (sMake);
					if (lstItems != null) {

						if (sForcedModel != null && sForcedModel.Trim ().Length > 0) {
							if (lstItems.FindIndex (obj => obj.Model.Trim ().ToLower ().Equals (sForcedModel.Trim ().ToLower ())) < 0) {
								Logger.Trace ("[VehicleMakeModelModel:GetModels] Forced Insert");
								lstItems.Add (new VehicleMakeModel (){ Model = sForcedModel });
								lstItems = lstItems.OrderBy (arg => arg.Model).ToList ();
							}
						}

						foreach (VehicleMakeModel oCurrent in lstItems) {
							lstCurrent.Add (oCurrent.Model);

						}
					}

				}

			}

			return lstCurrent;

		}

	}
}
