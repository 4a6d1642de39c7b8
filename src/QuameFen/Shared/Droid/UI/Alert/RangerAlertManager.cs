using Android.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.App;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Alert;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.UI.Alert;
using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.Alert
{
    /// <summary>
    /// The app's alert manager: presents an alert as AndroidAlertManager does and stores the
    /// alerts whose type says logged (a SignalR ping, TimedAndLogged) with AppAlertModel, so the
    /// App Alerts screen lists them. A Home alert, once acknowledged, bounces the screen home.
    /// </summary>
    public class RangerAlertManager : AndroidAlertManager<RangerAlertType>
    {
        public RangerAlertManager() : base()
        {
            Logger.Trace("[RangerAlertManager:RangerAlertManager]");
        }

        public async override Task<bool> ShowAlert(BaseApplication oApplication, Activity oActivity, string sTitle, string sMessage, RangerAlertType eNavigation, bool bAudible)
        {
            Logger.Trace("[RangerAlertManager:ShowAlert] eNavigation=" + eNavigation);

            if ((eNavigation == RangerAlertType.Ping) || (eNavigation == RangerAlertType.TimedAndLogged))
            {
                bool bLogged = await new AppAlertModel().Add(sTitle, sMessage);
                Logger.Trace("[RangerAlertManager:ShowAlert] bLogged=" + bLogged);
            }

            return await base.ShowAlert(oApplication, oActivity, sTitle, sMessage, eNavigation, bAudible);
        }

        protected async override Task Acknowledged(Activity oActivity, RangerAlertType eNavigation)
        {
            Logger.Trace("[RangerAlertManager:Acknowledged] eNavigation=" + eNavigation);

            if ((eNavigation == RangerAlertType.Home) && (oActivity is BaseFragmentActivity))
            {
                ((BaseFragmentActivity)oActivity).NavigateUp(BaseFragmentActivity.NavigateUpTypeEnum.Home);
            }
            else
            {
                await base.Acknowledged(oActivity, eNavigation);
            }
        }
    }
}
