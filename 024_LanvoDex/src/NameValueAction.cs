internal partial class NameValueAction : ActionBase {
    public NameValueAction() {
    }

    public NameValueAction(string value) { text = value; }

    /// <summary>
    /// A null text is replaced by an empty string on first read and stored, so Encode and Duplicate
    /// always get a non-null string.
    /// </summary>
    public string Text {
        get {
            if (text != null)
                return text;
            text = string.Empty;
            return text;
        }
        set { text = value; }
    }

    protected override Bounds Encode(ColorContext context) { return TextEncoder.Encode(Text); }

    public override SettingNode Duplicate() {
        NameValueAction copy = new NameValueAction();
        // The text is set before CopyTo, which copies the state held by the base class.
        copy.Text = Text;
        CopyTo(copy);
        return copy;
    }
}
