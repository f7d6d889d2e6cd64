/// <summary>
/// Pairs a new BorderFormat with a position, key, text, label and FormatRevision2 owner.
/// </summary>
internal class ShapeSettings2
{
	internal BorderFormat properties;

	internal int position;

	internal string key;

	internal string text;

	internal string label;

	internal FormatRevision2 owner;

	internal ShapeSettings2()
	{
		properties = new BorderFormat();
	}
}
