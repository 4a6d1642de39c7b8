/*
 * Hosts the violation type list screen by setting its content layout during initialization.
 * Population, pause and cleanup only write trace lines, and the list data is loaded by the list
 * fragment rather than here.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;

using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.ViolationTypes
{
	using Resource = global::Shared.Droid.Resource;

	/// <summary>
	/// The activity declares that it handles orientation and screen-size changes itself, so Android
	/// does not recreate it on rotation and the loaded list is kept.
	/// </summary>
	[Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class RangerViolationTypeListActivity : BaseFragmentActivity
	{
		public RangerViolationTypeListActivity () { }


		public override void UfInitializeScreen (Bundle oBundle)
		{
			Logger.Trace ("[RangerViolationTypeListActivity:UfInitializeScreen]");
			this.SetContentView (Resource.Layout.ranger_pp_lotdetail_violationtype_activity);
		}


		/// <summary>
		/// No data is fetched at this level; RangerViolationTypeListFragment loads and binds the
		/// violation types.
		/// </summary>
		public async override Task UfPopulateScreen ()
		{
			Logger.Trace ("[RangerViolationTypeListActivity:UfPopulateScreen]");
		}


		public override void UfPauseScreen()
		{
			Logger.Trace ("[RangerViolationTypeListActivity:UfPauseScreen]");
		}


		public override void UfCleanupScreen()
		{
			Logger.Trace ("[RangerViolationTypeListActivity:UfCleanupScreen]");
		}
	}
}
