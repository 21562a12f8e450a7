/*
 * Builds the adapter from an in-memory configuration, so tests go through the same registration
 * and settings validation as a host. Settings returns a new valid dictionary on every call, so a
 * test can change its copy without touching others.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SYRENO.ShardController.ProviderAdapter;

namespace CallaVel.Tests;

/// <summary>
/// Joins the adapter as the host does: AddCallaVelAdapter over a configuration, then IProviderAdapter.
/// </summary>
internal static class TestHost
{
    /// <summary>
    /// The trailing colon lets keys be built by concatenation, for example
    /// "Providers:ZenbeZo:BaseAddress".
    /// </summary>
    public const string Section = "Providers:ZenbeZo:";

    public static Dictionary<string, string?> Settings() => new()
    {
        [Section + "BaseAddress"] = "http://payments.test/api/",
        [Section + "PaymentMethods:card:ClientId"] = "client-1",
        [Section + "PaymentMethods:card:Token"] = "secret",
        [Section + "PaymentMethods:card:Type"] = "card",
        [Section + "PaymentMethods:card:Geo"] = "RU",
        [Section + "PaymentMethods:card:Currency"] = "RUB",
        [Section + "ExpirationTtl"] = "00:15:00",
        [Section + "Banks:sber"] = "Sberbank",
    };

    public static IProviderAdapter Adapter(Dictionary<string, string?> settings, Action<IServiceCollection>? configure = null)
    {
        var services = new ServiceCollection();
        // Custom registrations go in first, so the adapter's TryAdd calls leave them in place.
        // Each call builds a new service provider.
        configure?.Invoke(services);
        services.AddCallaVelAdapter(new ConfigurationBuilder().AddInMemoryCollection(settings).Build());
        return services.BuildServiceProvider().GetRequiredService<IProviderAdapter>();
    }
}
