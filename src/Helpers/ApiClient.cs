/*
 * Sends JSON requests to a base address plus a resource path and wraps the status, content or
 * error text in a ClientResponse. Query parameters added through AddParameter stay on every later
 * request of the same instance until CleanParameters clears them, and ExecutePut takes its body
 * from the object parameters by name. All requests go through Execute, which builds the URL,
 * serializes the body, sends it on one HttpClient shared by all instances and shapes the answer
 * according to T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CysaVik.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CysaVik.Helpers
{
    /// <summary>
    /// JSON over HTTP against baseUrl/resource. The environment variable API_URL, when set,
    /// replaces the base address. Failures come back in the ClientResponse, never as exceptions.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// Static, so every ApiClient reuses one client and its connections.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        private readonly string _baseUrl;
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _objectParameters = new Dictionary<string, object>();

        public ApiClient(string baseUrl)
        {
            // The variable is read once, when the instance is built.
            _baseUrl = Environment.GetEnvironmentVariable("API_URL") ?? baseUrl;
        }

        /// <summary>
        /// Sent in the query string of the next requests, until CleanParameters.
        /// </summary>
        public void AddParameter(string name, object value)
        {
            _parameters[name] = value;
        }

        /// <summary>
        /// Kept under a name that ExecutePut sends as the request body.
        /// </summary>
        public void AddObjectParameter(string name, object value)
        {
            _objectParameters[name] = value;
        }

        public void CleanParameters()
        {
            _parameters.Clear();
            _objectParameters.Clear();
        }

        public Task<ClientResponse> ExecuteGet<T>(string resource, string id = null)
        {
            return Execute<T>(HttpMethod.Get, id == null ? resource : resource + "/" + id, null);
        }

        /// <summary>
        /// Content is the answer's plain value (a number, a boolean, a text) or its JSON.
        /// </summary>
        public Task<ClientResponse> ExecutePost(string resource, object body)
        {
            return Execute<object>(HttpMethod.Post, resource, body);
        }

        public Task<ClientResponse> ExecutePost<T>(string resource, object body)
        {
            return Execute<T>(HttpMethod.Post, resource, body);
        }

        public Task<ClientResponse> ExecutePut(string resource, string name)
        {
            // The name must have been stored with AddObjectParameter first; this lookup runs
            // before any request is sent.
            return Execute<object>(HttpMethod.Put, resource, _objectParameters[name]);
        }

        public Task<ClientResponse> ExecuteDelete(string resource, string id)
        {
            return Execute<object>(HttpMethod.Delete, resource + "/" + id, null);
        }

        private async Task<ClientResponse> Execute<T>(HttpMethod method, string resource, object body)
        {
            var url = _baseUrl.TrimEnd('/') + "/" + resource;
            if (_parameters.Count > 0)
                url += "?" + string.Join("&", _parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))));

            var request = new HttpRequestMessage(method, url);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            var result = new ClientResponse();
            try
            {
                var response = await _httpClient.SendAsync(request);
                var text = await response.Content.ReadAsStringAsync();
                result.Status = response.StatusCode;
                result.StatusDescription = response.ReasonPhrase;
                // A failed status leaves Content null and puts the response text in ErrorMessage.
                // On success, a T other than object deserializes the text into T; with object, an
                // empty body leaves Content null, a plain JSON value such as true or 42 becomes
                // that value, and an object or array stays a JToken.
                if (!response.IsSuccessStatusCode)
                    result.ErrorMessage = text;
                else if (typeof(T) != typeof(object))
                    result.Content = JsonConvert.DeserializeObject<T>(text);
                else if (!string.IsNullOrEmpty(text))
                {
                    var token = JToken.Parse(text);
                    result.Content = token is JValue value ? value.Value : token;
                }
            }
            catch (Exception e)
            {
                // Covers send failures and text that cannot be parsed; in the latter case Status
                // is already set.
                result.ErrorMessage = e.Message;
            }
            return result;
        }
    }
}
