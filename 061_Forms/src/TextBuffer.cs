/*
 * All instances share one static StringBuilder, and assigning Buffer appends to it.
 */
using System.Text;


internal class TextBuffer
{
    static StringBuilder sb = new StringBuilder();
    public StringBuilder Buffer
    {
        get { return sb; }
        set { sb.Append(value); }
    }
}
