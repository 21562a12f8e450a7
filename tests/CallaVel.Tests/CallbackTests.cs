/*
 * Feeds callback bodies straight to HandleCallbackAsync and checks the resulting CallbackEvent.
 * Statuses map to event types, and the numeric provider id and the attempt id are carried over.
 * Bodies that can't be read give an event with an error code and the raw body rather than an
 * exception.
 */
using CallaVel.Resolvers.Errors;
using SYRENO.ShardController.ProviderAdapter.Enums;
using SYRENO.ShardController.ProviderAdapter.Models.Callback;

namespace CallaVel.Tests;

public class CallbackTests
{
    [Theory]
    [InlineData("success", CallbackEventType.Succeeded)]
    [InlineData("failed", CallbackEventType.Failed)]
    [InlineData("pending", CallbackEventType.Unknown)]
    public async Task Callback_status_becomes_event_with_payment_and_attempt_ids(string status, CallbackEventType expected)
    {
        var attemptId = Guid.NewGuid();
        // With $$, single braces stay literal JSON and double braces interpolate. The numeric id
        // 42 is expected back as the string "42", and "pending" is neither known status, so it
        // gives Unknown.
        var body = $$"""{"id":42,"status":"{{status}}","sum":100.5,"outter_id":"{{attemptId}}"}""";

        var callbackEvent = await TestHost.Adapter(TestHost.Settings()).HandleCallbackAsync(new ProviderCallbackContext(body), default);

        Assert.Equal(expected, callbackEvent.Type);
        Assert.Equal("42", callbackEvent.ProviderPaymentId);
        Assert.Equal(attemptId, callbackEvent.AttemptId);
        Assert.Equal("ZENBEZO", callbackEvent.ProviderCode.Value);
        Assert.Null(callbackEvent.Error);
    }

    /// <summary>
    /// The JSON literal null parses but still counts as a JSON parsing error. A readable body whose
    /// outter_id is not a Guid gives the operation-id code instead.
    /// </summary>
    [Theory]
    [InlineData("null", Errors.Callback.JsonParsingErrorCode)]
    [InlineData("""{"id":42,"status":"success","outter_id":"not-a-guid"}""", Errors.Callback.OperationIdParsingErrorCode)]
    public async Task Unreadable_callback_becomes_event_with_error(string body, string expectedCode)
    {
        var callbackEvent = await TestHost.Adapter(TestHost.Settings()).HandleCallbackAsync(new ProviderCallbackContext(body), default);

        Assert.Equal(expectedCode, callbackEvent.Error?.Code);
        Assert.Equal(body, callbackEvent.Error?.Raw);
        Assert.Null(callbackEvent.ProviderPaymentId);
    }
}
