/*
 * Defines an alert service, generic over the navigation target, that can show notifications and
 * refresh itself.
 */
namespace BririDex.Shared.Core.UI.Alert
{
    public interface IAlertManager<T>
    {
        bool Refresh();
        bool Notify(string sTitle, string sMessage, T eNavigation);
        bool Notify(string sTitle, string sMessage, T eNavigation, bool bAudible);
    }
}
