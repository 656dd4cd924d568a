/*
 * Sends GET and POST requests through HttpWebRequest and wraps each response in an HttpResult.
 * Both methods turn their key/value data into one "k=v&k=v" string with Join, and build the
 * request with Create, which attaches the cookie container and headers. GET appends that string to
 * the URL's query, while POST sends it as a UTF-8 form body. The HttpWebResponse is returned
 * without being read or disposed here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace pelreria.Net
{
    /// <summary>
    /// The response of one request; Value is the HttpWebResponse.
    /// </summary>
    public class HttpResult
    {
        public HttpWebResponse Value { get; }

        public HttpResult(HttpWebResponse value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Plain HttpWebRequest calls. Data values are sent as given, without encoding them again.
    /// An error status throws WebException.
    /// </summary>
    public static class Http
    {
        /// <summary>
        /// Example: url "a/b?x=1" with data [(k, v)] becomes "a/b?x=1&amp;k=v"; a url without "?"
        /// gets "?k=v". Null or empty data gives "" from Join and leaves the url as it was.
        /// </summary>
        public static async Task<HttpResult> GetAsync(string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc)
        {
            var query = Join(data);
            if (query.Length > 0)
            {
                url += (url.Contains("?") ? "&" : "?") + query;
            }
            var request = Create(url, headers, cc);
            // GetResponseAsync throws WebException on an error status, so those calls end without
            // an HttpResult.
            return new HttpResult((HttpWebResponse)await request.GetResponseAsync());
        }

        public static async Task<HttpResult> PostAsync(string url, List<KeyValuePair<string, string>> headers, List<KeyValuePair<string, string>> data, CookieContainer cc)
        {
            var request = Create(url, headers, cc);
            // Method and ContentType are set before the request stream is opened, since
            // HttpWebRequest rejects changes to them afterwards.
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Null data posts an empty body.
            var body = Encoding.UTF8.GetBytes(Join(data));
            using (var stream = await request.GetRequestStreamAsync())
            {
                await stream.WriteAsync(body, 0, body.Length);
            }
            return new HttpResult((HttpWebResponse)await request.GetResponseAsync());
        }

        private static string Join(List<KeyValuePair<string, string>> data)
        {
            // Keys and values go in as given, so a value holding '&' or '=' is read by the server
            // as extra separators.
            return data == null ? "" : string.Join("&", data.Select(kv => kv.Key + "=" + kv.Value));
        }

        private static HttpWebRequest Create(string url, List<KeyValuePair<string, string>> headers, CookieContainer cc)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            if (cc != null)
            {
                request.CookieContainer = cc;
            }
            // Headers must not be null, since the foreach throws on null; data and cc may be null.
            foreach (var header in headers)
            {
                // Referer and Accept are restricted headers on HttpWebRequest and throw
                // ArgumentException through Headers, so they go to their own properties. Any other
                // restricted header in the list still throws at the indexer below.
                if (header.Key == "Referer")
                {
                    request.Referer = header.Value;
                }
                else if (header.Key == "Accept")
                {
                    request.Accept = header.Value;
                }
                else
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            return request;
        }
    }
}
