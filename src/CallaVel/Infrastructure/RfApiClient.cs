/*
 * Posts a payment-create request to "payments", relative to the HttpClient's BaseAddress, with a
 * caller-supplied Authorization header. It wraps the answer in ApiCallResult, which always keeps
 * the raw body, plus either the deserialized payment on a success status or an error naming the
 * status code.
 */
using System.Net.Http.Json;
using System.Text.Json;
using CallaVel.Resolvers.Errors;
using ProviderAdapterImplementation.Infrastructure;
using SYRENO.Primitives.Results;

namespace CallaVel.Infrastructure
{
	/// <summary>
	/// Typed http client of the provider's payments API.
	/// </summary>
	/// <param name="httpClient">Http client with the API's BaseAddress.</param>
	public class RfApiClient(HttpClient httpClient) : IRfApiClient
	{
		private readonly HttpClient _httpClient = httpClient;

		/// <inheritdoc/>
		public async Task<ApiCallResult<CreatePaymentResult>> CreatePayment(string authorization, CreatePaymentRequest request, CancellationToken cancellationToken)
		{
			using var message = new HttpRequestMessage(HttpMethod.Post, "payments") { Content = JsonContent.Create(request) };
			// Added without validation, so a value such as "Token secret" is sent exactly as
			// given.
			message.Headers.TryAddWithoutValidation("Authorization", authorization);

			using var response = await _httpClient.SendAsync(message, cancellationToken);
			// The body is read before the status check so that failures also keep the raw payload.
			var payload = await response.Content.ReadAsStringAsync(cancellationToken);

			if (!response.IsSuccessStatusCode)
			{
				return new ApiCallResult<CreatePaymentResult>
				{
					RawPayload = payload,
					Error = new Error(Errors.PaymentsApi.UnsuccessfulApiResponseCode, $"Payments API answered with status code {(int)response.StatusCode}"),
				};
			}

			return new ApiCallResult<CreatePaymentResult>
			{
				Content = JsonSerializer.Deserialize<CreatePaymentResult>(payload),
				RawPayload = payload,
			};
		}
	}
}
