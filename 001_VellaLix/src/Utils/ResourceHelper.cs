using System;
using log4net;

namespace VellaLix.Utils
{
    /// <summary>Makes URIs from the strings the REST code builds.</summary>
    public static class ResourceHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ResourceHelper).Name);

        /// <summary>An absolute URI of the text, or null when the text is not one.</summary>
        public static Uri CreateUri(string url)
        {
            Uri uri;
            if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return uri;
            }
            log.Warn("CreateUri: not an absolute URI: " + url);
            return null;
        }
    }
}
