/*
 * Request body for login. The constructor sets every text field to empty, builds AppVersion from
 * app and system info, and reads the last known position into Gps. Before sending, a caller fills
 * in the credentials, identifiers and Type.
 */
using System;
using System.Linq;
using System.Text;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.Login {
    public class LoginRequestPayload : RangerRequestPayload {
        /// <summary>
        /// The two accepted values for Type. Type itself starts empty, so the caller must assign
        /// one of these.
        /// </summary>
        public const string TYPE_PRIVATE_PROPERTY = "PP";
        public const string TYPE_LOT_MANAGEMENT = "LM";

        public LoginRequestPayload() {
            Logger.Trace("[LoginRequestPayload:LoginRequestPayload]");

            this.Username = string.Empty;
            this.Password = string.Empty;
            this.TcID = string.Empty;
            this.Pin = string.Empty;
            this.UUID = string.Empty;
            // AppVersion is computed once, at construction, from the device and app info available
            // then.
            this.AppVersion = GenerateVersionString();
            this.Type = string.Empty;
            this.Gps = new GPSDataObject(true);
            this.TruckNo = string.Empty;
            this.DriverNo = string.Empty;
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public string Username { get; set; }
        public string Password { get; set; }
        public string TcID { get; set; }
        public string Pin { get; set; }
        public string UUID { get; set; }
        public string AppVersion { get; set; }
        public string Type { get; set; }
        public GPSDataObject Gps { get; set; }
        public string TruckNo { get; set; }
        public string DriverNo { get; set; }

        // --------------------------------------------------------------------
        // METHODS
        // --------------------------------------------------------------------
        protected string GenerateVersionString() {
            StringBuilder sbVersion = new StringBuilder(string.Empty);

            Logger.Trace("[LoginRequestPayload:GenerateVersionString]");

            // which technology are we targeting?
            ApplicationInfo oAppInfo = new ApplicationInfo(null);

            // what operating system, model, etc.?
            SystemInfo oSystemInfo = new SystemInfo(null);

            if ((oAppInfo != null) && (oSystemInfo != null)) {
                sbVersion.Append(oAppInfo.AppVersion).Append("^");
                sbVersion.Append(oAppInfo.AppName).Append("^");
                sbVersion.Append(oSystemInfo.Name).Append("^");
                sbVersion.Append(oSystemInfo.Version).Append("^");
                sbVersion.Append(oSystemInfo.HardwareMake).Append("^");
                sbVersion.Append(oSystemInfo.HardwareModel);
            }

            Logger.Trace("[LoginRequestPayload:GenerateVersionString] sbVersion=" + sbVersion);

            return sbVersion.ToString();
        }
    }
}
