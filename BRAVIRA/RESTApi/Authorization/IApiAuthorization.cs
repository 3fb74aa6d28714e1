using IdokladSdk.Authentication;

namespace BRAVIRA.RESTApi.Authorization
{
    /// <summary>
    /// Lets RestApiAccess obtain SDK credentials once per constructor.
    /// </summary>
    public interface IApiAuthorization
    {
        IAuthentication GetCredentials();
    }
}
