/// <summary>
/// Mutable pair of an integer sequence and a string label.
/// </summary>
internal class LabeledItem
{
    int sequence;
    string label;

    internal int Sequence { get { return sequence;} set { sequence=value;} }
    internal string Label { get { return label;} set { label=value;} }
}
