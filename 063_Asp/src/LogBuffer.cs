/*
 * Shares one static StringBuilder across all instances; setting Content appends to it rather than
 * replacing it.
 */
using System.Text;

internal class LogBuffer
{
    private static StringBuilder content;

    public StringBuilder Content
    {
        get
        {
            return content;
        }
        set
        {
            content.Append(value);
        }
    }

    static LogBuffer()
    {
        content = new StringBuilder();
    }
}
