/// <summary>
/// Collects what two child parsers produce while scanning a byte stream: the constructor registers
/// an ObjectParser2 and an ArrayObjectHandler with this object as their visitor and leaves the
/// suffix and prefix tables empty. VisitObject appends each ObjectParser2 output to ParsedObjects
/// and stores an ArrayObjectHandler's aanu as Payload, then passes the object to the base. The
/// parameterless reset must run before any visit, because it creates the ParsedObjectList that
/// VisitObject appends to and clears Payload. TryReadBlock always succeeds with an empty block,
/// while ReadTrailingBlock succeeds only at the last index of data.
/// </summary>
internal class StreamObjectHandler : ContainerBase, IObjectVisitor
{
    private byte[] uel;
    private ParsedObjectList uem;

    public StreamObjectHandler(DocumentContext A_0) : base(A_0, null)
    {
        SetChildren(new ContainerBase[]
        {
            new ObjectParser2(A_0, this, true, true),
            new ArrayObjectHandler(A_0, this),
        });
        suffixes = new byte[0][];
        prefixes = new byte[0][];
    }

    public byte[] Payload
    {
        get
        { return uel; }
        set
        { uel = value; }
    }

    public ParsedObjectList ParsedObjects
    {
        get
        { return uem; }
        set
        { uem = value; }
    }

    public void ProcessObjects()
    {
      int length;
      byte[] block;
      if (TryMatchSuffix(0, out block, out length))
      {
        int result;
        base.__n0e17daca5f3e175f448bacac(length, out result);
      }
    }

    protected override bool TryReadBlock(int A_0, out byte[] A_1, out int A_2)
    {
        A_2 = A_0;
        A_1 = new byte[0];
        return true;
    }

    protected override byte[] ReadTrailingBlock(int A_0, out int A_1)
    {
        A_1 = -1;
        if (A_0 == data.Length - 1)
        {
            A_1 = A_0;
            return new byte[0];
        }
        return null;
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        ParsedObjects = new ParsedObjectList();
        Payload = null;
        base.ResetState();
    }

    protected override void SkipBytes(int A_0)
    {
        base.AdvanceCursor(A_0);
    }

    public override void VisitObject(object A_0)
    {
        ObjectParser2 parser;
        ArrayObjectHandler arrayHandler;
        if ((parser = A_0 as ObjectParser2) != null)
        {
            ParsedObjects.AppendObject(parser.Output);
        }
        if ((arrayHandler = A_0 as ArrayObjectHandler) != null)
        {
        	Payload = arrayHandler.aanu;
        }
        base.__n5feceb66ffc86f38d952786c(A_0);
    }
}
