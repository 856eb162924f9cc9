/*
 * Serialises and parses JSON through one shared settings object and turns every exception into a
 * logged warning and a null result, so callers test for null instead of catching; the generic
 * toObject goes through the Type-based one and then casts.
 */
using System;
using log4net;
using Newtonsoft.Json;

namespace VellaLix.Utils.Common
{
    /// <summary>
    /// JSON over Newtonsoft.Json. [DataContract]/[DataMember] types are written and read by their data
    /// members only (Newtonsoft's own rule). Null, empty or invalid input gives null.
    /// </summary>
    public static class JsonUtil
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(JsonUtil).Name);

        /// <summary>
        /// Default settings shared by both directions, so a change here alters what toJson writes
        /// and what toObject accepts.
        /// </summary>
        private static readonly JsonSerializerSettings mSettings = new JsonSerializerSettings();

        public static string toJson(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            try
            {
                return JsonConvert.SerializeObject(obj, mSettings);
            }
            catch (Exception e)
            {
                log.Warn("toJson failed for " + obj.GetType().Name + ": " + e.Message);
                return null;
            }
        }

        public static object toObject(string json, Type type)
        {
            // Whitespace-only text counts as empty, so "  " returns null without reaching the
            // parser.
            if (string.IsNullOrWhiteSpace(json) || type == null)
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject(json, type, mSettings);
            }
            catch (Exception e)
            {
                log.Warn("toObject failed for " + type.Name + ": " + e.Message);
                return null;
            }
        }

        public static T toObject<T>(string json)
        {
            object obj = toObject(json, typeof(T));
            // A failed parse gives null, so a value type T comes back as its default, such as 0
            // for int, which a caller cannot tell from a parsed 0.
            return obj is T ? (T)obj : default(T);
        }
    }
}
