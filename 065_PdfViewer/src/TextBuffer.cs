/// <summary>
/// GetText and AppendText work on one static StringBuilder, so every TextBuffer shares it, and
/// callers receive that same builder rather than a copy.
/// </summary>
internal class TextBuffer
{
    public global::System.Text.StringBuilder GetText()
    {
        return text;
    }
    public void AppendText(global::System.Text.StringBuilder value)
    {
        text.Append(value);
    }
    private static global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();
}
