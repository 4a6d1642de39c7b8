/*
 * Wraps the context's default SharedPreferences. The constructor applies any XML defaults, opens
 * the preferences, and on first run lets LoadHiddenDefaults write extra values. It then stores a
 * marker key so that later launches skip that first-run step. The getters return empty, 0 or false
 * when a key is missing or a read fails. The setters write one key at a time with Apply and
 * swallow any exception.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Preferences;

using BririDex.Shared.Core.Settings;
using BririDex.Shared.Core.Diagnostics;


// ================================================================================================
namespace BririDex.Shared.Droid.Settings
{
	public class AndroidSettings : IPlatformSettings 
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// PREFERENCE_HIDDEN_DEFAULTS_INITIALIZED
		/// </summary>
		protected const string PREFERENCE_HIDDEN_DEFAULTS_INITIALIZED = "_OutrHiddenDefaultsInitialized_";


		// --------------------------------------------------------------------------------
		/// <summary>
		/// m_oPreferences
		/// </summary>
		protected ISharedPreferences m_oPreferences;


		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidSettings
		/// </summary>
		/// <param name="oApplicationContext">The application context.</param>
		/// <param name="iSettingsResource">The iSettings resource.</param>
		public AndroidSettings( Context oApplicationContext, int iSettingsResource)
		{
			// The bool from LoadDefaults is dropped, so a failed first-run setup shows up only in
			// the log.
			LoadDefaults( oApplicationContext, iSettingsResource);
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// LoadDefaults
		/// </summary>
		/// <returns></returns>
		protected bool LoadDefaults( Context oApplicationContext, int iSettingsResource)
		{
			bool bSuccess = false;

			Logger.Trace( "[AndroidSettings:LoadDefaults]");

			// A resource id of 0, which BaseApplication passes by default, skips the XML defaults.
			if (iSettingsResource !=0 ) 
			{
				// With readAgain false, Android applies the XML defaults only on the first call
				// for this app and skips them on later launches.
				PreferenceManager.SetDefaultValues( oApplicationContext, iSettingsResource, false);
			}

			// This has to run before IsHiddenInitialized, which reads m_oPreferences.
			m_oPreferences = PreferenceManager.GetDefaultSharedPreferences( oApplicationContext);

			// First launch: the marker is absent, so the hidden defaults are written. Later
			// launches find the marker "1" and just report success.
			if (IsHiddenInitialized() == false)
			{
				bSuccess = InitiailizeHiddenSettings( oApplicationContext);
			}
			else
			{
				bSuccess = true;
			}

			return bSuccess;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// IsHiddenInitialized
		/// </summary>
		/// <returns></returns>
		protected virtual bool IsHiddenInitialized()
		{
			bool bInitialized = false;

			try 
			{
				// Any non-empty string counts as initialized. If the key holds a non-string value,
				// GetString throws, the catch below returns false, and the first-run setup runs
				// again.
				string sInitialized = m_oPreferences.GetString( PREFERENCE_HIDDEN_DEFAULTS_INITIALIZED, string.Empty);
				if ((sInitialized != null) && (sInitialized.Length > 0))
				{
					Logger.Trace( "[AndroidSettings:IsHiddenInitiailized] sInitialized=" + 
						sInitialized);

					bInitialized = true;
				}
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidSettings:IsHiddenInitiailized] EXCEPTION E=" + 
					E.ToString());
			}

			Logger.Trace( "[AndroidSettings:IsHiddenInitialized] bInitialized=" + bInitialized);
			return bInitialized;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// InitiailizeHiddenSettings
		/// </summary>
		protected virtual bool InitiailizeHiddenSettings( Context oContext)
		{
			bool bSuccess = false;

			Logger.Trace( "[AndroidSettings:InitiailizeHiddenSettings]");

			try 
			{
				if( m_oPreferences != null)
				{
					ISharedPreferencesEditor oEditor = m_oPreferences.Edit();
					if (oEditor != null)
					{
						// A subclass puts its defaults into this same editor, so they are
						// committed together with the marker in a single Commit.
						LoadHiddenDefaults( oEditor);

						oEditor.PutString( PREFERENCE_HIDDEN_DEFAULTS_INITIALIZED, "1");
						// Commit writes synchronously; bSuccess is set afterwards without checking
						// Commit's return value.
						oEditor.Commit();

						bSuccess = true;
					}
				}
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidSettings:InitiailizeHiddenSettings] EXCEPTION E=" + E.ToString());
			}
			
			Logger.Trace( "[AndroidSettings:InitiailizeHiddenSettings] bSuccess=" + bSuccess);
			return bSuccess;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// LoadHiddenDefaults
		/// </summary>
		/// <param name="oEditor">Editor.</param>
		protected virtual void LoadHiddenDefaults( ISharedPreferencesEditor oEditor)
		{
			// The base version adds nothing; subclasses override it and call Put methods on
			// oEditor.
			Logger.Trace( "[AndroidSettings:LoadHiddenDefaults]");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Refresh
		/// </summary>
		public void Refresh()
		{
			// Only logs; each getter reads m_oPreferences directly, so there is no cached copy to
			// reload.
			Logger.Trace( "[AndroidSettings:Refresh]");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// GetString
		/// </summary>
		/// <param name="sKey">String k.</param>
		public string GetString( string sKey)
		{
			string sData = string.Empty;
			try 
			{
				// A missing key returns the empty default. A type mismatch, or m_oPreferences
				// being null, throws, and the catch leaves sData empty.
				sData = m_oPreferences.GetString( sKey, string.Empty);
			}
			catch (Exception)
			{}
			return sData;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// GetInt
		/// </summary>
		/// <param name="sKey">String k.</param>
		public int GetInt( string sKey)
		{
			int iValue = 0;
			try 
			{
				// Same rule as GetString: a missing key, wrong type or failure gives 0.
				iValue = m_oPreferences.GetInt( sKey, 0);
			}
			catch (Exception)
			{}
			return iValue;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// GetBool
		/// </summary>
		/// <param name="sKey">String k.</param>
		public bool GetBool( string sKey)
		{
			bool bValue = false;
			try 
			{
				// A missing key, wrong type or failure gives false.
				bValue = m_oPreferences.GetBoolean( sKey, false);
			}
			catch (Exception)
			{}
			return bValue;
		}



		// --------------------------------------------------------------------------------
		/// <summary>
		/// Set
		/// </summary>
		/// <param name="sKey">S key.</param>
		/// <param name="sValue">S value.</param>
		public void Set( string sKey, string sValue)
		{
			try 
			{
				ISharedPreferencesEditor oEditor = m_oPreferences.Edit();
				oEditor.PutString( sKey, sValue);
				// Apply updates the in-memory preferences immediately and writes them to disk in
				// the background; any failure here is ignored.
				oEditor.Apply();
			}
			catch (Exception)
			{}
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Set
		/// </summary>
		/// <param name="sKey">S key.</param>
		/// <param name="iValue">I value.</param>
		public void Set( string sKey, int iValue)
		{
			try 
			{
				ISharedPreferencesEditor oEditor = m_oPreferences.Edit();
				oEditor.PutInt( sKey, iValue);
				// Same Apply behavior as the string setter.
				oEditor.Apply();
			}
			catch (Exception)
			{}
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Set
		/// </summary>
		/// <param name="sKey">S key.</param>
		/// <param name="bValue">B value.</param>
		public void Set( string sKey, bool bValue)
		{
			try 
			{
				ISharedPreferencesEditor oEditor = m_oPreferences.Edit();
				oEditor.PutBoolean( sKey, bValue);
				// Same Apply behavior as the string setter.
				oEditor.Apply();
			}
			catch (Exception)
			{}
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Dump
		/// </summary>
		public void Dump()
		{
			Logger.Trace( "[AndroidSettings:Dump]");

			// Unlike the other members, Dump has no try/catch, so a failure while reading the
			// preferences propagates to the caller.
			IDictionary<string, object> oAll = m_oPreferences.All;
			foreach (KeyValuePair<string,object> oEntry in oAll)
			{
				Logger.Trace( "[AndroidSettings:Dump] " + oEntry.Key + "=" + oEntry.Value);
			}

			Logger.Trace( "[AndroidSettings:Dump] Complete");
		}
	}  // class
}  // namespace
