/// <summary>
/// Writes its strings inside square brackets with a space after each one, so an empty list gives
/// "[]" and a list of "a" and "b" gives "[a b ]".
/// </summary>
internal class OperandList : System.Collections.Specialized.StringCollection
{
	internal void WriteTo(PdfContentWriter A_0)
	{
		A_0.WriteText("[");
		for (int index = 0; index < Count; index++)
		{
			A_0.WriteText(this[index]);
			A_0.WriteText(" ");
		}
		A_0.WriteText("]");
	}
}
