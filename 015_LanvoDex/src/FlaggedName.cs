/// <summary>
/// Pairs a string label with a boolean enabled flag, both set by the constructor.
/// </summary>
class FlaggedName {
    internal bool IsEnabled;
    internal string Label;
    public FlaggedName(bool isEnabled, string label) {
        IsEnabled = isEnabled;
        Label = label;
    }
}
