/*
 * Holds a string and, when asked for its paths, returns a one-item array that wraps that string in
 * an IFontFileReference.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class TextSource : PathSource
{
    public TextSource(string text)
    {
        this.text = text;
    }

    public string Text()
    {
        return this.text;
    }

    internal override ContentItem2[] CreatePaths()
    {
        return new ContentItem2[]
        {
            new IFontFileReference(this.text)
        };
    }

    private readonly string text;
}
