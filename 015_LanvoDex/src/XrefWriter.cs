/*
 * Writes objects while keeping each one's byte offset keyed by its resource index, and later
 * writes a table of those offsets. RecordObject has to be called at the start of each object so
 * the stored position is where its header begins. WriteXrefTable comes last and returns the
 * position where the table starts.
 */
using System.IO;
using LanvoDex.Actions;

internal class XrefWriter : PdfContentWriter2
{
    internal PdfWriterOptions.WriteCallback cache;
    private IntKeyedSortedList offsets;

    public XrefWriter(Stream stream) : base(stream)
    {
        offsets = new IntKeyedSortedList();
        // Entry 0 is a placeholder, so Count includes it and the table loop starts at 1 to skip
        // it.
        offsets.Add(0, (object)0);
    }

    public int Count
    {
        get { return offsets.Count; }
    }

    public void RecordObject(NamedResource resource)
    {
        int key = 17;
        offsets.Add(resource.Index(), (object)(int)BaseStream.Position);
        int index = resource.Index();
        WriteRaw(index.ToString());
        WriteLine2(PdfNamedAction.b("", key));
    }

    public void WriteEnd()
    {
        int key = 5;
        WriteRaw(PdfNamedAction.b("", key));
    }

    public int WriteXrefTable()
    {
        int key = 9;
        int position = (int)BaseStream.Position;
        WriteLine2(PdfNamedAction.b("", key));
        WriteRaw(PdfNamedAction.b("", key));
        int count = offsets.Count;
        WriteLine2(count.ToString());
        WriteLine2(PdfNamedAction.b("", key));
        for (int i = 1; i < offsets.Count; i++)
        {
            WriteFormattedLine(PdfNamedAction.b("", key), offsets.GetValueAt(i));
        }
        return position;
    }
}
