/// <summary>
/// Fill whose color comes from parsing its text string on every render; a clone copies the text and
/// the base fill settings.
/// </summary>
internal class TextFill : ColorFill {
    private string text;

    public TextFill() {
    }
    public TextFill(string text) {
        this.text = text;
    }
    public string Text {
        get {
            // A null value becomes empty on read, so parsing and cloning never receive null.
            if (text == null) {
                text = string.Empty;
            }
            return text;
        }
        set {
            text = value;
        }
    }
    protected override ColorValue Render(RenderState state) {
        return ColorParser.Parse(Text);
    }
    public override FillBase Clone() {
        TextFill copy = new TextFill();
        copy.Text = Text;
        CopyTo(copy);
        return copy;
    }
}
