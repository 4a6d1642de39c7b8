using Newtonsoft.Json;

namespace BririDex.Shared.Core.Utilities
{
    /// <summary>
    /// Json.NET calls with the given settings; null settings mean Json.NET's defaults.
    /// </summary>
    public static class JsonUtilities
    {
        public static string SerializeObject(object oObject, JsonSerializerSettings oSettings)
        {
            return JsonConvert.SerializeObject(oObject, oSettings);
        }

        public static T DeserializeObject<T>(string sJson, JsonSerializerSettings oSettings)
        {
            return JsonConvert.DeserializeObject<T>(sJson, oSettings);
        }
    }
}
