using System.Text.Json.Serialization;

namespace CallaVel.Infrastructure
{
	/// <summary>
	/// Dto represent a payment created in provider.
	/// </summary>
	public record CreatePaymentResult
	{
		/// <summary>
		/// Gets a id of payment in provider.
		/// </summary>
		[JsonPropertyName("id")]
		public long Id { get; init; }

		/// <summary>
		/// Gets a amount of payment as the provider writes it.
		/// </summary>
		[JsonPropertyName("sum")]
		public required string Sum { get; init; }

		/// <summary>
		/// Gets a time the payment was created.
		/// </summary>
		[JsonPropertyName("created_at")]
		public DateTime CreatedAt { get; init; }

		/// <summary>
		/// Gets a bank code in provider.
		/// </summary>
		[JsonPropertyName("bank")]
		public required string Bank { get; init; }

		/// <summary>
		/// Gets a type of payment method.
		/// </summary>
		[JsonPropertyName("type")]
		public string? Type { get; init; }

		/// <summary>
		/// Gets a card number, or the IBAN for an iban payment.
		/// </summary>
		[JsonPropertyName("card_number")]
		public string? CardNumber { get; init; }

		/// <summary>
		/// Gets a phone number for a SBP payment.
		/// </summary>
		[JsonPropertyName("sbp_phone_number")]
		public string? SbpPhoneNumber { get; init; }

		/// <summary>
		/// Gets a full name of the requisites holder.
		/// </summary>
		[JsonPropertyName("full_name")]
		public string? FullName { get; init; }

		/// <summary>
		/// Gets a user name of the IBAN holder.
		/// </summary>
		[JsonPropertyName("client_user_name")]
		public string? ClientUserName { get; init; }
	}
}
