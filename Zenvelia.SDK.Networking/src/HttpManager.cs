using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Zenvelia.SDK.Networking
{
    /// <summary>
    /// The one HttpClient every request goes through. Initialize builds a new client, because a
    /// client's base address can't change once it has sent a request; objects that captured the
    /// old client keep it.
    /// </summary>
    public static class HttpManager
    {
        public static HttpClient Instance { get; private set; } = new HttpClient(new UnauthorizedHandler());

        public static event UnauthorizedEventHandler Unauthorized;

        /// <summary>
        /// url is the server root; the user and (app) password are sent as Basic auth when given.
        /// Without them only the anonymous calls (login flow, capabilities) succeed.
        /// </summary>
        public static void Initialize(string url, string username = null, string password = null)
        {
            var client = new HttpClient(new UnauthorizedHandler())
            {
                BaseAddress = new Uri(url.EndsWith("/") ? url : url + "/")
            };
            client.DefaultRequestHeaders.Add("OCS-APIRequest", "true");
            if (!string.IsNullOrEmpty(username))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)));
            }
            Instance = client;
        }

        private class UnauthorizedHandler : DelegatingHandler
        {
            public UnauthorizedHandler() : base(new HttpClientHandler())
            {
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    System.Diagnostics.Trace.WriteLine("HttpManager: unauthorized " + request.Method + " " + request.RequestUri);
                    Unauthorized?.Invoke(request, new UnauthorizedEventArgs());
                }
                return response;
            }
        }
    }
}
