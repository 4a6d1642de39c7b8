using System;
using BririDex.Shared.Core.Database;
using SQLite;


namespace QuameFen.Shared.Core.Database.VehicleMakesModels
{
	/// <summary>
	/// One locally stored make and model pair; a make appears once per model.
	/// </summary>
	public class VehicleMakeModel : BaseTable
	{
		public VehicleMakeModel() {}

		/// <summary>
		/// The local row key.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int VehicleMakeModelInternalID { get; set; }

		[Indexed]
		public string Make { get; set; }
		public string Model { get; set; }
	}
}
