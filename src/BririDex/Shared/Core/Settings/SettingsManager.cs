/*
 * Gives typed access to a platform settings store that is resolved from TinyIoC once and held in a
 * static field shared by all instances. Each getter returns a fixed default (empty string, 0,
 * false, DateTime.MinValue or default(T)) when there is no store or the key is null or empty, and
 * each plain typed read is traced. Dates and objects are stored as strings: dates in the
 * round-trip "O" format and objects as JSON, both through the string Set. ApplyServerHost rewrites
 * a URL's scheme, host and port from a stored setting.
 */
using System;

using TinyIoC;

using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Settings
{
    public class SettingsManager : IPlatformSettings
    {
        /// <summary>
        /// The first constructed instance assigns this field, and later instances reuse it. If
        /// Resolve throws, the exception leaves the constructor and the field stays null, so the
        /// next construction tries again.
        /// </summary>
        protected static IPlatformSettings c_oPlatformSettings = null;

        /// Instanced class functionality...

        public SettingsManager()
        {
            if (c_oPlatformSettings == null)
            {
                c_oPlatformSettings = TinyIoCContainer.Current.Resolve<IPlatformSettings>();
            }
        }

        public void
        Refresh()
        {
            if (c_oPlatformSettings != null)
            {
                c_oPlatformSettings.Refresh();
            }
        }

        public string
        Get(string sKey)
        {
            return GetString(sKey);
        }

        public string
        GetString(string sKey)
        {
            string sResult = string.Empty;

            /// Get Value if exists...

            if (c_oPlatformSettings != null &&
                    sKey != null &&
                        sKey.Length > 0)
            {
                // The store's value is returned as is and may be null. The trace below uses
                // ForceString, so a null value is logged as empty.
                sResult = c_oPlatformSettings.GetString(sKey);
            }

            Logger.Trace("[SettingsManager:GetString] " + StringUtilities.ForceString(sKey) + "=" + StringUtilities.ForceString(sResult));

            return sResult;
        }

        public int
        GetInt(string sKey)
        {
            int iResult = 0;

            /// Get Int if exists...

            if (c_oPlatformSettings != null &&
                    sKey != null &&
                        sKey.Length > 0)
            {
                iResult = c_oPlatformSettings.GetInt(sKey);
            }

            Logger.Trace("[SettingsManager:GetInt] " + StringUtilities.ForceString(sKey) + "=" + iResult);

            return iResult;
        }

        public bool
        GetBool(string sKey)
        {
            bool bResult = false;

            /// Get Bool if exists...

            if (c_oPlatformSettings != null &&
                    sKey != null &&
                        sKey.Length > 0)
            {
                bResult = c_oPlatformSettings.GetBool(sKey);
            }

            Logger.Trace("[SettingsManager:GetBool] " + StringUtilities.ForceString(sKey) + "=" + bResult);

            return bResult;
        }

        /// DateTime is serialized to string to so needed all...

        public DateTime
        GetDate(string sKey)
        {
            // MinValue is the result when the key is missing or empty, or when the stored text
            // fails to parse.
            DateTime dtResult = DateTime.MinValue;

            try
            {
                string sValue = Get(sKey);

                if (StringUtilities.ForceString(sValue).Length > 0)
                {
                    // RoundtripKind keeps the Kind encoded by the "O" format, so a UTC value
                    // written with a trailing Z is read back as Utc rather than local time. The
                    // null provider means the current culture is used.
                    dtResult = DateTime.Parse(sValue,
                                                null,
                                                System.Globalization.DateTimeStyles.RoundtripKind);
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[SettingsManager:GetDate] EXCEPTION E=" + e.ToString());
            }

            Logger.Trace("[SettingsManager:GetDate] " + StringUtilities.ForceString(sKey) + "=" + dtResult.ToString("O"));

            return dtResult;
        }

        public T
        GetObject<T>(string sKey)
        {
            T oResult = default(T);

            string sValue = Get(sKey);
            
            try
            {
                // A parse failure is only traced, and the caller receives default(T).
                oResult = JsonConvert.DeserializeObject<T>(sValue);
            }
            catch (Exception e)
            {
                Logger.Trace("[SettingsManager:GetObject] EXCEPTION E=" + e.ToString());
            }

            return oResult;
        }

        /// SET...

        public void
        Set(string sKey,
                string sValue)
        {
            /// Set Value...

            if (c_oPlatformSettings != null &&
                    sKey != null &&
                        sKey.Length > 0 &&
                            sValue != null)
            {
                // A null value is not written, so the existing entry is left as it was. An empty
                // string is written.
                c_oPlatformSettings.Set(sKey, sValue);
            }
        }

        public void
        Set(string sKey,
                int iValue)
        {
            /// Set Value...

            if (c_oPlatformSettings != null &&
                    sKey != null &&
                        sKey.Length > 0)
            {
                c_oPlatformSettings.Set(sKey, iValue);
            }
        }

        public void
        Set(string sKey,
                bool bValue)
        {
            /// Set Value...

            if (c_oPlatformSettings != null &&
                    sKey != null &&
                        sKey.Length > 0)
            {
                c_oPlatformSettings.Set(sKey, bValue);
            }
        }
        
        /// DateTime is serialized to string to so needed all...

        public void
        Set(string sKey,
            DateTime dValue)
        {
            // Writes the "O" round-trip format that GetDate reads back with RoundtripKind.
            Set(sKey, dValue.ToString("O"));
        }

        public void
        SetObject(string sKey, object oValue)
        {
            string sValue = null;

            try
            {
                // If serialization throws, sValue stays null, and the string Set ignores null, so
                // the stored entry is not changed.
                sValue = JsonConvert.SerializeObject(oValue);
            }
            catch (Exception e)
            {
                Logger.Trace("[SettingsManager:GetObject] EXCEPTION E=" + e.ToString());
            }

            Set(sKey, sValue);
        }

        public void
        Dump()
        {
            c_oPlatformSettings.Dump();
        }

        /// <summary>
        /// Key of the setting that points every service at another host, e.g. http://127.0.0.1:5080.
        /// </summary>
        public const string SERVER_HOST_KEY = "pref_server_host";

        /// <summary>
        /// Replaces the scheme, host and port of sUrl with those of the server-host setting when it
        /// is set; otherwise sUrl stands.
        /// </summary>
        public string
        ApplyServerHost(string sUrl)
        {
            // Goes through GetString, so the setting's value is traced and an absent setting reads
            // as empty.
            string sServerHost = GetString(SERVER_HOST_KEY);
            Uri oServerHost;

            // An empty or whitespace-only setting, a value that is not an absolute URI, or an
            // empty sUrl leaves sUrl unchanged.
            if (string.IsNullOrWhiteSpace(sServerHost) == false &&
                    Uri.TryCreate(sServerHost.Trim(), UriKind.Absolute, out oServerHost) == true &&
                        string.IsNullOrEmpty(sUrl) == false)
            {
                // Path, query and fragment of sUrl are kept. When the setting has no explicit
                // port, Uri.Port supplies the scheme default, such as 443 for https, and
                // AbsoluteUri then omits that default port.
                var oUrl = new UriBuilder(sUrl) { Scheme = oServerHost.Scheme, Host = oServerHost.Host, Port = oServerHost.Port };
                sUrl = oUrl.Uri.AbsoluteUri;
            }

            return sUrl;
        }
    }
}
