/*
 * Writes each stored string through the writer's vuq, with one separator before the first item,
 * one after every item and an extra one at the end.
 */
using LanvoDex.ColorSpace;

internal class SeparatedStringList
    : System.Collections.Specialized.StringCollection
{
    internal void WriteItems(DateFormatter writer)
    {
        int iCounter;
        string cSeperator = PdfICCColor.b("p", 17);
        writer.vuq(cSeperator);

        for (iCounter = 0; iCounter < this.Count; iCounter++)
        {
            writer.vuq(this[iCounter]);
            writer.vuq(cSeperator);
        }
        writer.vuq(cSeperator);
    }
}
