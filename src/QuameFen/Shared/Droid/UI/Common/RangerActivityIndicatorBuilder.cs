/*
 * Wraps an inflated activity-indicator view, looks up its three text labels and its cancel button
 * once, hides them all, and lets callers reveal and fill each one through chained calls. The
 * constructor must run the lookup before HideAll, because hiding works on the looked-up fields.
 * Any part missing from the layout stays null, and every later call on that part is skipped
 * without error.
 */
using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.Common
{
	public class RangerActivityIndicatorBuilder
	{
		/// <summary>
		/// The root view that the parts are looked up in; when it is null, every part field stays
		/// null and the builder shows nothing.
		/// </summary>
		protected View m_oView = null;
		protected TextView m_oTopLabel = null;
		protected TextView m_oBottomLabel = null;
		protected TextView m_oBottomSmallLabel = null;
		protected Button m_oCancelButton = null;

		public RangerActivityIndicatorBuilder (View oView)
		{
			m_oView = oView;
			InitiailizeReferences ();

			HideAll ();
		}

		protected void InitiailizeReferences()
		{
			if (m_oView != null) {
				m_oTopLabel = m_oView.FindViewById<TextView> (global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_above_text);
				m_oBottomLabel = m_oView.FindViewById<TextView> (global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_below_text);
				m_oBottomSmallLabel = m_oView.FindViewById<TextView> (global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_below_small_text);

				m_oCancelButton = m_oView.FindViewById<Button> (global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_cancel_button);
			} 
		}

		/// <summary>
		/// Returns false without changing anything when the view is null, so callers can pass parts
		/// that were never found.
		/// </summary>
		protected bool SetViewState(View oView,ViewStates eViewState)
		{
			bool bSuccess = false;

			if (oView != null) {
				oView.Visibility = eViewState;
				bSuccess = true;
			}

			return bSuccess;
		}

		protected void HideAll()
		{
			SetViewState (m_oTopLabel, ViewStates.Gone);
			SetViewState (m_oBottomLabel, ViewStates.Gone);
			SetViewState (m_oBottomSmallLabel, ViewStates.Gone);
			SetViewState (m_oCancelButton, ViewStates.Gone);
		}

		protected bool SetTextViewText(TextView oTextView, string sText)
		{
			bool bSuccess = false;

			if (oTextView != null) {
				oTextView.Text = sText;
				bSuccess = true;
			}

			return bSuccess;
		}

		/// <summary>
		/// The label is shown before its text is set; both steps do nothing when the label was not
		/// found, and the builder is returned for chaining.
		/// </summary>
		public RangerActivityIndicatorBuilder SetTopLabel(string sText)
		{
			SetViewState (m_oTopLabel, ViewStates.Visible);
			SetTextViewText (m_oTopLabel, sText);

			return this;
		}

		public RangerActivityIndicatorBuilder SetBottomLabel(string sText)
		{
			SetViewState (m_oBottomLabel, ViewStates.Visible);
			SetTextViewText (m_oBottomLabel, sText);

			return this;
		}			

		public RangerActivityIndicatorBuilder SetBottomSmallLabel(string sText)
		{
			SetViewState (m_oBottomSmallLabel, ViewStates.Visible);
			SetTextViewText (m_oBottomSmallLabel, sText);
			return this;
		}			

		/// <summary>
		/// The handler is added with +=, so calling this twice attaches it twice and one click runs
		/// both. When the button is absent, both the visibility change and the handler are skipped.
		/// </summary>
		public RangerActivityIndicatorBuilder SetCancel(EventHandler oHandler)
		{
			if (m_oCancelButton != null) {
				SetViewState (m_oCancelButton, ViewStates.Visible);
				m_oCancelButton.Click += oHandler;				
			}

			return this;
		}			
	}
}
