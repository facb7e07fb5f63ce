namespace Cydaria.Cobalt.Utilities.Http.Extensions
{
    using System;
    using System.Net.Http;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// Extension methods for use configuring DI
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Configures a named HttpClient for injection into HttpClients.
        /// </summary>
        /// <param name="services">The service collection being configured.</param>
        /// <param name="configureClient">The http client configuration.</param>
        /// <returns>The same service collection that the method was called upon.</returns>
        public static IServiceCollection IncludeHttpClient(
            this IServiceCollection services,
            Action<IServiceProvider, HttpClient> configureClient = null
        )
        {
            // The same fixed name is used both for registration and for CreateClient below, so the
            // two must stay equal.
            string name = "HttpClient";
            services
                .AddHttpClient<HttpClient>(name)
                .ConfigureHttpClient(
                    configureClient ??= (serviceProvider, client) =>
                    {
                        // A no-op default lets callers omit configuration while keeping a single
                        // registration path.
                        return;
                    }
                );
            // Transient registration gives each resolve a new HttpClient from the factory, which
            // pools the handlers so sockets are not exhausted.
            return services.AddTransient(
                provider =>
                {
                    var factory = provider.GetService<IHttpClientFactory>();
                    return factory.CreateClient(name);
                }
            );
        }
    }
}
