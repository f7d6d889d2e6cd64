// DocFieldReader half: the one overloaded short name its cell and paragraph property readers (CellFormatHelper, ParagraphPropertyApplier)
// call it by, each overload forwarding to the member of that signature: the value over a divisor, a border, a cell's preferred width.
internal partial class DocFieldReader
{
	internal float __n5feceb66ffc86f38d952786c(float A_0)
	{
		return this.ReadScaledValue(A_0);
	}

	internal WelriTec.Formatting.Border __n5feceb66ffc86f38d952786c(WelriTec.Formatting.Border A_0)
	{
		return this.ReadBorder(A_0);
	}

	internal void __n5feceb66ffc86f38d952786c(WelriTec.Formatting.CellFormat A_0)
	{
		this.ApplyPreferredWidth(A_0);
	}
}
