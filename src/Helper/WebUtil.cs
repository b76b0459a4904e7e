using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Telrenex.Helper
{
    /// <summary>
    /// Posts form fields to the web service and reads its JSON reply.
    /// </summary>
    public static class WebUtil
    {
        const string ServiceHost = "https://telrenex.example";
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// The reply is read whatever the HTTP status, since a 401 carries status_code 401 in its
        /// body. Returns null when the server can't be reached or the reply is not JSON. Where
        /// TELRENEX_SERVER is set, it takes the place of the service's host in the URL.
        /// </summary>
        public static async Task<T> PostAsync<T>(List<KeyValuePair<string, string>> postData, string url) where T : class
        {
            var server = Environment.GetEnvironmentVariable("TELRENEX_SERVER");
            if (!string.IsNullOrEmpty(server) && url.StartsWith(ServiceHost))
            {
                url = server.TrimEnd('/') + url.Substring(ServiceHost.Length);
            }
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(postData) };
                if (!string.IsNullOrEmpty(Settings.accessToken))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.accessToken);
                }
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
