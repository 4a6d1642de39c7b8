/*
 * Adds no members, so it carries the same session ID, company lot ID and all-lots flag as the
 * save-from-session request payload.
 */
namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
	using Newtonsoft.Json;
	using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession;

	public class PatrolAssignmentRequestOutboxMessage : SaveFromSessionRequestPayload
	{
	}
}
