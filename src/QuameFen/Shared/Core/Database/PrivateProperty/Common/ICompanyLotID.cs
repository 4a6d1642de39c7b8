namespace QuameFen.Shared.Core.Database.PrivateProperty.Common
{
	/// <summary>
	/// A stored row that belongs to a company lot; summaries read CompanyLotID by reflection.
	/// </summary>
	public interface ICompanyLotID
	{
		long CompanyLotID { get; }
	}
}
