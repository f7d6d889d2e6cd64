namespace MellaRio
{
	/// <summary>
	/// Specifies the type of the error-bars to include in the error-bars display.
	/// </summary>
	public enum ErrorBarIncludeType
	{
		/// <summary>
		/// Both is zero and so the default.
		/// </summary>
		Both,
		Plus,
		Minus
	}
}
