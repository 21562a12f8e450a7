/*
 * Source-generated logging methods for callback handling. Each method takes the logger explicitly
 * and tags the message with a provider name. The raw callback body is logged at Debug. A body that
 * deserialized into null, or one with an invalid attemptId, is logged as a warning with the body
 * included.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Logging;

namespace ProviderAdapterImplementation.Logging
{
	internal static partial class CallbackHandlerLogs
	{
		[LoggerMessage(Level = LogLevel.Debug, Message = "Raw callback body from {Provider}: {CallbackBody}")]
		public static partial void RawCallbackBodyPayload(ILogger logger, string provider, string callbackBody);

		[LoggerMessage(Level = LogLevel.Warning, Message = "Callback from {Provider} deserialized into null: {CallbackBody}")]
		public static partial void DeserializedIntoNull(ILogger logger, string provider, string callbackBody);

		[LoggerMessage(Level = LogLevel.Warning, Message = "Callback from {Provider} deserialized with invalid attemptId: {@CallbackBody}")]
		public static partial void InvalidAttemptId(ILogger logger, string provider, string callbackBody);
	}
}
