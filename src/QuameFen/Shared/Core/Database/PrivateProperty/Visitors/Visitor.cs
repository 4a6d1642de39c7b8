/*
 * Row for a visitor record kept in a SQLite table, indexed on IDs, lot and licence plate for
 * lookups.
 */
using System;
using BririDex.Shared.Core.Database;
using SQLite;


namespace QuameFen.Shared.Core.Database.PrivateProperty.Visitors
{
	public class Visitor : BaseTable
	{
		public Visitor() {}

		/// <summary>
		/// SQLite assigns this local key on insert; it is separate from VisitorID.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int VisitorInternalID { get; set; }

		[Indexed]
		public long VisitorID { get; set; }
		[Indexed]
		public Guid VisitorGuid { get; set; }
		[Indexed]
		public long CompanyLotID { get; set; }
		public long ViolationTypeID { get; set; }

		[Indexed]
		public string LicencePlate { get; set; }
		public string LicenceState { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime StatusDate { get; set; }
		public string Status { get; set; }
	}
}
