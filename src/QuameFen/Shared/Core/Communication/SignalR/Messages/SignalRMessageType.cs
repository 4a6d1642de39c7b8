namespace QuameFen.Shared.Core.Communication.SignalR.Messages
{
	/// <summary>
	/// The kinds of pushed message SignalRMessage maps its codes to.
	/// </summary>
	public enum SignalRMessageType
	{
		Unknown = 0,
		Ack,
		Ping,
		PrivatePropertyTowCompanyLotsUpdated,
		PrivatePropertySpotterJobAssigned,
		PrivatePropertySpotterJobUnassigned,
		PrivatePropertySpotterJobUpdated,
		PrivatePropertyViolationUpdated
	}
}
