/*
 * Holds the description and lot IDs for a new inventory check and validates them before use.
 */
using System;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Diagnostics;
using System.Collections.Generic;


namespace QuameFen.Shared.Core.Models.LotManager.InventoryCheck
{
	public class CreateCheckRequest
	{
		public CreateCheckRequest ()
		{
			Logger.Trace ("[CreateCheckRequest:CreateCheckRequest]");
			Description = string.Empty;		
			Lots = new List<long>();
		}

		public string Description { get; set; }


		public List<long> Lots { get; set; }
			

		/// <summary>
		/// The description is checked first, so a request missing both reports only "No
		/// Description". Any failure is thrown as an ArgumentException, so a normal return is
		/// always null. A new instance fails until Description is set, because it starts empty.
		/// </summary>
		public string Validate()
		{
			string sError = null;

			if (Description == null || Description.Length == 0)
			{
				// Description is missing
				sError = "No Description";
			} 
			else
			if (Lots == null || Lots.Count == 0)
			{
				// No check spots
				sError = "One or more lots must be selected";
			}

			if (sError != null) {
				throw new ArgumentException (sError);
			}
			return sError;

		}

		public override string ToString ()
		{
			return StringUtilities.GetProperties (this);
		}
	}
}
