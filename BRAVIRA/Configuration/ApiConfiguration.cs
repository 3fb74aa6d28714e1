/*
 * Holds the API and identity-server URLs and the client credentials, with every settable string
 * defaulting to empty. The authorize and token URLs are derived by appending fixed paths to
 * IdentityServerUrl.
 */
namespace BRAVIRA.Configuration
{
    public class ApiConfiguration
    {
        public ApiConfiguration()
        {
            ApiUrl = string.Empty;
            ClientId = string.Empty;
            ClientSecret = string.Empty;
            IdentityServerUrl = string.Empty;
            CallbackUrl = string.Empty;
        }

        public string ApiUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string IdentityServerUrl { get; set; }
        public string IdentityServerAuthorizeUrl => IdentityServerUrl + "/server/connect/authorize";
        public string IdentityServerTokenUrl => IdentityServerUrl + "/server/connect/token";
        public string CallbackUrl { get; set; }
    }
}
