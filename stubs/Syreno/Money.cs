// Stand-in for the host's SYRENO.Finance package: only what the adapter calls.
using SYRENO.Types.Codes;

namespace SYRENO.Finance;

public sealed record Money(decimal Amount, CurrencyCode Currency)
{
    public static Money FromMajor(decimal amount, CurrencyCode currency) => new(amount, currency);

    public decimal ToMajor() => Amount;
}
