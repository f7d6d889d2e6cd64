/// <summary>
/// Holds one value tagged with a ValueKind8, plus optional label, text and hint strings. Assign
/// sets the value and its kind together. Reset sets the value and every string to null and puts the
/// kind back to ValueKind8.Descending. Only the getters are public; every setter is internal.
/// </summary>
internal class Annotation {
    private object data;
    private string label;
    private string text;
    private string hint;
    private ValueKind8 kind;

    internal void Reset() {
        this.kind = ValueKind8.Descending; 
        data = null;
        label = null;
        text = null;
        hint = null;
    }

    internal void Assign(ValueKind8 order, object type) {
        this.kind = order;
        this.data = type;
    }
    public object GetValue() {
        return this.data;
    }
    public ValueKind8 GetKind() {
        return this.kind;
    }

    internal void SetLabel(string value) {
        this.label = value;
    }
    public string GetLabel() {
        return this.label;
    }

    internal void SetText(string value) {
        this.text = value;
    }
    public string GetText() {
        return this.text;
    }

    internal void SetHint(string value) {
        this.hint = value;
    }
    public string GetHint() {
        return this.hint;
    }
}
