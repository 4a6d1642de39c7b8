/*
 * Abstracts sending one outbox message asynchronously and reports the outcome as a boolean.
 */
namespace BririDex.Shared.Core.Database.Outbox
{
	using System.Threading.Tasks;

	public interface IOutboxSender
	{
		Task<bool> SendMessage (OutboxMessage oOutboxMessage);
	}
}
