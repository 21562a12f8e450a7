/*
 * Error codes the adapter reports: constants for unreadable callbacks and non-success payments API
 * answers, and a factory for a provider bank code that has no entry in the Banks settings.
 */
using SYRENO.Primitives.Results;

namespace CallaVel.Resolvers.Errors;

public static class Errors
{
    public static class Callback
    {
        public const string JsonParsingErrorCode = "CallbackJsonParsingError";

        public const string OperationIdParsingErrorCode = "CallbackOperationIdParsingError";
    }

    public static class PaymentsApi
    {
        public const string UnsuccessfulApiResponseCode = "UnsuccessfulApiResponse";
    }

    public static class BankMapping
    {
        public static Error Unmapped(string bank) => new("BankNotMapped", $"Bank '{bank}' is not mapped in settings");
    }
}
