/*
 * Connects one payment provider's HTTP API to the IProviderAdapter contract. ExecuteAsync looks up
 * the request's payment method in AdapterSettings and creates a payment through IRfApiClient. The
 * reply becomes either a pending response with bank, card, phone or IBAN details for the payer, or
 * an error response. HandleCallbackAsync parses a provider notification into a CallbackEvent and
 * links it back to the attempt through the OutterId field. Both paths read the shared settings for
 * tokens, bank mappings and expiry.
 */
using ProviderAdapterImplementation.Infrastructure;
using ProviderAdapterImplementation.Logging;
using ProviderAdapterImplementation.Settings;
using SYRENO.Finance;
using SYRENO.Primitives.Results;
using SYRENO.ShardController.ProviderAdapter;
using SYRENO.ShardController.ProviderAdapter.Enums;
using SYRENO.ShardController.ProviderAdapter.Models;
using SYRENO.ShardController.ProviderAdapter.Models.Callback;
using SYRENO.Types.Codes;
using SYRENO.Types.Time;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using SYRENO.ShardController.ProviderAdapter.Models.ProviderAction;
using SYRENO.ShardController.ProviderAdapter.Models.ProviderAction.PaymentDetails;
using CallaVel.Infrastructure;
using CallaVel.Infrastructure.Converters;
using CallaVel.Resolvers.Errors;
using CallaVel.Settings;
using CallaVel.Utils;

namespace CallaVel;

internal sealed class CallaVelAdapter : IProviderAdapter
{
    private readonly IRfApiClient _rfApiClient;
    private readonly TimeProvider _timeProvider;
    private readonly IOptions<AdapterSettings> _settings;
    private readonly ILogger<CallaVelAdapter> _logger;

    /// <summary>
    /// Callback status values are read through SafeJsonStringEnumConverter; all other properties
    /// follow the serializer's default options.
    /// </summary>
    private readonly JsonSerializerOptions _jsonSerializerOptions = new()
    {
        Converters =
        {
            new SafeJsonStringEnumConverter<PaymentStatus>()
        }
    };
    
    public CallaVelAdapter(IRfApiClient rfApiClient, TimeProvider timeProvider, IOptions<AdapterSettings> settings, ILogger<CallaVelAdapter> logger)
    {
        _rfApiClient = rfApiClient;
        _timeProvider = timeProvider;
        _settings = settings;
        _logger = logger;
    }

    /// <summary>
    /// Built again on every read, and used both in log calls and to stamp every CallbackEvent.
    /// </summary>
    public ProviderCode ProviderCode => ProviderCode.Create("ZENBEZO").Value;

    public async Task<ExecuteResponse> ExecuteAsync(ExecuteRequest request, CancellationToken cancellationToken)
    {
        // The method code is the key into PaymentMethods. An unconfigured code returns before any
        // network call, with no expiry and no raw payload.
        if (!_settings.Value.PaymentMethods.TryGetValue(request.PaymentMethodCode.Value, out var paymentMethod))
        {
            return ResponseHelper.MethodNotSupported();
        }

        return await ExecuteValid(request, paymentMethod, cancellationToken);
    }

    public Task<CallbackEvent> HandleCallbackAsync(ProviderCallbackContext callback, CancellationToken cancellationToken)
    {
        // The raw body is logged before parsing, so payloads that fail below are still recorded.
        CallbackHandlerLogs.RawCallbackBodyPayload(_logger, ProviderCode.Value, callback.Body);
        
        // Deserialize returns null only for a JSON null literal; malformed JSON throws
        // JsonException out of this method instead of producing an error event.
        var callbackData = JsonSerializer.Deserialize<CallbackDto>(callback.Body, _jsonSerializerOptions);

        if (callbackData == null)
        {
            CallbackHandlerLogs.DeserializedIntoNull(_logger, ProviderCode, callback.Body);
            return Task.FromResult(new CallbackEvent
            {
                ProviderCode = ProviderCode,
                ProviderPaymentId = null,
                AttemptId = default,
                Type = default,
                EventId = null,
                OccurredAtUtc = default,
                Error = new ErrorDto(Errors.Callback.JsonParsingErrorCode, "Unable to deserialize callback payload", callback.Body)
            });
        }

        // OutterId carries the attempt id that ExecuteValid sent when the payment was created, so
        // an unparseable value leaves the event with no attempt to match.
        if (!Guid.TryParse(callbackData.OutterId, out var attemptId))
        {
            CallbackHandlerLogs.InvalidAttemptId(_logger, ProviderCode, callback.Body);
            return Task.FromResult(new CallbackEvent
            {
                ProviderCode = ProviderCode,
                ProviderPaymentId = null,
                AttemptId = default,
                Type = default,
                EventId = null,
                OccurredAtUtc = default,
                Error = new ErrorDto(Errors.Callback.OperationIdParsingErrorCode, "Unable to parse operation_id", callback.Body)
            });
        }

        // OccurredAtUtc is the time the callback was received, not a time taken from the payload,
        // and EventId stays null.
        return Task.FromResult(new CallbackEvent
        {
            ProviderCode = ProviderCode,
            ProviderPaymentId = $"{callbackData.Id}",
            AttemptId = attemptId,
            Type = MapCallbackType(callbackData.Status),
            EventId = null,
            OccurredAtUtc = UtcDateTime.Now(),
            Error = null
        });
    }
    
    private async Task<ExecuteResponse> ExecuteValid(ExecuteRequest request, PaymentMethod paymentMethod, CancellationToken cancellationToken)
    {
        // Each payment method carries its own token, passed as "Token <value>". Sum goes out in
        // major units, so an amount of 1500.00 is sent as 1500.
        var response = await _rfApiClient.CreatePayment(
            $"Token {paymentMethod.Token}",
            new CreatePaymentRequest
            {
                OutterId = request.AttemptId.ToString(),
                Sum = request.RequestedAmount.ToMajor(),
                Type = paymentMethod.Type,
                Geo =  paymentMethod.Geo,
                CallbackUrl =  request.CallbackUrl,
            },
            cancellationToken);

        if (response.IsSuccess)
        {
            return await OnPaymentCreated(response.Content, paymentMethod.Currency, response.RawPayload);
        }

        // On failure the raw payload is used both as the error detail and as the response payload,
        // and a null Error gives a null message.
        return await OnExecutionError(Errors.PaymentsApi.UnsuccessfulApiResponseCode,
           response.Error?.Message,
            response.RawPayload);
    }

    /// <summary>
    /// Only Success and Failed map to final outcomes; every other status becomes Unknown.
    /// </summary>
    private static CallbackEventType MapCallbackType(PaymentStatus status) => status switch
    {
        PaymentStatus.Success => CallbackEventType.Succeeded,
        PaymentStatus.Failed => CallbackEventType.Failed,
        _ => CallbackEventType.Unknown,
    };

    private async Task<ExecuteResponse> OnPaymentCreated(CreatePaymentResult payment, string currency, string rawResponse)
    {
        // Currency style with the invariant culture accepts thousands separators and a dot as the
        // decimal mark, so "1,500.50" parses to 1500.50; an unparseable Sum throws. The currency
        // comes from the payment method settings, not from the reply.
        var amount = decimal.Parse(payment.Sum, NumberStyles.Currency, CultureInfo.InvariantCulture);
        var currencyCode = CurrencyCode.Create(currency).Value;
        var money = Money.FromMajor(amount, currencyCode);

        var action = CreateAction(payment);
        if (action.IsFailure)
        {
            // Bank mapping failures are reported without a raw payload.
            return await OnExecutionError(action.Error.Code, action.Error.Message);
        }
        
        // Expiry counts from the provider's CreatedAt, and the TTL is cut to whole minutes: 90 s
        // adds 1 minute and 30 s adds none. Error responses use DefaultExpiresAt instead.
        var endTime = UtcDateTime.Create(payment.CreatedAt.ToUniversalTime()).Value.AddMinutes((int)_settings.Value.ExpirationTtl.TotalMinutes);
        
        return new ExecuteResponse(
            ProviderResultType.PendingRequisites, 
            $"{payment.Id}",
            new ProviderQuoteDto(
                money, 
                null,
                null,
                null),
            action.Value, 
            null, 
            endTime, 
            rawResponse);
    }

    private Result<ProviderActionDto> CreateAction(CreatePaymentResult payment)
    {
        // Banks maps the reply's Bank value to the bank placed in the details. An unmapped value
        // fails the whole execution.
        if (!_settings.Value.Banks.TryGetValue(payment.Bank, out var bank))
        {
            return Result.Failure<ProviderActionDto>(Errors.BankMapping.Unmapped(payment.Bank));
        }
        
        // The card, phone and IBAN builders run independently, so a reply with both a card number
        // and a phone number fills both. Type reports only the first match from
        // ResolveDetailsType.
        var details = new DisplayPaymentDetailsActionDto
        {
            Type = ResolveDetailsType(payment),
            Bank =  bank,
            Card = CreateCardDetails(payment),
            Phone = CreatePhoneDetails(payment),
            Iban = CreateIbanDetails(payment)
        };
        
        return new ProviderActionDto
        {
            Type = ProviderActionType.DisplayPaymentDetails,
            Step = null,
            DisplayPaymentDetails = details,
        };
    }

    private static IbanPaymentDetails? CreateIbanDetails(CreatePaymentResult payment)
    {
        // For the iban type, CardNumber is passed as the IBAN value. A missing ClientUserName
        // gives no IBAN details, while ResolveDetailsType still reports Iban.
        return payment is null || payment.Type != "iban" || payment.ClientUserName is null  
            ? null
            : new IbanPaymentDetails(payment.CardNumber, payment.ClientUserName);
    }

    private static PaymentDetailsType ResolveDetailsType(CreatePaymentResult payment)
    {
        // The checks run in order: the iban type wins over a card number, and a card number wins
        // over a phone number.
        if (payment.Type == "iban")
        {
            return PaymentDetailsType.Iban;
        }

        if (!string.IsNullOrEmpty(payment.CardNumber))
        {
            return PaymentDetailsType.BankCard;
        }

        if (!string.IsNullOrEmpty(payment.SbpPhoneNumber))
        {
            return PaymentDetailsType.Phone;
        }

        return PaymentDetailsType.Unknown;
    }
    
    private static CardPaymentDetails? CreateCardDetails(CreatePaymentResult payment)
    {
        // For iban, CardNumber is consumed by CreateIbanDetails instead.
        if (string.IsNullOrEmpty(payment.CardNumber) || payment.Type == "iban")
        {
            return null;
        }

        return new CardPaymentDetails(payment.CardNumber, payment.FullName);
    }

    private static PhonePaymentDetails? CreatePhoneDetails(CreatePaymentResult payment)
    {
        if (string.IsNullOrEmpty(payment.SbpPhoneNumber))
        {
            return null;
        }

        // Only digits are kept, so "+7 (000) 000-00-00" becomes 70000000000. A value with no
        // digits leaves an empty string, and long.Parse then throws.
        var cleanedPhone = new string(payment.SbpPhoneNumber.Where(char.IsDigit).ToArray());

        return new PhonePaymentDetails(
            long.Parse(cleanedPhone, CultureInfo.InvariantCulture), 
            payment.FullName);
    }

    /// <summary>
    /// The response is returned as a completed task so both paths can be awaited alike; rawPayload
    /// becomes both the error detail and the response's raw payload.
    /// </summary>
    private Task<ExecuteResponse> OnExecutionError(string errorCode, string? errorMessage, string? rawPayload = null)
    {
        var response = new ExecuteResponse(
            ProviderResultType.Error,
            null,
            null,
            null,
            new ErrorDto(errorCode, errorMessage, rawPayload),
            DefaultExpiresAt(),
            rawPayload);

        return Task.FromResult(response);
    }
    
    private UtcDateTime DefaultExpiresAt()
    {
        // The injected TimeProvider supplies the clock, and the full TTL is added, so 90 s from
        // 12:00:00 gives 12:01:30.
        return UtcDateTime.Create(_timeProvider.GetUtcNow().UtcDateTime + _settings.Value.ExpirationTtl).Value;
    }
}
