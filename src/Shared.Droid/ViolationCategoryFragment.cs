/*
 * Maps each of the violation detail list's six options to a screen, once as an activity type and
 * once as a new fragment, for the base category fragment to call. The two switches list the same
 * options and must be changed together, because an option handled in only one gives null from the
 * other. Any option neither switch handles logs a warning and yields null.
 */
using System;
using Android.Support.V4.App;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Pictures;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Signature;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.TowStatus;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationLocation;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationStatus;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationSummary;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

namespace Shared.Droid
{
	/// <summary>
	/// The Violation Detail hub of this app: its six rows open Pictures, Signature, Tow Status,
	/// Location, Summary and Status, as the Lot Detail hub opens its own.
	/// </summary>
	public class ViolationCategoryFragment : RangerCategoryFragment
	{
		/// <summary>
		/// Only the type is returned here. oType stays null for an unmatched option, and that null
		/// is returned as is.
		/// </summary>
		protected override Type GetActivityType( ListOption eSelectedListOption )
		{
			Type oType = null;

			switch( eSelectedListOption )
			{
				case ListOption.Pictures:
					oType = typeof( RangerViolationPictureGridActivity );
					break;
				case ListOption.Signature:
					oType = typeof( RangerViolationSignatureActivity );
					break;
				case ListOption.TowStatus:
					oType = typeof( RangerViolationTowStatusActivity );
					break;
				case ListOption.ViolationLocation:
					oType = typeof( RangerViolationLocationMapActivity );
					break;
				case ListOption.ViolationSummary:
					oType = typeof( RangerViolationSummaryActivity );
					break;
				case ListOption.ViolationStatus:
					oType = typeof( RangerViolationStatusActivity );
					break;
				default:
					Logger.Trace( "[ViolationCategoryFragment:GetActivityType] WARNING - UNHANDLED LISTOPTION" );
					break;
			}

			return oType;
		}

		/// <summary>
		/// A new fragment is made on every call, so no two callers share one. An unmatched option
		/// returns null after the warning.
		/// </summary>
		protected override Fragment GetFragment( ListOption eSelectedListOption )
		{
			Fragment oFragment = null;

			Logger.Trace( "[ViolationCategoryFragment:GetFragment] eSelectedListOption=" + eSelectedListOption );

			switch( eSelectedListOption )
			{
				case ListOption.Pictures:
					oFragment = new RangerViolationPictureGridFragment();
					break;
				case ListOption.Signature:
					oFragment = new RangerViolationSignatureFragment();
					break;
				case ListOption.TowStatus:
					oFragment = new RangerViolationTowStatusFragment();
					break;
				case ListOption.ViolationLocation:
					oFragment = new RangerViolationLocationMapFragment();
					break;
				case ListOption.ViolationSummary:
					oFragment = new RangerViolationSummaryFragment();
					break;
				case ListOption.ViolationStatus:
					oFragment = new RangerViolationStatusFragment();
					break;
				default:
					Logger.Trace( "[ViolationCategoryFragment:GetFragment] WARNING - UNHANDLED LISTOPTION" );
					break;
			}

			return oFragment;
		}
	}
}
