/*
 * Keeps a fixed record made of a first code, its bitwise complement, nine 16-bit codes and a
 * 16-bit flags word, plus a separate list of ListLevel2 entries. Save and Load handle only the
 * fixed record, and ReadEntries and WriteEntries handle only the entries. A reader must call Load
 * before ReadEntries, because the loaded flags decide how many entries are read. The label lives
 * only in memory and is not part of either layout.
 */
using System.IO;

internal partial class LzwCompressor : BinaryHelper
{
    /// <summary>
    /// Sets the size of the codes array. Save and Load always handle all nine slots, even in
    /// single-entry mode.
    /// </summary>
    private const int MaxCodeCount = 9;
    private const int DefaultCode = 4095;
    private const int FlagOne = 0x1;
    private const int FlagSixteen = 0x10;
    private int firstCode;
    private int inverseCode;
    private int[] codes;
    private int flags;
    private SavedLevelList entries;
    private string label;

    internal LzwCompressor(int id)
      : this(id, true, false)
    {
    }

    internal LzwCompressor(int id, bool flagSixteen, bool singleEntry)
    {
        codes = new int[MaxCodeCount];

        entries = new SavedLevelList();

        firstCode = id;
        // The complement of id is stored next to it; for example, id 5 gives -6.
        inverseCode = ~id;

        // In single-entry mode only slot 0 gets 4095, and the other eight slots stay 0 but are
        // still written.
        int count = singleEntry ? 1 : MaxCodeCount;
        for (int i = 0; i < count; i++)
            codes[i] = DefaultCode;

        if (singleEntry)
        {
            flags |= FlagOne;
        }

        if (flagSixteen)
        {
            flags |= FlagSixteen;
        }

        label = "";
    }

    internal LzwCompressor(Stream s)
    {
        codes = new int[MaxCodeCount];
        entries = new SavedLevelList();
        Load(s);
    }

    internal SavedLevelList Entries
    {
        get
        {
            return entries;
        }
    }

    internal string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    internal bool HasFlagTwo
    {
        get
        {
            // Bit 1 has no constant or setter here, so it is set only by a flags word read in
            // Load.
            return (flags & 0x2) != 0;
        }
    }

    internal bool HasFlagOne
    {
        get
        {
            return (flags & FlagOne) != 0;
        }
        set
        {
            flags &= 254;
            flags = flags | (value ? FlagOne : 0);
        }
    }

    internal bool HasFlagSixteen
    {
        get
        {
            return (flags & FlagSixteen) != 0;
        }
    }

    internal int FirstCode
    {
        get
        {
            return firstCode;
        }
        set
        {
            firstCode = value;
        }
    }

    internal void ReadEntries(Stream stream)
    {
        // Reads one entry when bit 0 of flags is set and nine otherwise.
        int count = HasFlagOne ? 1 : MaxCodeCount;
        for (int i = 0; i < count; i++)
        {
            entries.Add(new ListLevel2(stream));
        }
    }

    internal void Save(Stream stream)
    {
        // A single entry turns bit 0 on before the flags are written, so ReadEntries on the saved
        // data reads exactly one entry. With any other count the flag is left as it is.
        if (entries.Count == 1)
        {
            HasFlagOne = true;
        }

        BinaryHelper.dvx(stream, firstCode);
        BinaryHelper.dvx(stream, inverseCode);
        for (int i = 0; i < codes.Length; i++)
        {
            // Each code is cut to 16 bits here; Load reads the codes back through dwa.
            BinaryHelper.dvw(stream, (short)codes[i]);
        }
        BinaryHelper.dvw(stream, (short)flags);
    }

    internal void Load(Stream stream)
    {
        firstCode = BinaryHelper.dvx(stream);
        inverseCode = BinaryHelper.dvx(stream);
        for (int i = 0; i < codes.Length; i++)
        {
            codes[i] = BinaryHelper.dwa(stream);
        }
        flags = BinaryHelper.dvy(stream);
    }

    internal void WriteEntries(Stream stream)
    {
        foreach (object entry in entries)
        {
            ListLevel2 currentProperty = (ListLevel2)entry;
            currentProperty.WriteToStream(stream);
        }
    }
}
