// Stand-in for the host's SYRENO.Types.Time package: only what the adapter calls.
using SYRENO.Primitives.Results;

namespace SYRENO.Types.Time;

public readonly record struct UtcDateTime
{
    private UtcDateTime(DateTime value) => Value = value;

    public DateTime Value { get; }

    public static UtcDateTime Now() => new(DateTime.UtcNow);

    public static Result<UtcDateTime> Create(DateTime value) => value.Kind == DateTimeKind.Utc
        ? new UtcDateTime(value)
        : Result.Failure<UtcDateTime>(new Error("InvalidUtcDateTime", $"'{value:O}' is not a UTC time"));

    public UtcDateTime AddMinutes(int minutes) => new(Value.AddMinutes(minutes));
}
