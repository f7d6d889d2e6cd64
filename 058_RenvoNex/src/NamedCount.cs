/// <summary>
/// Holds a text label with an integer count, set by the constructor.
/// </summary>
internal class NamedCount {
    internal string Label;
    internal int Count;
    internal NamedCount(string label, int count) {
        Label = label;
        Count = count;
    }
}
