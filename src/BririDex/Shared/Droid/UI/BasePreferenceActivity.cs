using System;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Preferences;
using Android.Widget;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Droid.UI
{
	/**
	* BasePreferenceActivity
	* 
	* Base Implimentation to manage Preference UI
	* 
	* 1) Override OnCreate(), and call the super.OnCreate() method passing in the bundle. 
	* 		The preference XML file is the source for the Preference Screen for this Activity instance.
	* 		The Intent assigned to this Activity instance will need both the Preference Screen XML resource id, AND 
	* 		the String resource id for this Activity Instance Title set on the Intent extras as such:
	* 			myIntent.PutExtra('TitleResourceId', [a valid string resource id]);
	* 			myIntent.PutExtra('PreferenceResourceId', [a valid xml resource id]);
	*		The title will be used to set the ActionBars title. 
	**/
	[Activity(Label = "BasePreferenceActivity")]
	public class BasePreferenceActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
	{

		/// <summary>
		/// Both ids are read with GetIntExtra and a default of 0, so they must be put on the Intent
		/// as ints; 0 or a negative value counts as missing.
		/// </summary>
		public const string INTENT_PARAMETER_TITLE_RESOURCE_ID = "TitleResourceId";
		public const string INTENT_PARAMETER_PREFERENCE_RESOURCE_ID = "PreferenceResourceId";


		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			Logger.Trace("[BasePreferenceActivity:OnCreate]");

			/* Get the Title */
			int iTitle = Intent.GetIntExtra(INTENT_PARAMETER_TITLE_RESOURCE_ID, 0);
			// Only this id is required: a missing title is only logged, but a missing preference
			// resource makes OnCreate throw.
			int iPreferencesResourceID = Intent.GetIntExtra(INTENT_PARAMETER_PREFERENCE_RESOURCE_ID, 0);

			/* Set the Title for the Action bar */
			if (iTitle > 0)
			{
				/* NOTE: Active Action Bar is assumed, but may not exist */
				try
				{
					// ActionBar can be absent for the theme in use, so any exception here is
					// swallowed and the screen still loads.
					ActionBar.SetTitle(iTitle);
				}
				catch (Exception)
				{
					//Well we tried, don't worry about it
					Logger.Trace("[BasePreferenceActivity:OnCreate] No Action Bar");
				}
			}
			else
			{
				Logger.Trace("[BasePreferenceActivity:OnCreate] WARNING- No Title for Preference Screen");			
			}

			/* Get the Preferences */
			if (iPreferencesResourceID > 0)
			{
				/* Apply Preference Screens */
				this.AddPreferencesFromResource(iPreferencesResourceID);

				/* Set the Default Values for this Preferences Screen */
				PreferenceManager.SetDefaultValues(this.ApplicationContext, iPreferencesResourceID, false);

				/* Get a reference to the Preference Screen */
				PreferenceScreen oScreen = PreferenceScreen;

				/* Update the Summaries! */
				for (int i = 0; i < oScreen.PreferenceCount; i++)
				{
					// Summaries are filled once here; afterwards only the change listener keeps
					// them current.
					initSummary(oScreen.GetPreference(i));
				}

			}
			else
			{
				// Thrown after base.OnCreate has run, so the activity fails during creation
				// instead of showing an empty screen.
				throw new Exception("INTENT_PARAMETER_PREFERENCE_RESOURCE_ID is missing from the Intent. See BasePreferenceActivity for additional details.");				
			}
		}


		protected override void OnResume()
		{
			// The listener is registered on resume and removed on pause, so summaries are not
			// updated while the screen is in the background.
			base.OnResume();

			// Setup the Preference Screens listener to fire whenever a preference is changed
			PreferenceScreen.SharedPreferences
				.RegisterOnSharedPreferenceChangeListener(this);

		}
		protected override void OnPause()
		{
			base.OnPause();

			// Setup the Preference Screens listener to stop firing when we are not active
			PreferenceScreen.SharedPreferences
				.UnregisterOnSharedPreferenceChangeListener(this);
		}


		/* When one of our preferences changes, call this method so we can update the summary: */
		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
		{
			// FindPreference may return null for a key not on this screen; updatePrefSummary then
			// matches neither type and does nothing.
			updatePrefSummary(FindPreference(key));
		}

		/* This method loops through all the preferences in the Preference Screen so we can 
		 * call the updatePrefSummary() method - this will do an initial update of all the summaries */
		protected void initSummary(Preference p)
		{
			/* build into catergories if layout uses it. Recurssion used to support Custom epresonalizations */
			if (p is PreferenceCategory)
			{
				// Only PreferenceCategory is walked into; a nested PreferenceScreen is neither a
				// category nor a list or text preference, so its children keep their own
				// summaries.
				PreferenceCategory pCat = (PreferenceCategory)p;
				for (int i = 0; i < pCat.PreferenceCount; i++)
				{
					initSummary(pCat.GetPreference(i));
				}
			}
			else
			{
				updatePrefSummary(p);
			}
		}


		/* This method will update the Summary for the supplied Preference so it matches the current selection 
		 * This is so we can handle ListPreference as well as EditTextPreference (String, Numerical, Phone, etc) */
		protected void updatePrefSummary(Preference p)
		{
			if (p is ListPreference)
			{
				ListPreference listPref = (ListPreference)p;
				// Entry is the label shown to the user, not the stored value, and is null when the
				// value matches no entry.
				p.Summary = listPref.Entry;
			}

			if (p is EditTextPreference)
			{
				EditTextPreference editTextPref = (EditTextPreference)p;
				String sValue = editTextPref.Text;

				Logger.Trace("[BasePreferenceActivity:updatePrefSummary] editTextPref=" + editTextPref.ToString());
				Logger.Trace("[BasePreferenceActivity:updatePrefSummary] InputType=" + editTextPref.EditText.InputType);

				// Set value to asteriks (*) if stored value should be protected by a pwd field
				int iInputType = (int)editTextPref.EditText.InputType & (int)Android.Text.InputTypes.MaskVariation;
				// MaskVariation keeps only the variation bits, so the class bits (text or number)
				// do not stop a match. A stored "abc12" shows as "*****": the length stays visible
				// but the characters do not.
				bool bTreatAsPwdField = (iInputType == (int)Android.Text.InputTypes.TextVariationPassword) ||
									(iInputType == (int)Android.Text.InputTypes.TextVariationWebPassword) ||
									(iInputType == (int)Android.Text.InputTypes.NumberVariationPassword);
				
				if (bTreatAsPwdField && sValue != null)
				{
					sValue = new String('*', sValue.Length);
				}

				// A null Text leaves the summary empty instead of keeping the XML summary.
				p.Summary = sValue;

			}
		}

	}
}
