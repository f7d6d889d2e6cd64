internal partial class TextHolder
{
	/// <summary>
	/// String field with no initializer or accessor logic in this part.
	/// </summary>
	internal string Label;
}
