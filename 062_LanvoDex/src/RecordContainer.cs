/*
 * Reads and writes a header followed by a counted list of sprᾪ entries. Deserialize requires the
 * stream to match the CreateTerminator pattern, then reads as many entries as SizeInfo.Level()
 * reports. Serialize rebuilds the header from the entry count and writes it, then writes the
 * entries. It then seeks back to rewrite the header with the byte length it measured.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordContainer
{
    public RecordHeader SizeInfo
    {
        get { return sizeInfo; }
        set { sizeInfo = value; }
    }

    public ArrayList Entries
    {
        get { return entries; }
    }

    public static MatchCriteria CreateTerminator()
    {
        MatchCriteria result = new MatchCriteria();
        result.SetShortFlag(15);
        result.SetIntId(61445);
        return result;
    }

    public void Deserialize(BinaryReader reader)
    {
        // Each call builds a fresh criteria object, so the pattern cannot be altered between
        // reads.
        if (!MatchCriteria.Matches(CreateTerminator(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        }

        SizeInfo.ReadFrom(reader);

        for (int i = 0; i < SizeInfo.Level(); i++)
        {
            sprᾪ entry = new sprᾪ();
            entry.ᜉ(reader);
            Entries.Add(entry);
        }
    }

    public void Serialize(BinaryWriter writer)
    {
        this.SizeInfo = CreateTerminator().BuildEntry();
        this.SizeInfo.Level((short)this.Entries.Count);

        // The header's start is remembered so it can be rewritten once the total length is known;
        // the stream must therefore support seeking.
        long num = writer.BaseStream.Position;
        this.SizeInfo.WriteTo(writer);

        foreach (object item in this.Entries)
        {
            sprᾪ entry = (sprᾪ)item;
            entry.ᜉ(writer);
        }

        long position = writer.BaseStream.Position;
        writer.BaseStream.Position = num;
        // Subtracting 8 leaves only the bytes after the header. For example, a header at position
        // 100 and an end at 150 store 42.
        this.SizeInfo.Offset(position - num - 8);
        this.SizeInfo.WriteTo(writer);
        writer.BaseStream.Position = position;
    }

    private RecordHeader sizeInfo = new RecordHeader();

    private ArrayList entries = new ArrayList();

    public RecordContainer()
    {
    }
}
