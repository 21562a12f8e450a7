/*
 * Holds an API call's parsed content, its raw payload text and an optional error. A call counts as
 * successful exactly when Error is null.
 */
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using SYRENO.Primitives.Results;

namespace ProviderAdapterImplementation.Infrastructure
{
	public sealed class ApiCallResult<T>
	{
		public T? Content { get; init; }

		public string? RawPayload { get; init; }

		public Error? Error { get; init; }

		public bool IsSuccess => Error is null;
	}

}
