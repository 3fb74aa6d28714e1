using BRAVIRA.RESTApi;
using BRAVIRA.RESTApi.Authorization;
using BRAVIRA.RESTApi.Exceptions;
using Castle.MicroKernel;
using IdokladSdk;
using System;

namespace BRAVIRA.Doklad
{
    /// <summary>
    /// Defines methods that enable creating a authorized <see cref="IRestApiAccess"/>.
    /// </summary>
    public class DokladApiAccessFactory
    {
        /// <summary>
        /// Resolved once per factory, so every call to GetInitializedRestApiClient returns this
        /// same client instance.
        /// </summary>
        private readonly IRestApiAccess restClient;

        /// <inheritdoc cref="DokladApiAccessFactory" />
        /// <param name="apiAuthorization"> Injects authorizaiton <see cref="IApiAuthorization"/> for accessing API<seealso cref="IRestApiAccess.Authorization"/> </param>
        /// <param name="version"> Id API in format "v3" </param>
        public DokladApiAccessFactory(IApiAuthorization apiAuthorization, string version)
        {
            // Rejects null, empty or whitespace-only versions before the container is asked to
            // build a client.
            if(string.IsNullOrWhiteSpace(version))
            {
                throw new ArgumentException("Version must be supplied", nameof(version));
            }

            // Castle matches these argument keys to constructor parameter names of the registered
            // implementation, so renaming either side breaks resolution.
            restClient = Bootstrapper.Container.Resolve<IRestApiAccess>(new Arguments
            {
                { "apiAuthorization", apiAuthorization },
                { "version", version }
            });
        }

        /// <inheritdoc cref="DokladApiAccessFactory" />
        /// <param name="apiAuthorization"> Injects authorization <see cref="IApiAuthorization"/> for accessing API<seealso cref="IRestApiAccess.Authorization"/> </param>
        /// <param name="version"> Id API in format "v3" </param>
        /// <param name="configuration"> Optional parameter, is possible to use only for unit test module, other way, this configuration are ignored and configuration is set for live enviroment</param>
        public DokladApiAccessFactory(IApiAuthorization apiAuthorization, string version, DokladConfiguration configuration)
        {
            if (string.IsNullOrWhiteSpace(version))
            {
                throw new ArgumentException("Version must be supplied", nameof(version));
            }

            // Same resolution as the two-argument constructor, plus the configuration passed under
            // its own key.
            restClient = Bootstrapper.Container.Resolve<IRestApiAccess>(new Arguments
            {
                { "apiAuthorization", apiAuthorization },
                { "version", version },
                { "configuration", configuration }
            });
        }

        /// <summary>
        /// Gets initialized rest API client <see cref="IRestApiAccess"/>. Its used for accessing API.
        /// If that client is used before authorized, AuthorizationException will be thrown.
        /// </summary>
        /// <returns>Rest API client <see cref="IRestApiAccess"/>. </returns>
        /// <exception cref="AuthorizationException">If that client is used before authorized.</exception>
        public IRestApiAccess GetInitializedRestApiClient()
        {
            // Does no authorization check itself; the client throws AuthorizationException when it
            // is used before being authorized.
            return restClient;
        }
    }
}
