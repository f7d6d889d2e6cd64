/*
 * Builds or parses a binary record made of a fixed header followed by a list of EscherClientData
 * entries, and also provides a single shared ordinal string comparer. The header holds a key, its
 * bitwise complement, nine 16-bit attribute words and a 16-bit flag word. Reading takes two calls
 * in order: the Stream constructor reads the header, then ReadEntries reads 1 entry if the flags
 * just read mark the record locked and 9 otherwise. Writing pairs Write with WriteEntries in the
 * same order.
 */
using System;
using System.Collections;
using System.IO;

internal class PropertyRecord2 : BinaryStreamHelper
{
    private const int NUM_BIT_ATTRIBUTES = 9;

    private const int DEFAULT_ATTRIBUTE_BITS = 0x0FFF;

    private const int FLAG_LOCKED = 0x1;

    private const int FLAG_ENCRYPTED = 0x10;

    private int style;

    private int styleComplement;

    private Int32[] attributeBits;

    private int flags;

    private EscherClientDataCollection fonts;

    private string _style_name;

    internal PropertyRecord2(int key)
        : this(key, true, false)
    {
    }

    internal PropertyRecord2(int key, bool encrypted, bool locked)
    {
        attributeBits = new Int32[NUM_BIT_ATTRIBUTES];
        fonts = new EscherClientDataCollection();

        style = key;
        // Example: key 5 gives a complement of -6; the Key setter later changes only the key, not
        // this value.
        this.styleComplement = ~key;

        int count;
        if (locked)
        {
            count = 1;
        }
        else
        {
            // A locked record fills only the first attribute word with 0x0FFF; the other eight
            // stay 0.
            count = NUM_BIT_ATTRIBUTES;
        }

        for (int i1 = 0; (i1 < count); i1++)
        {
            this.attributeBits[i1] = ((Int32)(DEFAULT_ATTRIBUTE_BITS));
        }

        if (locked)
        {
            flags |= FLAG_LOCKED;
        }

        if (encrypted)
        {
            flags |= FLAG_ENCRYPTED;
        }

        _style_name = "";
    }

    internal PropertyRecord2(Stream stream)
    {

        attributeBits = new Int32[NUM_BIT_ATTRIBUTES];

        fonts = new EscherClientDataCollection();

        // Only the header is read here; the entries still need ReadEntries on the same stream.
        this.ReadHeader(stream);
    }

    internal EscherClientDataCollection Entries
    {
        get
        {
            return fonts;
        }
    }

    internal string Label
    {
        get
        {
            return _style_name;
        }
        set
        {
            _style_name = value;
        }
    }

    internal bool IsValid
    {
        get
        {
            return ((flags & 0x2) != 0);
        }
    }

    internal bool IsLocked
    {
        get
        {
            return ((flags & FLAG_LOCKED) != 0);
        }
        set
        {
            // The mask clears bit 0 and keeps only bits 1 through 7, so the encrypted bit 0x10
            // survives but any bits above 0xFF do not.
            flags = (flags & 0xFE);
            this.flags = flags | (value ? 1 : 0);
        }
    }

    internal bool IsEncrypted
    {
        get
        {
            return ((flags & FLAG_ENCRYPTED) != 0);
        }
    }

    internal int Key
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    internal void ReadEntries(System.IO.Stream stream)
    {
        int count = IsLocked ? 1 : NUM_BIT_ATTRIBUTES;

        for (int i1 = 0; i1 < count; i1++)
        {
            fonts.Add(new EscherClientData(stream));
        }
    }

    internal void Write(System.IO.Stream stream)
    {
        if (fonts.Count == 1)
        {
            // A single entry sets the locked flag before the flags are written, so ReadEntries on
            // the written data reads exactly one entry.
            IsLocked = true;
        }

        BinaryStreamHelper.WriteInt32(stream, this.style);
        BinaryStreamHelper.WriteInt32(stream, this.styleComplement);

        // The header always takes 28 bytes: two 4-byte integers, nine 2-byte words and the 2-byte
        // flags.
        for (int i1 = 0; i1 < this.attributeBits.Length; i1++)
        {
            BinaryStreamHelper.WriteInt16(stream, (short)attributeBits[i1]);
        }

        BinaryStreamHelper.WriteUInt16(stream, (ushort)flags);
    }

    internal void WriteEntries(Stream stream)
    {
        foreach (object entry in fonts)
        {
            EscherClientData fnt = (EscherClientData)entry;
            fnt.Write(stream);
        }
    }

    internal void ReadHeader(Stream stream)
    {
        style = BinaryStreamHelper.ReadInt32(stream);
        styleComplement = BinaryStreamHelper.ReadInt32(stream);

        for (int i1 = 0; i1 < attributeBits.Length; i1++)
        {
            // Each value is sign-extended into its Int32 slot, and Write casts it back to short.
            attributeBits[i1] = BinaryStreamHelper.ReadInt16(stream);
        }

        flags = BinaryStreamHelper.ReadUInt16(stream);
    }
}
internal class OrdinalStringComparer : IComparer
{
    public static readonly IComparer Instance = new OrdinalStringComparer();

    private OrdinalStringComparer()
    {
    }

    public int Compare(Object x, Object y)
    {
        // An argument that is not a string throws InvalidCastException; strings are compared by
        // UTF-16 code unit, and null sorts before any string.
        return String.Compare((String)x, (String)y, StringComparison.Ordinal);
    }
}
