namespace QuameFen.Shared.Core.Models.Session
{
	/// <summary>
	/// The codes SessionModel stores under "SessionCredentialsType" after a login.
	/// </summary>
	public enum SessionCredentialsType
	{
		Unknown = 0,
		Driver = 1,
		User = 2
	}
}
