/*
 * Abstract base whose Render ignores the filter and returns an empty string.
 */
using System.Text;

internal abstract class TextRenderer
{
    protected TextRenderer()
    {
    }

    public string Render(ByteFilter filter)
    {
        StringBuilder builder = new StringBuilder();
        return builder.ToString();
    }
}
