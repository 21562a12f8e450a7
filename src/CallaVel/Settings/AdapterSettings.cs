/*
 * Holds the adapter's configuration, bound from the section named by SectionName, and validates it
 * through IValidatableObject so that every broken value is reported at once.
 */
using System.ComponentModel.DataAnnotations;
using ProviderAdapterImplementation.Settings;

namespace CallaVel.Settings;

public record AdapterSettings : IValidatableObject
{
    public const string SectionName = "Providers:ZenbeZo";
    
    public required string BaseAddress { get; init; }

    public required IReadOnlyDictionary<string, PaymentMethod> PaymentMethods { get; init; } = new Dictionary<string, PaymentMethod>();

    public required TimeSpan ExpirationTtl { get; init; } = TimeSpan.FromMinutes(1);

    public required IReadOnlyDictionary<string, string> Banks { get; init; } = new Dictionary<string, string>();

    /// <summary>
    /// Every failed rule is collected instead of stopping at the first, and an empty list means the
    /// settings are valid.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        var errors = new List<ValidationResult>();

        if (!Uri.TryCreate(BaseAddress, UriKind.Absolute, out _))
        {
            errors.Add(new ValidationResult("'BaseAddress' should be an valid Url"));
        }

        if (PaymentMethods.Count < 1)
        {
            errors.Add(new ValidationResult("'PaymentMethods' should have a 1 configured method at least"));
        }

        // One second is the floor, but OnPaymentCreated uses only the whole minutes of this value.
        if (ExpirationTtl < TimeSpan.FromSeconds(1))
        {
            errors.Add(new ValidationResult("'ExpirationTtl' should not be less than 1 second"));
        }
        
        // Every bank in a provider reply must be mapped here, or execution fails.
        if (Banks.Count < 1)
        {
            errors.Add(new ValidationResult("'Banks' should have a 1 configured bank at least"));
        }

        return errors;
    }
}
