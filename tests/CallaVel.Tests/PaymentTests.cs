/*
 * Runs ExecuteAsync through the real registration, with a fixed clock and a primary HTTP handler
 * that answers as the payments API. It then checks both the ExecuteResponse and what reached the
 * handler. Each test builds a fresh container, so handlers and recorded requests are never shared.
 * Covered paths: card, phone and iban answers becoming payment details; a method absent from
 * settings rejected before any HTTP call; a non-success status becoming an error; and an unmapped
 * bank code.
 */
using System.Net;
using CallaVel.Resolvers.Errors;
using Microsoft.Extensions.DependencyInjection;
using SYRENO.Finance;
using SYRENO.ShardController.ProviderAdapter.Enums;
using SYRENO.ShardController.ProviderAdapter.Models;
using SYRENO.ShardController.ProviderAdapter.Models.ProviderAction.PaymentDetails;
using SYRENO.Types.Codes;

namespace CallaVel.Tests;

public class PaymentTests
{
    /// <summary>
    /// Fixed clock at 09:00 UTC. Only the failure test expects its expiry to follow this clock.
    /// </summary>
    private static readonly DateTimeOffset Now = new(2026, 12, 13, 9, 0, 0, TimeSpan.Zero);
    private static readonly CurrencyCode Rub = CurrencyCode.Create("RUB").Value;
    /// <summary>
    /// Static, so every test in the class shares one attempt id, and the expected request body can
    /// embed it as outter_id.
    /// </summary>
    private static readonly Guid AttemptId = Guid.NewGuid();

    [Fact]
    public async Task Card_answer_becomes_pending_requisites_and_provider_gets_the_request()
    {
        var (response, provider) = await Execute("card", HttpStatusCode.OK,
            """{"id":7,"sum":"1500.50","created_at":"2026-12-13T10:00:00Z","bank":"sber","type":"card","card_number":"2200123412341234","full_name":"Ivan Petrov"}""");

        Assert.Equal(ProviderResultType.PendingRequisites, response.Result);
        Assert.Equal("7", response.ProviderPaymentId);
        Assert.Equal(Money.FromMajor(1500.50m, Rub), response.Quote?.Amount);
        Assert.Equal(ProviderActionType.DisplayPaymentDetails, response.Action?.Type);
        var details = response.Action?.DisplayPaymentDetails;
        Assert.Equal(PaymentDetailsType.BankCard, details?.Type);
        // The answer's bank code is replaced by its display name from the Banks settings.
        Assert.Equal("Sberbank", details?.Bank);
        Assert.Equal(new CardPaymentDetails("2200123412341234", "Ivan Petrov"), details?.Card);
        // Expiry is 10:15, which is the answer's created_at of 10:00 plus the 15-minute TTL, not
        // the 09:00 clock. DateTime equality ignores Kind, so an Unspecified expected value
        // matches a UTC one.
        Assert.Equal(new DateTime(2026, 12, 13, 10, 15, 0), response.ExpiresAtUtc?.Value);

        // BaseAddress ".../api/" joined with "payments".
        Assert.Equal(new Uri("http://payments.test/api/payments"), provider.Request?.RequestUri);
        Assert.Equal("Token secret", provider.Request?.Headers.Authorization?.ToString());
        // The sum is written as a JSON number from the requested amount. Type and geo come from
        // the card method's settings, callback_url and outter_id come from the request, and no
        // currency is sent.
        Assert.Equal(
            $$"""{"sum":1500.50,"type":"card","geo":"RU","callback_url":"http://host.test/callback","outter_id":"{{AttemptId}}"}""",
            provider.Body);
    }

    [Fact]
    public async Task Phone_and_iban_answers_become_their_details()
    {
        // Both calls use the card method. The answer's type field (sbp or iban) decides the kind
        // of details, not the requested method.
        var (phone, _) = await Execute("card", HttpStatusCode.OK,
            """{"id":8,"sum":"10","created_at":"2026-12-13T10:00:00Z","bank":"sber","type":"sbp","sbp_phone_number":"+7 (900) 123-45-67","full_name":"Ivan Petrov"}""");
        var (iban, _) = await Execute("card", HttpStatusCode.OK,
            """{"id":9,"sum":"10","created_at":"2026-12-13T10:00:00Z","bank":"sber","type":"iban","card_number":"KZ86125KZT5004100100","client_user_name":"ivan.p"}""");

        Assert.Equal(PaymentDetailsType.Phone, phone.Action?.DisplayPaymentDetails?.Type);
        // The formatted phone "+7 (900) 123-45-67" is expected as its digits only, 79001234567,
        // held as a long.
        Assert.Equal(new PhonePaymentDetails(79001234567, "Ivan Petrov"), phone.Action?.DisplayPaymentDetails?.Phone);
        Assert.Equal(PaymentDetailsType.Iban, iban.Action?.DisplayPaymentDetails?.Type);
        // For iban, the answer's card_number field fills Iban, and Card stays empty.
        Assert.Null(iban.Action?.DisplayPaymentDetails?.Card);
        Assert.Equal(new IbanPaymentDetails("KZ86125KZT5004100100", "ivan.p"), iban.Action?.DisplayPaymentDetails?.Iban);
    }

    [Fact]
    public async Task Method_missing_in_settings_is_not_supported_and_provider_is_not_called()
    {
        // "crypto" has no PaymentMethods entry, so the handler is never reached and Request stays
        // null.
        var (response, provider) = await Execute("crypto", HttpStatusCode.OK, "{}");

        Assert.Equal(ProviderResultType.Error, response.Result);
        Assert.Equal("PaymentMethodNotSupported", response.Error?.Code);
        Assert.Null(provider.Request);
    }

    [Fact]
    public async Task Failure_status_becomes_error_with_raw_body_expiring_after_ttl()
    {
        const string answer = """{"error":"sum must be positive"}""";

        var (response, _) = await Execute("card", HttpStatusCode.BadRequest, answer);

        Assert.Equal(ProviderResultType.Error, response.Result);
        Assert.Equal(Errors.PaymentsApi.UnsuccessfulApiResponseCode, response.Error?.Code);
        Assert.Equal(answer, response.Error?.Raw);
        Assert.Equal(answer, response.RawResponse);
        // With no created_at from a failed answer, expiry follows the clock: 09:00 plus 15 minutes
        // gives 09:15.
        Assert.Equal(Now.UtcDateTime.AddMinutes(15), response.ExpiresAtUtc?.Value);
    }

    [Fact]
    public async Task Bank_missing_in_settings_becomes_error()
    {
        // A success status still ends in an error when the bank code has no Banks entry.
        var (response, _) = await Execute("card", HttpStatusCode.OK,
            """{"id":7,"sum":"10","created_at":"2026-12-13T10:00:00Z","bank":"tinkoff","type":"card","card_number":"2200123412341234"}""");

        Assert.Equal(ProviderResultType.Error, response.Result);
        Assert.Equal(Errors.BankMapping.Unmapped("tinkoff").Code, response.Error?.Code);
    }

    private static async Task<(ExecuteResponse Response, ProviderHandler Provider)> Execute(string method, HttpStatusCode status, string answer)
    {
        var provider = new ProviderHandler(status, answer);
        // The configure callback runs before AddCallaVelAdapter, so FixedTime is already
        // registered when TryAddSingleton runs and is kept. ConfigureHttpClientDefaults swaps the
        // primary handler for every client, while the logging handler still sits on top of it.
        var adapter = TestHost.Adapter(TestHost.Settings(), services => services
            .AddSingleton<TimeProvider>(new FixedTime())
            .ConfigureHttpClientDefaults(client => client.ConfigurePrimaryHttpMessageHandler(() => provider)));

        var request = new ExecuteRequest(new PaymentMethodCode(method), AttemptId, Money.FromMajor(1500.50m, Rub), "http://host.test/callback");
        return (await adapter.ExecuteAsync(request, default), provider);
    }

    /// <summary>
    /// Only GetUtcNow is overridden, which is the part the expiry checks depend on.
    /// </summary>
    private sealed class FixedTime : TimeProvider
    {
        public override DateTimeOffset GetUtcNow() => Now;
    }

    /// <summary>
    /// Answers for the provider's payments API and keeps the request that reached it.
    /// </summary>
    private sealed class ProviderHandler(HttpStatusCode status, string answer) : HttpMessageHandler
    {
        public HttpRequestMessage? Request { get; private set; }

        public string? Body { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            // The body is read here because RfApiClient disposes the request message, including
            // its content, as soon as the call returns.
            Body = await request.Content!.ReadAsStringAsync(cancellationToken);
            // A new response is built on every call, since each HttpResponseMessage is disposed by
            // the client.
            return new HttpResponseMessage(status) { Content = new StringContent(answer) };
        }
    }
}
