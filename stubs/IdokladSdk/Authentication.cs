// Stand-in for IdokladSdk's authentication: signing in belongs to iDoklad's identity server,
// so the credentials are taken as they are.
namespace IdokladSdk.Authentication
{
    public interface IAuthentication
    {
    }

    public class ClientCredentialsAuthentication : IAuthentication
    {
        public ClientCredentialsAuthentication(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string ClientId { get; }

        public string ClientSecret { get; }
    }

    public class AuthorizationCodeAuthentication : ClientCredentialsAuthentication
    {
        public AuthorizationCodeAuthentication(string clientId, string clientSecret, string code, string redirectUri)
            : base(clientId, clientSecret)
        {
            Code = code;
            RedirectUri = redirectUri;
        }

        public string Code { get; }

        public string RedirectUri { get; }
    }
}
