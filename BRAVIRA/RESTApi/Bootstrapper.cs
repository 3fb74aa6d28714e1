/*
 * Builds one shared Windsor container in a static constructor, which runs once before Container is
 * first used, and registers the REST client, its interceptor and AutoMapper services.
 */
using BRAVIRA.RESTApi.Authorization;
using Castle.Windsor;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using AutoMapper;

namespace BRAVIRA.RESTApi
{
    public static class Bootstrapper
    {
        public static IWindsorContainer Container { get; }

        static Bootstrapper()
        {
            Container = new WindsorContainer();

            Container.AddFacility<TypedFactoryFacility>();

            Container.Register(Component.For<RestApiInterceptor>().LifestyleSingleton());

            // Transient, so each Resolve call returns a new RestApiAccess.
            Container.Register(Component.For<IRestApiAccess>().ImplementedBy(typeof(RestApiAccess)).LifestyleTransient());

            Container.Register(Component.For<IConfigurationProvider>()
                .Instance(BRAVIRA.RESTApi.MapperConfiguration.CreateConfiguration()).LifestyleSingleton());

            // Each new mapper shares the singleton configuration and resolves services through the
            // container.
            Container.Register(Component.For<IMapper>()
                .UsingFactoryMethod(x => new Mapper(x.Resolve<IConfigurationProvider>(), x.Resolve))
                .LifestyleTransient());
        }
    }
}
