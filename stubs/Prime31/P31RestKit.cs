// Stand-in for Prime31's REST kit (P31RestKit, HTTPVerb, P31Error, Utils): real HTTP with HttpClient, JSON via System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Runs requests on one shared HttpClient, with a proxy taken from HTTP_PROXY; send is the
    /// coroutine side, polling the request's task once per frame until it finishes, then calling
    /// onComplete with an error text or a result. A failed status, a network failure or any
    /// exception gives an error text with a null result. A success answer typed as JSON, or any
    /// success answer when forceJsonResponse is set, is decoded into dictionaries, lists, strings,
    /// doubles and booleans. surrogateMonobehaviour creates its own GameObject the first time it is
    /// read without having been set.
    /// </summary>
    public enum HTTPVerb { GET, POST, PUT, DELETE }

    public class P31Error
    {
        public string message;

        public P31Error(string message) { this.message = message; }

        public override string ToString() { return message; }
    }

    public static class Utils
    {
        public static void logObject(object obj) { Console.WriteLine(format(obj)); }

        static string format(object o)
        {
            if (o == null) return "null";
            if (o is string s) return "\"" + s + "\"";
            if (o is IDictionary d) {
                var items = new List<string>();
                foreach (DictionaryEntry e in d) items.Add(e.Key + ": " + format(e.Value));
                return "{" + string.Join(", ", items) + "}";
            }
            if (o is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(format)) + "]";
            if (o.GetType().IsClass && o.ToString() == o.GetType().ToString()) {
                var fields = o.GetType().GetFields().Select(f => f.Name + ": " + format(f.GetValue(o)));
                return o.GetType().Name + " {" + string.Join(", ", fields) + "}";
            }
            return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class P31RestKit
    {
        class EnvironmentProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }
            static string proxy() { return Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy"); }
            public Uri GetProxy(Uri destination) { return string.IsNullOrEmpty(proxy()) ? destination : new Uri(proxy()); }
            public bool IsBypassed(Uri host) { return string.IsNullOrEmpty(proxy()); }
        }

        class Surrogate : MonoBehaviour { }

        // HTTP_PROXY is read at each request, so a host or test may set it after the first one.
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new EnvironmentProxy(), UseProxy = true });

        protected string _baseUrl;
        protected bool forceJsonResponse;

        MonoBehaviour _surrogate;
        protected MonoBehaviour surrogateMonobehaviour {
            get {
                if (!_surrogate) {
                    GameObject go = new GameObject("P31CoroutineSurrogateMonoBehaviour");
                    _surrogate = go.AddComponent<Surrogate>();
                }
                return _surrogate;
            }
            set { _surrogate = value; }
        }

        protected virtual IEnumerator send(string path, HTTPVerb httpVerb, Dictionary<string, object> parameters, Action<string, object> onComplete)
        {
            Task<Tuple<string, object>> task = sendAsync(path, httpVerb, parameters);
            // As with Unity's WWW the answer never comes in the frame that sent the request; then each frame waits up to
            // 20 ms (about one real frame) for it, as the stand-in engine's frames run faster than real time.
            yield return null;
            while (!task.Wait(20)) {
                yield return null;
            }
            if (onComplete != null) {
                onComplete(task.Result.Item1, task.Result.Item2);
            }
        }

        async Task<Tuple<string, object>> sendAsync(string path, HTTPVerb httpVerb, Dictionary<string, object> parameters)
        {
            try {
                var fields = (parameters ?? new Dictionary<string, object>())
                    .Select(p => new KeyValuePair<string, string>(p.Key, p.Value == null ? "" : p.Value.ToString())).ToList();
                string url = _baseUrl + path;
                HttpRequestMessage request;
                if (httpVerb == HTTPVerb.GET) {
                    if (fields.Count > 0) {
                        url += (url.Contains("?") ? "&" : "?") + await new FormUrlEncodedContent(fields).ReadAsStringAsync();
                    }
                    request = new HttpRequestMessage(HttpMethod.Get, url);
                } else {
                    request = new HttpRequestMessage(new HttpMethod(httpVerb.ToString()), url) { Content = new FormUrlEncodedContent(fields) };
                }
                using (HttpResponseMessage response = await client.SendAsync(request)) {
                    string text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) {
                        return Tuple.Create<string, object>((int)response.StatusCode + " " + response.ReasonPhrase, null);
                    }
                    string mediaType = response.Content.Headers.ContentType?.MediaType ?? "";
                    return Tuple.Create<string, object>(null, forceJsonResponse || mediaType.Contains("json") ? parseJson(text) : text);
                }
            } catch (Exception e) {
                return Tuple.Create<string, object>(e.Message, null);
            }
        }

        // Only a JSON object or array is decoded; any other answer (e.g. a plain `true`) is handed on as its text.
        static object parseJson(string text)
        {
            string trimmed = text.Trim();
            if (!trimmed.StartsWith("{") && !trimmed.StartsWith("[")) return text;
            try {
                using (JsonDocument doc = JsonDocument.Parse(trimmed)) {
                    return toObject(doc.RootElement);
                }
            } catch (JsonException) {
                return text;
            }
        }

        static object toObject(JsonElement e)
        {
            switch (e.ValueKind) {
            case JsonValueKind.Object:
                var dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = toObject(p.Value);
                return dict;
            case JsonValueKind.Array:
                return e.EnumerateArray().Select(toObject).ToList();
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
            }
        }
    }
}
