/*
 * Declares an abstract text source whose RenderText builds and returns an empty string.
 */
using System.Text;

internal abstract class TextSource {
    public string RenderText(RenderContext2 context)
    {
        StringBuilder stringBuilder = new StringBuilder();
        return stringBuilder.ToString();
    }
    protected TextSource()
    {
    }
}
