// Does the host's part: registers the adapter from appsettings.json and runs one of its jobs.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using CallaVel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SYRENO.Finance;
using SYRENO.ShardController.ProviderAdapter;
using SYRENO.ShardController.ProviderAdapter.Models;
using SYRENO.ShardController.ProviderAdapter.Models.Callback;
using SYRENO.Types.Codes;

// Reads appsettings.json from the executable's folder (AppContext.BaseDirectory) rather than the
// working directory, so the program finds it from wherever it is started.
var configuration = new ConfigurationBuilder()
    .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
    .Build();

// Setting LogToStandardErrorThreshold to Trace sends every log level to standard error, which
// leaves standard output holding only the JSON result. The using declaration disposes the
// container when the program ends.
using var services = new ServiceCollection()
    .AddLogging(logging => logging
        .AddConfiguration(configuration.GetSection("Logging"))
        .AddConsole(console => console.LogToStandardErrorThreshold = LogLevel.Trace))
    .AddCallaVelAdapter(configuration)
    .BuildServiceProvider();
var adapter = services.GetRequiredService<IProviderAdapter>();

// Only two argument shapes do anything: exactly four arguments starting with "execute", or the
// single word "callback" with the body read from standard input. Each run makes a new attempt id.
// The amount is parsed with the invariant culture, so "1500.50" means fifteen hundred and a half
// on any machine.
object? result = args switch
{
    ["execute", var method, var amount, var currency] => await adapter.ExecuteAsync(
        new ExecuteRequest(
            new PaymentMethodCode(method),
            Guid.NewGuid(),
            Money.FromMajor(decimal.Parse(amount, CultureInfo.InvariantCulture), CurrencyCode.Create(currency).Value),
            "http://localhost:5090/example/callback"),
        CancellationToken.None),
    ["callback"] => await adapter.HandleCallbackAsync(new ProviderCallbackContext(Console.In.ReadToEnd()), CancellationToken.None),
    _ => null,
};

// Null here comes from the fallback arm of the switch, so the program prints usage and exits with
// 1.
if (result is null)
{
    Console.Error.WriteLine("usage: execute <method> <amount> <currency> | callback (body on standard input)");
    return 1;
}

// JsonStringEnumConverter writes enums by name instead of number. Relaxed escaping keeps non-ASCII
// text and characters such as '+' unescaped in the output.
Console.WriteLine(JsonSerializer.Serialize(result, new JsonSerializerOptions
{
    WriteIndented = true,
    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    Converters = { new JsonStringEnumConverter() },
}));
return 0;
