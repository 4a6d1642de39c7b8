/*
 * Shows an about dialog for the app. Show fills resource templates with the app name and the
 * version and host system from ApplicationInfo, then displays the message as HTML in an
 * AlertDialog whose links become clickable after it opens.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using BririDex.Shared.Core.Environment;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.Common
{
    public class RangerAboutDialog
    {
        public RangerAboutDialog()
        {

        }

        public void Show(Context oContext)
        {
            string strOrg = oContext.Resources.GetString(Resource.String.ranger_general_company_name);
            string strAppName = oContext.Resources.GetString(Resource.String.ranger_general_app_name);
            string strAboutTitle = oContext.Resources.GetString(Resource.String.ranger_about_title);
            string strAboutMessage = oContext.Resources.GetString(Resource.String.ranger_about_message);

            SystemInfo sys = new SystemInfo(null);
            ApplicationInfo app = new ApplicationInfo(null);

            strAboutTitle = string.Format(strAboutTitle, strAppName);
            // The message template gets the app name as {0} and the version and host system,
            // joined by one space, as {1}.
            strAboutMessage = string.Format(strAboutMessage, strAppName, app.AppVersion + " " + app.HostSystem);



            AlertDialog oDialog = new AlertDialog.Builder(oContext)
            .SetTitle(strAboutTitle) //Dialog title
            .SetMessage(Android.Text.Html.FromHtml(strAboutMessage)) //Dialog message
            .SetPositiveButton("OK", HandleDialogOK) // CALL METHOD.
            .Create();
            oDialog.Show();

            // The message view is looked up only after Show, since the dialog builds its views
            // then; LinkMovementMethod makes links in the HTML message respond to taps.
            TextView tVw = (TextView)oDialog.FindViewById(Android.Resource.Id.Message);
            tVw.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
        }

        //The handle OK click event handler
        static EventHandler<DialogClickEventArgs> HandleDialogOK = (senderAlert, args) =>
        {

        };
    }
}
