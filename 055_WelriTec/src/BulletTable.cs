/*
 * Keeps named entries, each at a text position, and a second list of level positions that entries
 * point to by index, plus the entry names in the order they arrive. The reading constructor loads
 * the names first, then the levels, then the entries; each entry takes the next name and tags its
 * level with it. WriteBulletData writes names, entries and levels as three blocks and records each
 * block's offset and length in the document context. AddEntry and AddLevel build the table in
 * code, and EmitRecords copies another table into this one with shifted positions.
 */
using WelriTec.Collections;
using System.Collections;
using System.Collections.Specialized;
using System.IO;

/// <summary>
/// Represents the table of named entries and their end positions.
/// </summary>
internal class BulletTable
{
    internal const string PictureBulletsName = "_PictureBullets";
    /// <summary>
    /// Entry names in arrival order; EntryReader pairs the k-th entry record with the k-th string
    /// here, so this order must match the entry records.
    /// </summary>
    private readonly StringCollection fib = new StringCollection();
    private readonly ObjectList names = new ObjectList(0);
    private readonly ObjectList positions = new ObjectList(0);
    /// <summary>
    /// Maps a name to the index returned when its entry was added; only AddEntry fills it, and
    /// AddLevel looks names up here.
    /// </summary>
    private readonly IDictionary reverse = sprồ.ᜀ();

    /// <summary>
    /// Creates an empty table.
    /// </summary>
    internal BulletTable()
    {
    }

    /// <summary>
    /// Reads the table from a document.
    /// </summary>
    /// <param name="dop">File information</param>
    /// <param name="stream">stream to read</param>
    internal BulletTable(DocumentContext2 dop, BinaryReader stream)
    {
        int keyIndex = 11;

        //read names
        StringCollectionWriter.ᜀ(stream, dop.ᝃ.ezp, fib);

        // Names are already in fib at this point, which EntryReader needs as each record arrives.
        stream.BaseStream.Seek(dop.ᝃ.ezr.gqv, SeekOrigin.Begin);
        // Levels are read before entries because EntryReader calls LevelAt(nIdl) for every entry.
        // LevelReader reads no bytes per record, matching the 0 passed here.
        BinaryIndexReader.ReadEntries(stream, dop.ᝃ.ezr.ᜁ, 0,
            new LevelReader(this), ColumnCollection.b("", keyIndex));

        stream.BaseStream.Seek(dop.ᝃ.ezq.gqv, SeekOrigin.Begin);
        // EntryReader reads an Int16 and a UInt16 per record, matching the 4 passed here.
        BinaryIndexReader.ReadEntries(stream, dop.ᝃ.ezq.ᜁ, 4,
            new EntryReader(this), ColumnCollection.b("", keyIndex));

        names.ᜄ(int.MaxValue);
        positions.ᜄ(int.MaxValue);

        FixLevelPositions(dop);
    }

    /// <summary>
    /// For every entry whose position passes range.ᜀ while its level's position does not,
    /// positions.ᜀ is given that level index and range.ᜃ() minus one; for example, if range.ᜃ()
    /// returns 500, the value passed is 499.
    /// </summary>
    private void FixLevelPositions(DocumentContext2 dop)
    {
        PositionRange range = new PositionRange(0, dop.ᜯ);
        for (int i = 0; i < names.ᜆ(); i++)
        {
            if (!range.ᜀ(EntryPosition(i)))
                continue;

            // The entry's level index, either read as nIdl or set by AddLevel.
            int level = EntryAt(i).ᜀ();
            if (range.ᜀ(LevelPosition(level)))
                continue;

            positions.ᜀ(level, range.ᜃ() - 1);
        }
    }

    /// <summary>
    /// Writes the table into a file
    /// </summary>
    /// <param name="dop">File information</param>
    /// <param name="writer">writer to write</param>
    internal void WriteBulletData(DocumentContext2 dop, BinaryWriter writer, int paraOffset)
    {
        // Each block's stream offset goes in gqv and its byte length in ᜁ. The reader seeks to
        // these offsets, so the write order of the blocks need not match the read order.
        dop.ᝃ.ezp.gqv = (int)writer.BaseStream.Position;
        dop.ᝃ.ezp.ᜁ = StringCollectionWriter.ᜀ(writer, fib);

        dop.ᝃ.ezq.gqv = (int)writer.BaseStream.Position;
        // paraOffset becomes the closing position written after each position list.
        dop.ᝃ.ezq.ᜁ = WriteEntries(writer, paraOffset);

        dop.ᝃ.ezr.gqv = (int)writer.BaseStream.Position;
        dop.ᝃ.ezr.ᜁ = WriteLevels(writer, paraOffset);
    }

    internal void EmitRecords(BulletTable bookmarks, int offset)
    {
        // Entries are copied before levels because AddLevel drops any level whose name has no
        // entry yet.
        for (int i = 0; i < bookmarks.names.ᜆ(); ++i)
        {
            int iPos = bookmarks.EntryPosition(i);
            NamedEntry data = bookmarks.EntryAt(i);
            AddEntry(offset + iPos, data.ᜁ(), data.ᜂ());
        }

        for (int i = 0; i < bookmarks.positions.ᜆ(); ++i)
        {
            int iIndex = bookmarks.LevelPosition(i);
            LevelEntry data = bookmarks.LevelAt(i);
            AddLevel(offset + iIndex, data.ᜀ());
        }
    }

    private int EntryPosition(int index)
    {
        return names.ᜇ(index);
    }

    private int LevelPosition(int index)
    {
        return positions.ᜇ(index);
    }

    private NamedEntry EntryAt(int index)
    {
        return (NamedEntry)names.ᜊ(index);
    }

    private LevelEntry LevelAt(int index)
    {
        return (LevelEntry)positions.ᜊ(index);
    }

    /// <summary>
    /// Appends an entry
    /// </summary>
    /// <param name="iPos">Text position</param>
    /// <param name="sName">Name of the entry</param>
    /// <param name="iIndex">Handle of the entry</param>
    internal void AddEntry(int iPos, string sName, int iIndex)
    {
        fib.Add(sName);

        // The level index starts at -1 and the handle is narrowed to ushort; AddLevel later
        // replaces the -1.
        int index = names.ᜀ(iPos,
            new NamedEntry(sName, -1, (ushort)iIndex));
        reverse.Add(sName, index);
    }

    /// <summary>
    /// Appends the end of an entry
    /// </summary>
    /// <param name="iPos">End position</param>
    /// <param name="sName">Name of the entry</param>
    internal void AddLevel(int iPos, string sName)
    {
        // A name with no entry leaves the table unchanged.
        int iBookStart = FindEntry(sName);
        if (iBookStart < 0)
            return;

        int position = positions.ᜀ(iPos, new LevelEntry(sName));

        // Links the entry to the new level by storing the level's index in it.
        EntryAt(iBookStart).ᜀ(position);
    }

    internal int EntryCount
    {
        get { return names.ᜆ(); }
    }

    /// <summary>
    /// When the table is empty this writes nothing and returns 0. Otherwise it writes n positions,
    /// then the end position, then a short level index and a ushort handle per entry; for example,
    /// 2 entries take 3*4 + 2*4 = 20 bytes.
    /// </summary>
    private int WriteEntries(BinaryWriter writer, int endPosition)
    {
        if (names.ᜆ() == 0)
            return 0;

        long position = writer.BaseStream.Position;
        for (int i = 0; i < names.ᜆ(); i++)
            writer.Write(EntryPosition(i));

        writer.Write(endPosition);

        for (int i = 0; i < names.ᜆ(); i++)
        {
            NamedEntry entry = EntryAt(i);
            writer.Write((short)entry.ᜀ());
            writer.Write((ushort)entry.ᜂ());
        }

        return (int)(writer.BaseStream.Position - position);
    }

    /// <summary>
    /// Uses the same position-list layout with no per-level data; for example, 2 levels take 3*4 =
    /// 12 bytes.
    /// </summary>
    private int WriteLevels(BinaryWriter writer, int endPosition)
    {
        if (positions.ᜆ() == 0)
            return 0;

        long position = writer.BaseStream.Position;
        for (int i = 0; i < positions.ᜆ(); i++)
            writer.Write(LevelPosition(i));

        writer.Write(endPosition);
        return (int)(writer.BaseStream.Position - position);
    }

    private int FindEntry(string name)
    {
        object obj = reverse[name];
        if (obj != null)
            return (int)obj;
        return -1;
    }

    internal ObjectList Entries
    {
        get { return names; }
    }

    internal ObjectList Levels
    {
        get { return positions; }
    }

    private class LevelReader : IRecordReader
    {
        private readonly BulletTable table;

        public LevelReader(BulletTable owner)
        {
            table = owner;
        }

        void IRecordReader.Read(BinaryReader reader, int position, int index)
        {
            // Level names are filled in later by EntryReader.
            table.positions.ᜀ(position, new LevelEntry());
        }
    }

    private class EntryReader : IRecordReader
    {
        private readonly BulletTable table;

        public EntryReader(BulletTable owner)
        {
            table = owner;
        }

        void IRecordReader.Read(BinaryReader reader, int position, int index)
        {
            // The count of entries read so far selects the name, so the k-th record gets the k-th
            // string from fib.
            string text = table.fib[table.names.ᜆ()];

            short nIdl = reader.ReadInt16();
            ushort nHandle = reader.ReadUInt16();

            NamedEntry item = new NamedEntry(text, nIdl, nHandle);
            table.names.ᜀ(position, item);

            // Tags the level this entry points to with the entry's name; that level must already
            // be loaded.
            table.LevelAt(nIdl).ᜀ(text);
        }
    }
}
