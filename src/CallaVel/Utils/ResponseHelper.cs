/*
 * Builds the fixed error response returned when a request names a payment method that is missing
 * from the adapter settings.
 */
using SYRENO.ShardController.ProviderAdapter.Enums;
using SYRENO.ShardController.ProviderAdapter.Models;
using SYRENO.ShardController.ProviderAdapter.Models.ProviderAction;

namespace CallaVel.Utils;

public static class ResponseHelper
{
    /// <summary>
    /// Carries an error code and message but no payment id, expiry or raw payload.
    /// </summary>
    public static ExecuteResponse MethodNotSupported() => new ExecuteResponse(ProviderResultType.Error, null, null, null, 
        new ErrorDto("PaymentMethodNotSupported", "Платежный метод не поддерживается", null), null, null);
}
