/*
 * Groups views under an ID so that one Show call makes one set of views visible and another set
 * hidden. Every constructor chains to the four-argument one. Single-view overloads wrap the view
 * in a one-item list. The ID-only overload builds a list holding just null, which is skipped, so
 * Show does nothing and returns true. Exceptions thrown by a view are logged and make Show return
 * false.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System.Collections.Generic;

namespace BririDex.Shared.Core.UI.ViewCoordination
{
	public class CoordinatedViewGroup<T>
	{
		public CoordinatedViewGroup(T oID)
			: this(oID, new List<IPlatformView> () { null }, null) {
			Logger.Trace ("[CoordinatedViewGroup:CoordinatedViewGroup:6]");
		}

		public CoordinatedViewGroup(T oID, IPlatformView lShow)
			: this(oID, new List<IPlatformView> () { lShow }, null) {
			Logger.Trace ("[CoordinatedViewGroup:CoordinatedViewGroup:5]");
		}

		public CoordinatedViewGroup(T oID, IPlatformView lShow, bool bBackNavigationEnabled)
			: this(oID, new List<IPlatformView> () { lShow }, null, bBackNavigationEnabled) {
			Logger.Trace ("[CoordinatedViewGroup:CoordinatedViewGroup:4]");
		}

		public CoordinatedViewGroup(T oID, List<IPlatformView> lShow)
			: this(oID, lShow, null) {
			Logger.Trace ("[CoordinatedViewGroup:CoordinatedViewGroup:3]");
		}

		public CoordinatedViewGroup(T oID, List<IPlatformView> lShow, bool bBackNavigationEnabled)
			: this(oID, lShow, null, bBackNavigationEnabled) {
			Logger.Trace ("[CoordinatedViewGroup:CoordinatedViewGroup:2]");
		}

		/// <summary>
		/// A null lHide means nothing is hidden. BackNavigationEnabled defaults to true and is
		/// stored here but not read by Show.
		/// </summary>
		public CoordinatedViewGroup(T oID, List<IPlatformView> lShow, List<IPlatformView> lHide, bool bBackNavigationEnabled = true) {
			Logger.Trace ("[CoordinatedViewGroup:CoordinatedViewGroup:1]");

			ID = oID;
			ShowViews = lShow;
			HideViews = lHide;
			BackNavigationEnabled = bBackNavigationEnabled;
		}


		public T ID { get; set; }

		public List<IPlatformView> ShowViews { get; set; }

		public List<IPlatformView> HideViews { get; set; }

		public bool BackNavigationEnabled{ get; set; }

		/// <summary>
		/// Null lists and null entries are skipped. An exception from one view sets the result to
		/// false, but the loop still goes on to the remaining views.
		/// </summary>
		private bool UpdateVisibility(List<IPlatformView> lViews, bool bShow) {
			bool bSuccess = true;
			if (lViews != null) {
				foreach (IPlatformView oView in lViews) {
					if (oView != null) {
						try {
							if (bShow) {
								oView.Show ();
							}
							else {
								oView.Hide ();
							}
						}
						catch (Exception e) {
							Logger.Trace("[CoordinatedViewGroup:Show] EXCEPTION e=" + e.ToString());
							bSuccess = false;
						}
					}
				}
			}
			return bSuccess;
		}

		public bool Show() {
			bool bSuccess = false;
			// && short-circuits: if any shown view throws, HideViews are never hidden. For
			// example, if one of two show views fails, the result is false and the hide list is
			// left untouched.
			if (UpdateVisibility (ShowViews, true) && UpdateVisibility(HideViews, false)) {
				bSuccess = true;
			}

			Logger.Trace ("[CoordinatedViewGroup:Show] bSuccess=" + bSuccess);
			return bSuccess;
		}
	}
}
