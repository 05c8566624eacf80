using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Kiota.Abstractions.Authentication;

namespace CysaVik.Helpers
{
    /// <summary>
    /// Microsoft Graph client for the work account signed in through App.IdentityClientApp. The
    /// environment variable GRAPH_URL, when set, replaces Graph's base address.
    /// </summary>
    public class AuthenticationHelper
    {
        private static GraphServiceClient graphClient;

        public static GraphServiceClient GetAuthenticatedClient()
        {
            if (graphClient == null)
            {
                var baseUrl = Environment.GetEnvironmentVariable("GRAPH_URL") ?? "https://graph.microsoft.com/v1.0";
                graphClient = new GraphServiceClient(new BaseBearerTokenAuthenticationProvider(new TokenProvider()), baseUrl);
            }
            return graphClient;
        }

        /// <summary>
        /// Forgets the signed-in accounts and the client, so the next sign-in asks again.
        /// </summary>
        public static void SignOut()
        {
            foreach (var user in App.IdentityClientApp.Users.ToList())
            {
                App.IdentityClientApp.Remove(user);
            }
            graphClient = null;
        }

        /// <summary>
        /// Token of the remembered account, or of an interactive sign-in when there is none.
        /// </summary>
        private class TokenProvider : IAccessTokenProvider
        {
            public AllowedHostsValidator AllowedHostsValidator { get; } = new AllowedHostsValidator();

            public async Task<string> GetAuthorizationTokenAsync(Uri uri, Dictionary<string, object> additionalAuthenticationContext = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                var user = App.IdentityClientApp.Users.FirstOrDefault();
                var result = user != null
                    ? await App.IdentityClientApp.AcquireTokenSilentAsync(App.Scopes, user)
                    : await App.IdentityClientApp.AcquireTokenAsync(App.Scopes, App.UiParent);
                return result.AccessToken;
            }
        }
    }
}
