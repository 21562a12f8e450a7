/*
 * Registers the adapter with everything it needs: settings bound from the AdapterSettings section
 * and validated by data annotations, a TimeProvider, the typed payments API client with
 * BaseAddress taken from the settings and a logging handler, and the adapter itself as a transient
 * IProviderAdapter.
 */
using CallaVel.Infrastructure;
using CallaVel.Logging;
using CallaVel.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using SYRENO.ShardController.ProviderAdapter;

namespace CallaVel;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddCallaVelAdapter(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddOptions<AdapterSettings>()
            .Bind(configuration.GetSection(AdapterSettings.SectionName))
            .ValidateDataAnnotations()
            .ValidateOnStart();

        // TryAdd keeps a TimeProvider registered earlier, such as a fixed test clock, instead of
        // the system clock.
        services.TryAddSingleton(TimeProvider.System);
        services.AddTransient<LoggingHttpClientHandler>();
        services.AddHttpClient<IRfApiClient, RfApiClient>((provider, client) =>
                client.BaseAddress = new Uri(provider.GetRequiredService<IOptions<AdapterSettings>>().Value.BaseAddress))
            .AddHttpMessageHandler<LoggingHttpClientHandler>();
        services.AddTransient<IProviderAdapter, CallaVelAdapter>();

        return services;
    }
}
