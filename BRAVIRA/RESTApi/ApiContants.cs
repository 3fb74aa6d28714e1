/*
 * Supplies fixed OAuth settings as static properties: a callback address and client credentials
 * for live use, plus a nested class with test credentials and endpoints.
 */
namespace BRAVIRA.RESTApi
{
    public static class ApiContants
    {
        public static string CallbackUrl => @"https://www.connector.example/oauth2/callback";
        public static string iDoklad2PohodaClientId => @"<CLIENT_ID>";
        public static string iDoklad2PohodaClientSecret => @"<CLIENT_SECRET>";

        /// <summary>
        /// Only this nested set defines identity server and API endpoints; the outer class has
        /// none.
        /// </summary>
        public static class TestingEnviroment
        {
            public static string iDoklad2PohodaClientId => @"<TEST_CLIENT_ID>";
            public static string iDoklad2PohodaClientSecret => @"<TEST_CLIENT_SECRET>";

            public static string IdentityServerUrl => @"https://identity-dev.example";
            public static string ApiUrl => @"https://api-dev.example/v3";
        }
    }
}
