/// <summary>
/// Holds one string label, null until SetLabel assigns it; GetLabel returns it unchanged.
/// </summary>
internal class LabeledItem : LabeledBase {
    private string label;
    internal string GetLabel() {
        return label;
    }
    internal void SetLabel(string A_0) {
        label = A_0;
    }
    public LabeledItem() {
    }
}
