using System.Text.Json.Serialization;

namespace CallaVel.Infrastructure
{
	/// <summary>
	/// Dto represent state of payment.
	/// </summary>
	public record CallbackDto
	{
		/// <summary>
		/// Gets a id of payment in provider.
		/// </summary>
		[JsonPropertyName("id")]
		public long Id { get; init; }

		/// <summary>
		/// Gets a status of payment.
		/// </summary>
		[JsonPropertyName("status")]
		public PaymentStatus Status { get; init; }

		/// <summary>
		/// Gets a amount of payment.
		/// </summary>
		[JsonPropertyName("sum")]
		public decimal Sum { get; init; }

		/// <summary>
		/// Gets a id of payment in provider system.
		/// </summary>
		[JsonPropertyName("outter_id")]
		public string? OutterId { get; init; }
	}
}
