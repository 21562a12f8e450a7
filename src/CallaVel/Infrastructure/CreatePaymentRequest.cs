using System.Text.Json.Serialization;

namespace CallaVel.Infrastructure
{
	/// <summary>
	/// Contains a payment create data.
	/// </summary>
	public record CreatePaymentRequest
	{
		/// <summary>
		/// Gets a amount of payment.
		/// </summary>
		[JsonPropertyName("sum")]
		public required decimal Sum { get; init; }

		/// <summary>
		/// Gets a type of payment method. e.g. EPS, ECOM, .. etc.
		/// </summary>
		[JsonPropertyName("type")]
		public required string Type { get; init; }

		/// <summary>
		/// Gets a geo location.
		/// </summary>
		[JsonPropertyName("geo")]
		public string? Geo { get; init; }

		/// <summary>
		/// Gets a callback url to send provider response.
		/// </summary>
		[JsonPropertyName("callback_url")]
		public string? CallbackUrl { get; init; }

		/// <summary>
		/// Gets a payment id in provider system.
		/// </summary>
		[JsonPropertyName("outter_id")]
		public string? OutterId { get; init; }
	}
}
