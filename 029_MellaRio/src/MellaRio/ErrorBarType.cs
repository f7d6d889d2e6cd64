namespace MellaRio
{
	/// <summary>
	/// Specifies the type of the error-bars.
	/// </summary>
	public enum ErrorBarType
	{
		/// <summary>
		/// Percentage is 1, so Fixed is 2, StandardDeviation 3, Custom 4 and StandardError 5.
		/// </summary>
		Percentage = 1,
		Fixed, StandardDeviation, Custom, StandardError
	}
}
