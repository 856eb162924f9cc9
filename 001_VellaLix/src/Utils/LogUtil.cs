using System;
using System.Text;

namespace VellaLix.Utils
{
    /// <summary>Hides text that may hold personal data from plain reading in the log.</summary>
    public static class LogUtil
    {
        /// <summary>The text's UTF-8 bytes in Base64; empty for null.</summary>
        public static string Base64Log(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
