// Stand-in for the host's SYRENO.Types.Codes package: only what the adapter calls.
using SYRENO.Primitives.Results;

namespace SYRENO.Types.Codes;

public sealed record ProviderCode
{
    private ProviderCode(string value) => Value = value;

    public string Value { get; }

    public static Result<ProviderCode> Create(string value) => string.IsNullOrWhiteSpace(value)
        ? Result.Failure<ProviderCode>(new Error("InvalidProviderCode", "A provider code must not be empty"))
        : new ProviderCode(value);

    public static implicit operator string(ProviderCode code) => code.Value;
}

public sealed record CurrencyCode
{
    private CurrencyCode(string value) => Value = value;

    public string Value { get; }

    public static Result<CurrencyCode> Create(string value) => value is { Length: 3 } && value.All(char.IsAsciiLetter)
        ? new CurrencyCode(value.ToUpperInvariant())
        : Result.Failure<CurrencyCode>(new Error("InvalidCurrencyCode", $"'{value}' is not a three-letter currency code"));
}

public sealed record PaymentMethodCode(string Value);
