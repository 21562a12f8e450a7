using ProviderAdapterImplementation.Infrastructure;

namespace CallaVel.Infrastructure
{
	/// <summary>
	/// Client of the provider's payments API.
	/// </summary>
	public interface IRfApiClient
	{
		/// <summary>
		/// Creates a payment in provider.
		/// </summary>
		/// <param name="authorization">Value of the Authorization header, e.g. "Token {token}".</param>
		/// <param name="request">Payment create data.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		/// <returns>The created payment, or the error of an unsuccessful answer.</returns>
		Task<ApiCallResult<CreatePaymentResult>> CreatePayment(string authorization, CreatePaymentRequest request, CancellationToken cancellationToken);
	}
}
