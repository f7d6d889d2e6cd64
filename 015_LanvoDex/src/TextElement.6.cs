/// <summary>
/// A content node holding a string whose getter turns null into an empty string, so Render and
/// Clone never pass null on; rendering maps the text to a color through TextRenderer, and Clone
/// copies the text, then calls CopyTo on the copy.
/// </summary>
internal class TextElement : ContentNode
{
    private string text;

    public TextElement()
    {
    }

    public TextElement(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get
        {
            if (text == null)
            {
                text = string.Empty;
            }
            return text;
        }
        set { text = value; }
    }

    protected override ArgbColor Render(RenderContext context)
    {
        return TextRenderer.ToColor(Text);
    }

    public override NodeContext Clone()
    {
        TextElement copy = new TextElement();
        copy.Text = Text;
        CopyTo(copy);
        return copy;
    }
}
