namespace CallaVel.Infrastructure
{
	/// <summary>
	/// Status of payment in provider.
	/// </summary>
	public enum PaymentStatus
	{
		/// <summary>
		/// A status that is missing or unknown.
		/// </summary>
		Unknown = 0,

		Success,

		Failed,
	}
}
