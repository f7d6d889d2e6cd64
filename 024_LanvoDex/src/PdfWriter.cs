using System.IO;

/// <summary>
/// Writes the cross reference data of a pdf document.
/// </summary>
internal class PdfWriter : StreamBase
{
    internal ObjectStore.OffsetEntry Offsets;
    private ObjectIndex entries;

    /// <summary>
    /// Initialize an instance
    /// </summary>
    public PdfWriter(Stream stream)
        : base(stream)
    {
        entries = new ObjectIndex();
        entries.Add(0, 0);
    }

    /// <summary>
    /// The number of recorded object positions
    /// </summary>
    public int ObjectCount
    {
        get
        {
            return this.entries.Count;
        }
    }

    /// <summary>
    /// Record the position of the referenced object and write its number
    /// </summary>
    /// <param name="reference"></param>
    public void WriteReference(ObjectReference reference)
    {
        int newNumber = reference.ObjNum;
        string from = LanvoDex.Actions.PdfNamedAction.b("", 14);

        entries.Add(newNumber, (int)GetStream().Position);
        this.AppendLineAndNewLine(newNumber.ToString());
        WriteLine(from);
    }
    /// <summary>
    /// Append cross ref table string
    /// </summary>
    public void WriteXrefStart()
    {
        string from = LanvoDex.Actions.PdfNamedAction.b("", 12);

        this.AppendLineAndNewLine(from);
    }
    /// <summary>
    /// Write the cross ref table and return its start position
    /// </summary>
    /// <returns></returns>
    public int WriteXrefTable()
    {
        int position;
        int obj;

        position = (int)GetStream().Position;
        WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 9));
        this.AppendLineAndNewLine(LanvoDex.Actions.PdfNamedAction.b("", 9));
        obj = entries.Count;
        WriteLine(obj.ToString());
        WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 9));

        for (int i = 1; i < entries.Count; i++)
        {
            Append(LanvoDex.Actions.PdfNamedAction.b("", 9), entries.GetEntry(i));
        }

        return position;
    }
}
