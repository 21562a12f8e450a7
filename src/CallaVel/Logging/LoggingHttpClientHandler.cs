/*
 * Logs each outgoing HTTP request and its response at Debug level as a delegating handler in the
 * client pipeline. SendAsync logs the method and URI, adding the body text when the request has
 * content, then passes the request to the inner handler, reads the response body as a string, logs
 * it with the status code, and returns the response unchanged.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;

using Microsoft.Extensions.Logging;

namespace CallaVel.Logging
{
	/// <summary>
	/// Http client handler implementation for log http data.
	/// </summary>
	/// <param name="logger">Logger implementation.</param>
	public partial class LoggingHttpClientHandler(ILogger<LoggingHttpClientHandler> logger) : DelegatingHandler
	{
		private readonly ILogger<LoggingHttpClientHandler> _logger = logger;

		/// <inheritdoc/>
		[SuppressMessage("Reliability", "CA2007:Consider calling ConfigureAwait on the awaited task", Justification = "Because IAsyncDisposable.ConfigureAwait(false) is not supported. For more details: https://github.com/dotnet/runtime/issues/54806")]
		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			if (request == null)
			{
				throw new ArgumentException($"Parameter '{nameof(request)}' can not be null");
			}

			// Requests without content get the shorter log entry, so ReadAsStringAsync is only
			// called when there is a body to read.
			if (request.Content == null)
			{
				LogSendingRequest(request.Method, request.RequestUri);
			}
			else
			{
				var content = await request.Content!.ReadAsStringAsync(cancellationToken);
				LogSendingRequestWithContent(request.Method, request.RequestUri, content);
			}

			var result = await base.SendAsync(request, cancellationToken);
			// The response body is read as a string only for the log entry. The response object
			// itself is still returned to the caller.
			var responseBody = await result.Content!.ReadAsStringAsync(cancellationToken);

			LogResponseWithContent(result.StatusCode, responseBody);

			return result;
		}

		[LoggerMessage(Level = LogLevel.Debug, Message = "Start sending {method} to {uri}")]
		private partial void LogSendingRequest(HttpMethod method, Uri? uri);

		[LoggerMessage(Level = LogLevel.Debug, Message = "Start sending {method} to {uri} with content {content}")]
		private partial void LogSendingRequestWithContent(HttpMethod method, Uri? uri, string content);

		[LoggerMessage(Level = LogLevel.Debug, Message = "Sending processed with StatusCode to {statusCode} and responseBody {content}")]
		private partial void LogResponseWithContent(HttpStatusCode statusCode, string? content);
	}
}
