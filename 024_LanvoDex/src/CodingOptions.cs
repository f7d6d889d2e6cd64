internal partial class CodingOptions : CodingBase
{
	/// <summary>
	/// Stores the arguments as given; the maxSizes array is kept by reference, not copied.
	/// </summary>
	public CodingOptions(DecodeContext context,
		bool ruptured, int []maxSizes, int lengthOfAllSizesFields):
		base(context)
	{
		this.ruptured = ruptured;

		this.maxSizes = maxSizes;

		this.lengthOfAllSizesFields = lengthOfAllSizesFields;
	}
}
