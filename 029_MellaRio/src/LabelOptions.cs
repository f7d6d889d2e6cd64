/// <summary>
/// Holds a label and its settings, which the constructor always creates.
/// </summary>
internal class LabelOptions
{
	internal EntryTextSet settings;

	internal string label;

	internal LabelOptions()
	{
		if (settings == null)
		{
			settings = new EntryTextSet();
		}
	}
}
