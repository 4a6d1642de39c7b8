/*
 * Gathers fixed string values under one class that extends BaseConfigurationDataModel, so other
 * code can refer to each by a constant name instead of repeating the literal. Every member is a
 * public const string, so its value is copied into calling code at compile time, and any change
 * needs those callers rebuilt.
 */
using BririDex.Shared.Core.Database.Configuration;

namespace QuameFen.Shared.Core.Database
{
    public class ConfigurationDataModel : BaseConfigurationDataModel
    {
        /// <summary>
        /// No two constants in this class share a value.
        /// </summary>
        public const string APP_UUID = "AppUUID";

        public const string SESSION_ID = "SessionID";
        public const string COMPANY_ID = "CompanyID";
        public const string COMPANY_NAME = "CompanyName";
        public const string USER_NAME = "UserName";
        public const string SESSION_CREATED_DATETIME = "SessionCreatedDateTime";

        public const string DRIVER_NUMBER = "DriverNumber";
        public const string TRUCK_NUMBER = "TruckNumber";

        public const string SESSION_CREDENTIALS_TYPE = "SessionCredentialsType";

        // Storage App
        public const string STORAGE_JOB_ID = "StorageJobID";
        public const string MASTER_JOB_ID = "MasterJobID";
        public const string TOW_JOB_ID = "TowJobID";

        // ParkPatrol App
        public const string PP_PATROL_JOB_ID = "PPPatrolJobID";
        public const string PP_COMPANY_LOT_ID = "PPCompanyLotID";
        public const string PP_VIOLATION_ID = "PPViolationID";
        public const string PP_OFFLINE_ID = "PPOfflineID";

        // Cloud Storage Provider
        public const string CLOUD_STORAGE_TYPE = "CloudStorageType";
        public const string CLOUD_STORAGE_KEY = "CloudStorageKey";
        public const string CLOUD_STORAGE_SECRET = "CloudStorageSecret";

        public const string LOT_LIST = "LotList";

        /// <summary>
        /// These values use the shortened Inv prefix rather than the constant names' spelled-out
        /// Inventory, so search by the literal to find them.
        /// </summary>
        public const string INVENTORY_VEHICLE_SELECTED = "InvVehicleSelected";
        public const string INVENTORY_CHECK_SELECTED = "InvCheckSelected";

        public const string SIGNALR_MESSAGEIDS = "SignalRMessageIDs";
    }
}
