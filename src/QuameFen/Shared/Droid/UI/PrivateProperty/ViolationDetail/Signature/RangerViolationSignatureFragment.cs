/*
 * Shows whether a violation has been signed and opens the signature editor. UfInitializeForm wires
 * the sign button, throttled by EventLimiter, to start RangerViolationEditSignatureActivity.
 * UfPopulateForm reads the violation from a new ViolationModel and shows either "No" or the time
 * and date of its last approved signature.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Signature
{
    public class RangerViolationSignatureFragment : BaseFragment
    {
        public RangerViolationSignatureFragment()
        {
            Logger.Trace("[RangerViolationSignatureFragment:RangerViolationSignatureFragment]");
        }

        public override View UfPrepareForm (LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationSignatureFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.ranger_pp_violationdetail_signature_fragment, oContainer, false);
        }

        public override void UfInitializeForm (View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationSignatureFragment:UfInitializeForm]");

            Button oButtonSign = View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_signature_fragment_sign_button);
            if (oButtonSign != null)
            {
                oButtonSign.Click += (object sender, EventArgs e) =>
                {
                    // Clicks EventLimiter reports as too soon after the previous one are ignored,
                    // so a double tap opens the editor once.
                    if (!EventLimiter.IsEventTooSoon(oButtonSign))
                    {
                        Logger.Trace("[RangerViolationSignatureFragment:UfInitializeForm] Sign Clicked!");

                        Intent oIntent = new Intent(Activity, typeof(RangerViolationEditSignatureActivity));
                        StartActivity(oIntent);
                    }
                };
            }
        }

        public async override Task UfPopulateForm ()
        {
            Logger.Trace("[RangerViolationSignatureFragment:UfPopulateForm]");

            var oModel = new ViolationModel();
            var oViolation = await oModel.GetViolation();
            // When no violation is returned, the text view is left with whatever the layout or an
            // earlier populate put there.
            if (oViolation != null)
            {
                Logger.Trace("[RangerViolationSignatureFragment:UfPopulateForm] oViolation=" + oViolation.ToString());

                var bSigned = "No";
                DateTime? oLastDateTime = oViolation.LastApprovedSignatureDateTime;
                // Both null and DateTime.MinValue count as unsigned. Any later value is shown as
                // the short time, the word "on", then the short date, each in the current
                // culture's format.
                if (oLastDateTime.HasValue && oLastDateTime.Value > DateTime.MinValue)
                {
                    bSigned = string.Format("{0} on {1}", oLastDateTime.Value.ToShortTimeString(), oLastDateTime.Value.ToShortDateString());
                }

                // The same text view receives either "No" or the formatted time, so it must be
                // sized for the longer string.
                SetTextViewValue(Resource.Id.ranger_pp_violationdetail_signature_fragment_signature_text, bSigned);
            }
        }
    }
}
