/// <summary>
/// Abstract element that adds one string, Text, with virtual GetText and SetText accessors that
/// subclasses can override.
/// </summary>
internal abstract class TextElement : ElementBase
{
    internal string Text;

    internal virtual string GetText()
    {
        return Text;
    }

    internal virtual void SetText(string text)
    {
        Text = text;
    }

    protected TextElement()
    {
    }

    protected TextElement(string localName) : base(localName)
    {
    }

    protected TextElement(string localName, string namespaceUri) : base(localName, namespaceUri)
    {
    }
}
