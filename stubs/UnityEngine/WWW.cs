// Stand-in for the Unity engine's WWW download. It never reaches an outside host: a file:// URL is read from disk and an
// http(s) URL on this machine (localhost, 127.x, [::1]) is fetched; any other URL is only recorded and ends with an error.
// The download is finished when the constructor returns: a coroutine that yields it goes on at once. error is null
// unless the download failed (or the server answered an error status, whose body is the text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>Every URL asked for, in order (stand-in record for tests).</summary>
        public static readonly List<string> Requests = new List<string>();

        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        string textField = "";
        string errorField;

        public WWW(string url)
        {
            Requests.Add(url);
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) textField = File.ReadAllText(uri.LocalPath);
                else if ((uri.Scheme == "http" || uri.Scheme == "https") && IsThisMachine(uri.Host))
                {
                    var response = http.GetAsync(uri).GetAwaiter().GetResult();
                    textField = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) errorField = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else errorField = "stand-in: " + uri.Host + " is not on this machine; not contacted";
            }
            catch (Exception ex) { errorField = ex.Message; textField = ""; }
            if (errorField != null) Engine.Write("WWW " + url + ": " + errorField);
        }

        static bool IsThisMachine(string host)
        {
            if (host == "localhost") return true;
            return IPAddress.TryParse(host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip);
        }

        public bool isDone => true;
        public override bool keepWaiting => !isDone;
        public string text => textField;
        public string error => errorField;
        public void Dispose() { }
    }
}
