/*
 * Keeps stored app data in step with the installed app version. UpdateApplication first trims the
 * app's version to the text before its third '.' and reads the version saved under
 * PREF_APP_VERSION. If nothing is saved, it treats the run as a clean install and just saves the
 * current version. If the saved version differs, Migrate finds the first AppVersions entry whose
 * Version is a prefix of the saved version and runs the callbacks of every entry after it, in list
 * order. The new version is saved only if none of those callbacks returned false, and subclasses
 * must fill AppVersions before calling UpdateApplication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Settings;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.App.Migration
{
    /// <summary>
    /// Base for app-specific migrators; a subclass adds MigrationVersion entries to AppVersions,
    /// where list position is the order migrations run in.
    /// </summary>
    public class BaseMigrator
    {

        /// <summary>
        /// Settings key holding the last version whose data migrations completed; an empty value is
        /// how a clean install is detected.
        /// </summary>
        public const string PREF_APP_VERSION = "pref_app_version";
        public const char BUILD_DELIMITER = '.';
        public const int BUILD_DELIMITER_OCCURANCE = 3;


        #region Constructors

        public BaseMigrator()
        {
            // Starts empty so a migrator with no entries still has a valid Count and finds no
            // match.
            AppVersions = new List<MigrationVersion>();
        }

        #endregion




        #region Properties

        /// <summary>
        /// Ordered list of migration steps; entries after the one matching the stored version count
        /// as newer and are run.
        /// </summary>
        protected List<MigrationVersion> AppVersions { get; set; }

        #endregion



        #region Utility Methods

        protected int GetNthIndex(string s, char t, int n)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == t)
                {
                    count++;
                    if (count == n)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Passes the version through StringUtilities.ForceString with an empty default, then trims
        /// it with GetNthIndex; virtual so subclasses can use another format.
        /// </summary>
        protected virtual string FormattedVersionNumber(string sVersionNumber)
        {
            string sFormattedVersion = StringUtilities.ForceString(sVersionNumber, string.Empty);
            int iDelimiterOccurance = GetNthIndex(sFormattedVersion, BUILD_DELIMITER, BUILD_DELIMITER_OCCURANCE);
            // With fewer than three delimiters GetNthIndex gives -1, so a version such as "2.1" is
            // kept whole.
            if (iDelimiterOccurance > 0)
            {
                sFormattedVersion = sFormattedVersion.Substring(0, iDelimiterOccurance);
            }
            Logger.Trace("[BaseMigrator:FormattedVersionNumber] sFormatted=" + StringUtilities.ForceString(sFormattedVersion));
            return sFormattedVersion;
        }

        /// <summary>
        /// Reads a fresh SettingsManager each call; true only when the stored version string has
        /// length 0.
        /// </summary>
        protected virtual bool IsCleanInstall()
        {
            bool bCleanInstall = false;
            SettingsManager oSettings = new SettingsManager();
            bCleanInstall = StringUtilities.ForceString(oSettings.GetString(PREF_APP_VERSION), string.Empty).Length == 0;
            Logger.Trace("[BaseMigrator:IsCleanInstall] bCleanInstall=" + bCleanInstall);
            return bCleanInstall;
        }


        /// <summary>
        /// Returns the first AppVersions index whose Version is a prefix of sDataVersion, or -1 for
        /// null or empty input or no match.
        /// </summary>
        protected int IndexOfMatchingDataVersion(string sDataVersion)
        {
            int iIndex = -1;

            Logger.Trace("[BaseMigrator:IndexOfMatchingDataVersion] sDataVersion=" + StringUtilities.ForceString(sDataVersion));

            if (sDataVersion != null && sDataVersion.Length > 0 && AppVersions != null)
            {
                // Prefix matching takes the first hit in list order, so a stored "1.10.2" matches
                // an earlier entry "1.1" before an entry "1.10".
                iIndex = AppVersions.FindIndex(oAppVersion => sDataVersion.StartsWith(oAppVersion.Version));
            }

            Logger.Trace("[BaseMigrator:IndexOfMatchingDataVersion] iIndex=" + iIndex);

            return iIndex;
        }

        /// <summary>
        /// With entries "1.0", "1.1", "2.0" and stored "1.1.3", the match is index 1, so only "2.0"
        /// runs; no match gives -1, which becomes 0, so every entry runs.
        /// </summary>
        protected bool Migrate(string sDataVesion)
        {
            bool bSuccess = true;

            int iDataVersion = IndexOfMatchingDataVersion(sDataVesion);
            iDataVersion++; // Don't migrate to the version that is already reflected in the schema
            Logger.Trace("[BaseMigrator:Migrate] First Migration iDataVersion=" + iDataVersion);

            //Migrate all versions from current data version to most current

            if (iDataVersion >= 0 && iDataVersion < AppVersions.Count)
            {
                // A failed step does not stop the loop; later steps still run and the overall
                // result becomes false.
                for (int i = iDataVersion; i < AppVersions.Count; i++)
                {
                    MigrationVersion oMigration = AppVersions[i];
                    Logger.Trace("[BaseMigrator:Migrate] Migrating to " + oMigration.ToString());
                    // An entry with a null callback is skipped and does not count as a failure.
                    if (oMigration.Migrate != null)
                    {
                        Logger.Trace("[BaseMigrator:Migrate] INVOKE!");
                        bool bMigrated = oMigration.Migrate();
                        Logger.Trace("[BaseMigrator:Migrate] bMigrated=" + bMigrated);
                        if (!bMigrated)
                        {
                            bSuccess = false;
                        }
                    }
                }
            }
            else
            {
                Logger.Trace("[BaseMigrator:Migrate] No Migration Necessary");
            }

            Logger.Trace("[BaseMigrator:Migrate] bSuccess=" + bSuccess);

            return bSuccess;
        }


        #endregion



        #region Migration

        /// <summary>
        /// Returns false and saves nothing when oAppInfo is null; otherwise true unless a migration
        /// step returned false.
        /// </summary>
        public bool UpdateApplication(IPlatformApplicationInfo oAppInfo)
        {
            bool bSuccess = false;

            Logger.Trace("[BaseMigrator:UpdateApplication]");

            // Checked before any write below, since saving the version would make every later
            // check report an existing install.
            bool bCleanInstall = IsCleanInstall();
            Logger.Trace("[BaseMigrator:UpdateApplication] bCleanInstall=" + bCleanInstall);

            SettingsManager oSettings = new SettingsManager();

            if (oAppInfo != null)
            {
                string sVersionNumber = oAppInfo.AppVersion;
                string sFormattedVersionNumber = FormattedVersionNumber(sVersionNumber);
                Logger.Trace("[BaseMigrator:UpdateApplication] oAppInfo=" + oAppInfo);
                Logger.Trace("[BaseMigrator:UpdateApplication] sFormattedVersionNumber=" + sFormattedVersionNumber);

                if (bCleanInstall)
                {
                    Logger.Trace("[BaseMigrator:UpdateApplication] Clean install. No Upgrade Necessary.");
                    // Saves the current version so the next launch compares against it instead of
                    // migrating.
                    oSettings.Set(PREF_APP_VERSION, sFormattedVersionNumber);
                    bSuccess = true;
                }
                else
                {
                    string sDataVersion = StringUtilities.ForceString(oSettings.GetString(PREF_APP_VERSION), string.Empty);

                    Logger.Trace("[BaseMigrator:UpdateApplication] sDataVersion=" + sDataVersion);

                    // Exact string comparison of formatted versions, so any difference, including
                    // an older app version, goes through Migrate.
                    if (!sDataVersion.Equals(sFormattedVersionNumber))
                    {
                        Logger.Trace("[BaseMigrator:UpdateApplication] VERSION CHANGED. UPGRADE REQUIRED.");
                        bSuccess = Migrate(sDataVersion);
                        if (bSuccess)
                        {
                            // Saved only on success; after a failure the old version stays stored,
                            // so the next call again runs every step after it.
                            oSettings.Set(PREF_APP_VERSION, sFormattedVersionNumber);
                        }
                    }
                    else
                    {
                        Logger.Trace("[BaseMigrator:UpdateApplication] Version Unchanged. No Upgrade Necessary.");
                        bSuccess = true;
                    }
                }
            }

            Logger.Trace("[BaseMigrator:UpdateApplication] bSuccess=" + bSuccess);

            return bSuccess;
        }

        #endregion

    }

    /// <summary>
    /// Pairs a version prefix with the callback that moves data to that version; the callback
    /// returns true on success.
    /// </summary>
    public class MigrationVersion
    {

        public MigrationVersion(string sVersion, Func<bool> oMigrate)
        {
            this.Version = sVersion;
            this.Migrate = oMigrate;
        }

        public string Version { get; protected set; }
        public Func<bool> Migrate { get; protected set; }

        /// <summary>
        /// Used in the trace output of BaseMigrator.Migrate.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[MigrationVersion: Version={0}]", this.Version);
        }
    }
}
