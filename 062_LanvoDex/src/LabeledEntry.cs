/// <summary>
/// Holds a number, a label and an arbitrary payload; IsLabelValid checks only the label.
/// </summary>
internal class LabeledEntry
{
	public int Number;

	public string Label;

	public object Payload;

	public LabeledEntry(int number, string label, object payload)
	{
		Number = number;
		Label = label;
		Payload = payload;
	}

	public bool IsLabelValid()
	{
		return Utilities.IsNotNullOrEmpty(Label);
	}
}
