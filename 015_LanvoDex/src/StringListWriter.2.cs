/*
 * Writes the collection's strings through a DataWriter2, emitting the same decoded string once
 * before the entries, after each entry, and once more at the end.
 */
using LanvoDex.Actions;
using System.Collections.Specialized;

internal class StringListWriter : StringCollection
{
    internal void WriteEntries(DataWriter2 writer)
    {
        int key = 13;
        writer.WriteString(PdfNamedAction.DecodeString(@"Ⱥ\", key));
        for (int i = 0; i < base.Count; i++)
        {
            writer.WriteString(base[i]);
            writer.WriteString(PdfNamedAction.DecodeString(@"Ⱥ\", key));
        }
        writer.WriteString(PdfNamedAction.DecodeString(@"Ⱥ\", key));
    }
}
