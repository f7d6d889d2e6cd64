/// <summary>
/// Holds a label string, a value string and a double weight.
/// </summary>
internal struct NamedEntry
{
	internal string Label;

	internal string Value;

	internal double Weight;
}
