/// <summary>
/// Wraps an int array and hands back the very reference it was given, without copying.
/// </summary>
internal class IntArrayHolder : PdfBaseObject, IValueSet
{
	private readonly int[] values;

	public IntArrayHolder(int[] values)
	{
		this.values = values;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int[] Values()
	{
		return values;
	}
}
