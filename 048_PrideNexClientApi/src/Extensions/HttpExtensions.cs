using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace PrideNex.Extensions
{
    public static class HttpExtensions
    {
        /// <summary>
        /// "?a=1&amp;b=2", names and values escaped; empty for no entries.
        /// </summary>
        public static string ToQueryString(this IDictionary<string, string> query)
        {
            if (query.Count == 0)
                return "";
            return "?" + string.Join("&", query.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
        }

        public static void SetBearerToken(this HttpClient client, string token)
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
    }
}
