/*
 * Configuration record for one payment method. Every setting except Bank is required, so an object
 * initializer must set all the others.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace ProviderAdapterImplementation.Settings
{
	/// <summary>
	/// Payment methods configuration.
	/// </summary>
	public record PaymentMethod
	{
		public required string ClientId { get; init; }

		public required string Token { get; init; }

		public required string Type { get; init; }

		public string? Bank { get; init; }

		public required string Geo { get; init; }

		public required string Currency { get; init; }
	}
}
