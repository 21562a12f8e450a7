// Stand-in for the host's SYRENO.Primitives.Results package: only what the adapter calls.
using System.Diagnostics.CodeAnalysis;

namespace SYRENO.Primitives.Results;

public sealed record Error(string Code, string Message);

public static class Result
{
    public static Result<T> Failure<T>(Error error) => new(default, error);
}

public sealed class Result<T>
{
    private readonly T? _value;

    internal Result(T? value, Error? error)
    {
        _value = value;
        Error = error;
    }

    public Error? Error { get; }

    [MemberNotNullWhen(true, nameof(Error))]
    public bool IsFailure => Error is not null;

    public T Value => IsFailure ? throw new InvalidOperationException(Error.Message) : _value!;

    public static implicit operator Result<T>(T value) => new(value, null);
}
