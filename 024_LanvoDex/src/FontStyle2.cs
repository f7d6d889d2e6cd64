/// <summary>
/// Adds nothing to LabeledObject beyond a public parameterless constructor.
/// </summary>
internal class FontStyle2 : LabeledObject
{
	public FontStyle2()
	{
	}
}
