/// <summary>
/// Holds a header and a list of sprᷱ entries, filled from a BinaryReader and emitted to a
/// BinaryWriter. Read checks the stream against a fresh Create block, throws on mismatch, then
/// builds as many entries as the header's Kind reports. Write sets Kind to the entry count, writes
/// header and entries, then seeks back to rewrite the header with the measured size.
/// </summary>
internal class RecordSet
{
    [System.Runtime.CompilerServices.SpecialName]
    public RecordHeader2 Header()
    {
        return this.header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Header(RecordHeader2 A_0)
    {
        this.header = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Records()
    {
        return this.records;
    }

    public static ByteBlock2 Create()
    {
        ByteBlock2 t = new ByteBlock2();
        t.ᜃ(15);
        t.ᜁ(61445);
        return t;
    }

    public void Read(System.IO.BinaryReader A_0)
    {
        if (!ByteBlock2.ᜀ(RecordSet.Create(), A_0))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("38@_nwyQ\x007fcsxjocs\x007fzsmpz{n[`j}11411 @KXY^mlRhykbT]`d\a`mge", 11));
        }

        this.Header().ᜉ(A_0);
        // The loop count comes from the header's Kind, so a zero Kind adds no entries.
        for (int i = 0; i < this.Header().Kind(); i++)
        {
            sprᷱ record = new sprᷱ();
            record.ᜉ(A_0);
            this.Records().Add(record);
        }
    }

    public void Write(System.IO.BinaryWriter A_0)
    {
        // Any previous header state is replaced here.
        this.Header(RecordSet.Create().ᜁ());
        this.Header().Kind((short)this.Records().Count);
        long start = A_0.BaseStream.Position;
        this.Header().ᜉ(A_0);

        foreach (sprᷱ record in this.Records())
        {
            record.ᜉ(A_0);
        }

        long end = A_0.BaseStream.Position;
        A_0.BaseStream.Position = start;
        // The size covers everything written after the first 8 bytes; a span of 108 bytes stores
        // 100.
        this.Header().Size(end - start - 8L);
        this.Header().ᜉ(A_0);
        // The position returns to the end so that later writes follow this set.
        A_0.BaseStream.Position = end;
    }

    private RecordHeader2 header = new RecordHeader2();

    private System.Collections.ArrayList records = new System.Collections.ArrayList();
}
