/*
 * URL and encoding helpers shared by the HTTP clients.
 */
using System;
using System.Text;

namespace Game.Utils.Http
{
    public class HttpUtils
    {
        public static string AddQueryParameter(string url, string name, string value)
        {
            // Uses & when the URL already has a query and escapes both parts; a null value becomes
            // empty. For example, ("a?x=1", "b c", null) gives "a?x=1&b%20c=".
            var separator = url.Contains("?") ? "&" : "?";
            return url + separator + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? string.Empty);
        }

        public static Encoding GetEncoding(string contentEncoding, Encoding defaultEncoding)
        {
            try
            {
                // A missing name, or one that Encoding.GetEncoding rejects with ArgumentException,
                // falls back to defaultEncoding.
                return string.IsNullOrEmpty(contentEncoding) ? defaultEncoding : Encoding.GetEncoding(contentEncoding);
            }
            catch (ArgumentException)
            {
                return defaultEncoding;
            }
        }
    }
}
