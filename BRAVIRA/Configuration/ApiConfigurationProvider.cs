/*
 * Builds an ApiConfiguration from either the testing-environment constants or production values,
 * as chosen by the static UseConfigurationForTest flag. That flag is shared process-wide, so it
 * must be set before GetConfiguration or a RestApiAccess constructor reads it. Both branches use
 * the same callback URL.
 */
using BRAVIRA.RESTApi;
using IdokladSdk;

namespace BRAVIRA.Configuration
{
    public static class ApiConfigurationProvider
    {
        public static bool UseConfigurationForTest { get; set; } = false;

        public static ApiConfiguration GetConfiguration()
        {
            if (UseConfigurationForTest)
            {
                return new ApiConfiguration
                {
                    ApiUrl = ApiContants.TestingEnviroment.ApiUrl,
                    CallbackUrl = ApiContants.CallbackUrl,
                    ClientId = ApiContants.TestingEnviroment.iDoklad2PohodaClientId,
                    ClientSecret = ApiContants.TestingEnviroment.iDoklad2PohodaClientSecret,
                    IdentityServerUrl = ApiContants.TestingEnviroment.IdentityServerUrl
                };
            }
            var productionConfig = new DokladConfiguration();
            return new ApiConfiguration
            {
                ApiUrl = productionConfig.ApiUrl.AbsoluteUri,
                CallbackUrl = ApiContants.CallbackUrl,
                ClientId = ApiContants.iDoklad2PohodaClientId,
                ClientSecret = ApiContants.iDoklad2PohodaClientSecret,
                IdentityServerUrl = productionConfig.IdentityServerTokenUrl.GetLeftPart(System.UriPartial.Authority)
            };
        }
    }
}
