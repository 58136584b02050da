/*
 * Wraps each alert-service endpoint in a typed async method, and every one of them goes through
 * SendAsync. SendAsync builds the absolute address from the configured service URL, adds the
 * access token stored in Settings when there is one, and sends the body as JSON. It returns an
 * ApiResult<string> holding either the response body or an error text, and Done reduces that to a
 * success flag. LoginAsync and RefreshTokenAsync also write expiry data into Settings, so later
 * calls carry the token that a successful LoginAsync stored.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VallaRen.Configuration;
using VallaRen.Extensions;
using VallaRen.Extensions.Log;
using VallaRen.Models;

namespace VallaRen.Services
{
    /// <summary>
    /// Calls the alert service at the configured base address with the stored access token. A
    /// failed call gives the service's error text, or a plain message when it can't be reached.
    /// </summary>
    public class APIServices
    {
        private const string UnreachableMessage = "The alert service can't be reached. Please try again later.";

        /// <summary>
        /// One static client serves every APIServices instance, so the view models that each create
        /// their own instance still share a single HttpClient.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        private ILogger log = LogManager.GetLogger();

        public async Task<ApiResult<bool>> RegisterAsync(string email, string password, string companyName)
        {
            return Done(await SendAsync(HttpMethod.Post, "api/account/register", new { email, password, companyName }));
        }

        /// <summary>
        /// Stores the access token and its expiry when the service accepts the credentials.
        /// </summary>
        public async Task<ApiResult<bool>> LoginAsync(string email, string password)
        {
            var answer = await SendAsync(HttpMethod.Post, "api/account/login", new { email, password });
            if (answer.Succeeded)
            {
                // The login body is read for accessToken and expiresUtc, and both go into Settings
                // before Done reports success.
                var token = JObject.Parse(answer.Result);
                Settings.AccessToken = (string)token["accessToken"];
                Settings.AccessTokenExpirationDate = (DateTime)token["expiresUtc"];
            }
            return Done(answer);
        }

        public async Task<ApiResult<bool>> ForgotPasswordAsync(string email)
        {
            return Done(await SendAsync(HttpMethod.Post, "api/account/forgotpassword", new { email }));
        }

        public async Task<ApiResult<List<AlertMessage>>> GetAlertsAsync()
        {
            var answer = await SendAsync(HttpMethod.Get, "api/alerts");
            // The body is deserialized only on success; on failure the list is null and only the
            // error text is passed on.
            var alerts = answer.Succeeded ? JsonConvert.DeserializeObject<List<AlertMessage>>(answer.Result) : null;
            return new ApiResult<List<AlertMessage>>(alerts, answer.ErrorMessage);
        }

        public async Task<ApiResult<bool>> MarkReadAsync(int batchId)
        {
            return Done(await SendAsync(HttpMethod.Post, $"api/alerts/{batchId}/read"));
        }

        public async Task<ApiResult<bool>> RespondAsync(int batchId, string responseText)
        {
            return Done(await SendAsync(HttpMethod.Post, $"api/alerts/{batchId}/response", new { responseText }));
        }

        public async Task<ApiResult<bool>> DeleteAlertAsync(int batchId)
        {
            return Done(await SendAsync(HttpMethod.Delete, $"api/alerts/{batchId}"));
        }

        /// <summary>
        /// Sends the push token and stores the expiry the service gives it.
        /// </summary>
        public async Task<bool> RefreshTokenAsync(string token)
        {
            var answer = await SendAsync(HttpMethod.Post, "api/pushtoken", new { token });
            if (!answer.Succeeded)
            {
                return false;
            }

            Settings.PushTokenExpirationDate = (DateTime)JObject.Parse(answer.Result)["expiresUtc"];
            return true;
        }

        /// <summary>
        /// The response body is dropped and only the outcome is kept, so a successful answer gives
        /// true with no error text.
        /// </summary>
        private static ApiResult<bool> Done(ApiResult<string> answer)
        {
            return new ApiResult<bool>(answer.Succeeded, answer.ErrorMessage);
        }

        private async Task<ApiResult<string>> SendAsync(HttpMethod method, string path, object body = null)
        {
            var request = new HttpRequestMessage(method, new Uri(new Uri(Config.Current[Config.ServiceUrlKey]), path));
            // Calls made before any sign-in, such as register and login, go out without an
            // Authorization header.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.AccessToken);
            }
            if (body != null)
            {
                // Json.NET keeps the anonymous object's property names as written, so new { email,
                // password } is sent as {"email":…,"password":…}.
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            try
            {
                // The response is disposed once its content has been read as text.
                using (var response = await client.SendAsync(request))
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        return new ApiResult<string>(content, null);
                    }

                    log.warn("{0} {1} answered {2}", method, path, (int)response.StatusCode);
                    // A JSON body gives its "error" field, and a missing field casts to null. Any
                    // other body falls back to the status line, for example "The alert service
                    // answered 404 Not Found."
                    var error = content.StartsWith("{") ? (string)JObject.Parse(content)["error"] : null;
                    return new ApiResult<string>(null, error ?? $"The alert service answered {(int)response.StatusCode} {response.ReasonPhrase}.");
                }
            }
            catch (HttpRequestException e)
            {
                // Only HttpRequestException is turned into the fixed unreachable message here.
                log.error("{0} {1} failed: {2}", method, path, e.Message);
                return new ApiResult<string>(null, UnreachableMessage);
            }
        }
    }
}
