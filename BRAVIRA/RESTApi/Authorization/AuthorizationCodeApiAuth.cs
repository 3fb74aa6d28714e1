/*
 * Produces authorization-code credentials for the SDK from a fixed client id, secret and callback
 * URL, plus a code read from thread-local storage at call time.
 */
using IdokladSdk.Authentication;
using System.Threading;

namespace BRAVIRA.RESTApi.Authorization
{
    public class AuthorizationCodeApiAuth : IApiAuthorization
    {
        public AuthorizationCodeApiAuth(string clientId, string clientSecret, string callbackUrl)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            CallbackUrl = callbackUrl;
        }

        public string ClientId { get; }
        public string ClientSecret { get; }
        public string CallbackUrl { get; }

        public IAuthentication GetCredentials()
        {
            // The code must already be in the calling thread's "Code" named data slot; otherwise
            // it is null.
            var code = Thread.GetData(Thread.GetNamedDataSlot("Code"))?.ToString();

            return new AuthorizationCodeAuthentication(ClientId, ClientSecret, code, CallbackUrl);
        }
    }
}
