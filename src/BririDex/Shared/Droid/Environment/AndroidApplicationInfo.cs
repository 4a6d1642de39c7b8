/*
 * Supplies application identity: the app label and version name come from PackageManager for the
 * given Context. The short name, company names and host system are empty unless the five-argument
 * constructor provides them. Both constructors pass every string through
 * StringUtilities.ForceString before it is exposed.
 */
using System;
using System.Reflection;

using Android.Content;
using Android.Content.PM;
using Android.Runtime;

using BririDex.Shared.Core.Utilities;


// ================================================================================================
namespace BririDex.Shared.Droid.Environment
{
	public class AndroidApplicationInfo : Core.Environment.IPlatformApplicationInfo 
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidApplicationInfo - 
		/// </summary>
		/// <param name="oContext"></param>
		public AndroidApplicationInfo( Context oContext)
		{
			// --- Application Info ---------
			SetAppNameAndAppVersion( oContext);
			// The container's factory in BaseApplication uses this one-argument constructor, so
			// instances it builds keep these fields empty.
			this.AppShortName			= string.Empty;

			// --- Company Info -------------
			this.CompanyName			= string.Empty;
			this.CompanyShortName		= string.Empty;

			// --- OS Info ------------------
			this.HostSystem				= string.Empty; 
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidApplicationInfo - Constructor that allows values for application and company
		/// </summary>
		/// <param name="oContext"></param>
		/// <param name="sAppShortName"></param>
		/// <param name="sCompanyName"></param>
		/// <param name="sCompanyShortName"></param>
		/// <param name="sHostSystem"></param>
		public AndroidApplicationInfo( 
			Context oContext,
			string sAppShortName, 
			string sCompanyName, 
			string sCompanyShortName, 
			string sHostSystem)
			: this( oContext)
		{
			// This body runs after the chained this(oContext) call, so it overwrites the empty
			// values set there.
			this.AppShortName		= (StringUtilities.ForceString( sAppShortName));

			this.CompanyName		= (StringUtilities.ForceString( sCompanyName));
			this.CompanyShortName	= (StringUtilities.ForceString( sCompanyShortName));

			this.HostSystem			= (StringUtilities.ForceString( sHostSystem));
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// AppName
		/// </summary>
		public string AppName
		{ get; protected set; }


		// --------------------------------------------------------------------------------
		/// <summary>
		/// AppShortName
		/// </summary>
		public string AppShortName
		{ get; protected set; }


		// --------------------------------------------------------------------------------
		/// <summary>
		/// AppVersion
		/// </summary>
		public string AppVersion
		{ get; protected set; }


		// --------------------------------------------------------------------------------
		/// <summary>
		/// CompanyName
		/// </summary>
		public string CompanyName
		{ get; protected set; }


		// --------------------------------------------------------------------------------
		/// <summary>
		/// CompanyShortName
		/// </summary>
		public string CompanyShortName
		{ get; protected set; }


		// --------------------------------------------------------------------------------
		/// <summary>
		/// HostSystem
		/// </summary>
		public string HostSystem
		{ get; protected set; }


		// --------------------------------------------------------------------------------
		/// <summary>
		/// SetAppNameAndAppVersion
		/// </summary>
		/// <param name="oContext"></param>
		protected void SetAppNameAndAppVersion( Context oContext)
		{
			// Without a context, PackageManager is not queried, and AppName and AppVersion reach
			// the ForceString pass below still unset.
			if (oContext != null)
			{
				// http://stackoverflow.com/questions/3871547/android-how-can-i-programmatically-get-the-app-version-name-and-version-code
				PackageInfo oPackageInfo		= oContext.PackageManager.GetPackageInfo( oContext.PackageName, 0);
				// The package info is fetched with flag 0, which requests no extra details. The
				// application label from that info is used as AppName, rather than the package
				// name.
				this.AppName					= oContext.PackageManager.GetApplicationLabel( oPackageInfo.ApplicationInfo);
				// VersionName holds whatever version name the package declares, which can be
				// absent, hence the pass below.
				this.AppVersion					= oPackageInfo.VersionName;
			}

			// ----- Safety Checks ----------
			this.AppName		= StringUtilities.ForceString( this.AppName);
			this.AppVersion		= StringUtilities.ForceString( this.AppVersion);
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// ToString
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The text is built from this object's public properties by
			// StringUtilities.GetProperties.
			return StringUtilities.GetProperties( this);
		}
	}  // class
}  // namespace
