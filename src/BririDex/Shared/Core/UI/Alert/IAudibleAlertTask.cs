/*
 * Start call and stop request for an audible alert, each returning a boolean.
 */
namespace BririDex.Shared.Core.UI.Alert
{
	public interface IAudibleAlertTask
	{
		bool Start();
		bool PleaseStop();
	}
}
