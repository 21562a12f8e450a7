// Stand-in for the host's SYRENO.ShardController.ProviderAdapter contract: only what the adapter uses.
using SYRENO.Finance;
using SYRENO.ShardController.ProviderAdapter.Enums;
using SYRENO.ShardController.ProviderAdapter.Models;
using SYRENO.ShardController.ProviderAdapter.Models.Callback;
using SYRENO.ShardController.ProviderAdapter.Models.ProviderAction;
using SYRENO.ShardController.ProviderAdapter.Models.ProviderAction.PaymentDetails;
using SYRENO.Types.Codes;
using SYRENO.Types.Time;

namespace SYRENO.ShardController.ProviderAdapter
{
    public interface IProviderAdapter
    {
        ProviderCode ProviderCode { get; }

        Task<ExecuteResponse> ExecuteAsync(ExecuteRequest request, CancellationToken cancellationToken);

        Task<CallbackEvent> HandleCallbackAsync(ProviderCallbackContext callback, CancellationToken cancellationToken);
    }
}

namespace SYRENO.ShardController.ProviderAdapter.Enums
{
    public enum ProviderResultType { PendingRequisites, Error }

    public enum CallbackEventType { Unknown, Succeeded, Failed }

    public enum ProviderActionType { DisplayPaymentDetails }

    public enum PaymentDetailsType { Unknown, BankCard, Phone, Iban }
}

namespace SYRENO.ShardController.ProviderAdapter.Models
{
    public sealed record ExecuteRequest(PaymentMethodCode PaymentMethodCode, Guid AttemptId, Money RequestedAmount, string? CallbackUrl);

    public sealed record ExecuteResponse(
        ProviderResultType Result,
        string? ProviderPaymentId,
        ProviderQuoteDto? Quote,
        ProviderActionDto? Action,
        ErrorDto? Error,
        UtcDateTime? ExpiresAtUtc,
        string? RawResponse);

    public sealed record ProviderQuoteDto(Money Amount, Money? Fee, decimal? ExchangeRate, Money? ConvertedAmount);

    public sealed record ErrorDto(string Code, string? Message, string? Raw);
}

namespace SYRENO.ShardController.ProviderAdapter.Models.Callback
{
    public sealed record ProviderCallbackContext(string Body);

    public sealed record CallbackEvent
    {
        public required ProviderCode ProviderCode { get; init; }

        public string? ProviderPaymentId { get; init; }

        public Guid AttemptId { get; init; }

        public CallbackEventType Type { get; init; }

        public string? EventId { get; init; }

        public UtcDateTime OccurredAtUtc { get; init; }

        public ErrorDto? Error { get; init; }
    }
}

namespace SYRENO.ShardController.ProviderAdapter.Models.ProviderAction
{
    public sealed record ProviderActionDto
    {
        public required ProviderActionType Type { get; init; }

        public string? Step { get; init; }

        public DisplayPaymentDetailsActionDto? DisplayPaymentDetails { get; init; }
    }

    public sealed record DisplayPaymentDetailsActionDto
    {
        public required PaymentDetailsType Type { get; init; }

        public string? Bank { get; init; }

        public CardPaymentDetails? Card { get; init; }

        public PhonePaymentDetails? Phone { get; init; }

        public IbanPaymentDetails? Iban { get; init; }
    }
}

namespace SYRENO.ShardController.ProviderAdapter.Models.ProviderAction.PaymentDetails
{
    public sealed record CardPaymentDetails(string CardNumber, string? HolderName);

    public sealed record PhonePaymentDetails(long PhoneNumber, string? HolderName);

    public sealed record IbanPaymentDetails(string? Iban, string HolderName);
}
