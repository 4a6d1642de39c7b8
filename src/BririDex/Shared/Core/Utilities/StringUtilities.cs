/*
 * String helpers. ForceString turns null into a fallback text, and GetProperties dumps either an
 * object as indented JSON or a type's public static fields as "Name: value" lines. ChunksUpTo
 * lazily splits a string into pieces of at most a given length.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace BririDex.Shared.Core.Utilities
{
    public static class StringUtilities
    {
        
        public static string ForceString(this object oObject)
        {
            return ForceString(oObject, string.Empty);
        }
        
        public static string ForceString(this object oObject, string sNullValue)
        {
            // With the one-argument overload, null becomes string.Empty. This lets the settings
            // and logger code concatenate values without null checks.
            return oObject == null ? sNullValue : oObject.ToString();
        }

        public static string
        GetProperties(this object o)
        {
            return GetPropertiesAsJson(o);
        }

        private static string
        GetPropertiesAsJson(object o)
        {
            string sResult = null;

            if (o != null)
            {
                sResult = JsonConvert.SerializeObject(o, Formatting.Indented);
            }
            else
            {
                // A null object gives the marker text "NULL!!" instead of JSON.
                sResult = "NULL!!";
            }

            return sResult;
        }

        public static string
        GetProperties(Type t)
        {
            StringBuilder bsProperties = new StringBuilder();

            if (t != null)
            {
                // Only public static fields are read, not properties. The null passed to GetValue
                // below is the instance argument, which static fields do not need.
                FieldInfo[] aStringFieldInfos = t.GetFields(BindingFlags.Public | BindingFlags.Static);

                foreach (FieldInfo sFieldInfo in aStringFieldInfos)
                {
                    object oData = sFieldInfo.GetValue(null /* static */);

                    try
                    {
                        bsProperties.AppendLine(sFieldInfo.Name + ": " + (oData != null ? oData.ToString() : "NULL"));
                    }
                    catch (Exception e)
                    {
                        bsProperties.AppendLine("ERROR PROPERTY: " + sFieldInfo.Name + "-->" + e.Message);
                    }
                }
            }

            return bsProperties.ToString();
        }

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. A null source or a size of
        /// zero or less yields no chunks.
        /// </summary>
        public static IEnumerable<string>
        ChunksUpTo(string sSource, int iMaxChunkSize)
        {
            if (sSource != null &&
                    iMaxChunkSize > 0)
            {
                for (int i = 0; i < sSource.Length; i += iMaxChunkSize)
                {
                    // The final chunk takes whatever is left. For example, "abcdefg" with a size
                    // of 3 yields "abc", "def" and "g".
                    yield return sSource.Substring(i, Math.Min(iMaxChunkSize, sSource.Length - i));
                }
            }
        }
    }
}
