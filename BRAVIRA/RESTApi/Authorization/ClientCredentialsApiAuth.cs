/*
 * Produces client-credentials authentication from the id and secret given at construction, needing
 * no user code; each GetCredentials call builds a new object.
 */
using IdokladSdk.Authentication;

namespace BRAVIRA.RESTApi.Authorization
{
    public class ClientCredentialsApiAuth : IApiAuthorization
    {
        public ClientCredentialsApiAuth(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string ClientId { get; }
        public string ClientSecret { get; }

        public IAuthentication GetCredentials()
        {
            return new ClientCredentialsAuthentication(ClientId, ClientSecret);
        }
    }
}
