using System;
using System.Net;
using System.Text;

namespace CyneNo
{
    /// <summary>
    /// Plain HTTP GET of a JSON text. Network errors are thrown to the caller as WebException.
    /// </summary>
    public static class JSONRequest
    {
        public static String get(String url)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(url);
            }
        }
    }
}
