namespace MellaRio
{
	/// <summary>
	/// Specify the axes to format.
	/// </summary>
	public enum AxisUsedType
	{
		/// <summary>
		/// Manipulate only the primary axis.
		/// </summary>
		Primary = 1,
		/// <summary>
		/// Manipulates the primary and secondary axes at the same time.
		/// </summary>
		PrimaryAndSecondary
	}
}
