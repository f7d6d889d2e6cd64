/// <summary>
/// Root of the Type 1 parse tree: it has no parent and no markers. Its two children report back
/// through Dispatch, where each FontObjectWriter result is appended to ObjectList and EexecReader
/// output replaces StreamData. Reset7 must run before parsing, because it creates the list Dispatch
/// appends to and clears StreamData. ParseContents searches for a match from offset 0 and, if one
/// is found, reads from that position. ReadBytes always succeeds with empty data and does not move
/// the position. ReadSegment returns an empty segment only when start is the last index of Data;
/// otherwise it returns null and sets end to -1.
/// </summary>
internal class Type1Parser : SourcedNode, IByteWriter
{
    private byte[] streamData;

    private Type1ObjectList objectList;

    public Type1Parser(FontContext context)
        : base(context, null)
    {
        SetChildren(new PatternNode[]
        {
            new FontObjectWriter(context, this, true, true),
            new EexecReader(context, this)
        });
        StartMarkers = new byte[0][];
        EndMarkers = new byte[0][];
    }

    public byte[] StreamData()
    {
        return streamData;
    }

    public void StreamData(byte[] value)
    {
        streamData = value;
    }

    public Type1ObjectList ObjectList()
    {
        return objectList;
    }

    public void ObjectList(Type1ObjectList value)
    {
        objectList = value;
    }

    public void ParseContents()
    {
        byte[] data;
        int position;
        if (FindMatch(0, out data, out position))
        {
            int next;
            base.ReadFrom(position, out next);
        }
    }

    protected override bool ReadBytes(int start, out byte[] data, out int end)
    {
        end = start;
        data = new byte[0];
        return true;
    }

    protected override byte[] ReadSegment(int start, out int end)
    {
        end = -1;
        if (start == Data.Length - 1)
        {
            end = start;
            return new byte[0];
        }

        return null;
    }

    public override void Reset7()
    {
        ObjectList(new Type1ObjectList());
        StreamData(null);
        base.Reset();
    }

    protected override void Advance(int position)
    {
        base.AdvancePosition(position);
    }

    public override void Dispatch(object sender)
    {
        var writer = sender as FontObjectWriter;
        if (writer != null)
        {
            ObjectList().Add(writer.Writer());
        }

        var reader = sender as EexecReader;
        if (reader != null)
        {
            StreamData(reader.GetOutput());
        }

        base.Dispatch(sender);
    }
}
