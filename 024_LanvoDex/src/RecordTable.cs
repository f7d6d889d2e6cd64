/*
 * Reads and writes a composite record whose stream must open with a fixed key. That key is
 * followed by a data header and up to six optional sub-records. Reading checks the key, loads
 * Data, then tries each optional part in a fixed order, creating it only when its own header
 * matches the stream. Writing emits a fresh Data header as a placeholder, then every non-null part
 * in that same order. It then seeks back to rewrite the header with the real length, so the target
 * stream must support seeking.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class RecordTable : RecordBase
{
    internal RecordSerializer Header
    {
        get { return header; }
        set { header = value; }
    }

    internal Container Name
    {
        get { return name; }
        set { name = value; }
    }

    internal PageInfo2 Table
    {
        get { return table; }
        set { table = value; }
    }

    internal EffectList Loca
    {
        get { return loca; }
        set { loca = value; }
    }

    internal Destination Head
    {
        get { return head; }
        set { head = value; }
    }

    internal ByteBuffer6 Data
    {
        get { return data; }
        set { data = value; }
    }

    internal ColorTable Extra
    {
        get { return extra; }
        set { extra = value; }
    }

    /// <summary>
    /// Returns a new key object on every call, so callers can change it without affecting later
    /// calls.
    /// </summary>
    public static KeyCollection2 CreateDefault()
    {
        KeyCollection2 key = new KeyCollection2();
        key.SetAltShort((short)15);
        key.SetShort(0);
        key.SetInt(61440);
        return key;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // Rejects the stream before anything is read into this object when its leading key differs
        // from the default.
        if (!KeyCollection2.MatchesStream(CreateDefault(), reader))
            throw new Exception(PdfNamedAction.GetString("26662238577846136374996466406750656958446851575052115103246842975371557802447278626347007844694842195117365643835313524951204929565540165038595435", 6));

        Data.ReadFrom(reader);

        // Each optional part is tried once, in this order, and stays null when its header does not
        // match.
        if (KeyCollection2.MatchesStream(PageInfo2.CreateHeader(), reader))
        {
            Table = new PageInfo2();
            Table.ReadFrom(reader);
        }

        if (KeyCollection2.MatchesStream(RecordSerializer.CreateHeader(), reader))
        {
            Header = new RecordSerializer();
            Header.ReadFrom(reader);
        }

        if (KeyCollection2.MatchesStream(EffectList.CreateHeader(), reader))
        {
            Loca = new EffectList();
            Loca.ReadFrom(reader);
        }

        if (KeyCollection2.MatchesStream(Destination.CreateHeader(), reader))
        {
            Head = new Destination();
            Head.ReadFrom(reader);
        }

        if (KeyCollection2.MatchesStream(Container.CreateSignature(), reader))
        {
            Name = new Container();
            Name.ReadFrom(reader);
        }

        if (KeyCollection2.MatchesStream(ColorTable.CreateHeader(), reader))
        {
            Extra = new ColorTable();
            Extra.ReadFrom(reader);
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        long start;
        long end;

        // Data is rebuilt from the default key on every write, so whatever ReadFields loaded into
        // it is not reused.
        Data = CreateDefault().BuildKey();
        start = writer.BaseStream.Position;
        Data.WriteTo(writer);

        if (Table != null)
            Table.WriteTo(writer);
        if (Header != null)
            Header.WriteTo(writer);
        if (Loca != null)
            Loca.WriteTo(writer);
        if (Head != null)
            Head.WriteTo(writer);
        if (Name != null)
            Name.WriteTo(writer);
        if (Extra != null)
            Extra.WriteTo(writer);

        // The length excludes the 8 bytes taken by the Data header itself, e.g. start 100 and end
        // 160 give 52.
        end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        Data.SetLength(end - start - 8L);
        Data.WriteTo(writer);
        // Restores the position to the end so later writes follow this record instead of
        // overwriting it.
        writer.BaseStream.Position = end;
    }

    public RecordTable()
    {
        // Data must exist before ReadFields, which calls Data.ReadFrom without creating it.
        data = new ByteBuffer6();
    }
}
