/*
 * Wrappers over raw records that pass owner, type, length and bytes to a base class and read
 * fields from the array ai() returns. NameRecord decodes a name and optional range bounds after
 * it, MulBlankRecord yields one six-byte BlankRecord per a() call by advancing qu, and
 * UnicodeTextRecord reads or overwrites fixed-size UTF-16 text placed after sizeof(spre) header
 * bytes.
 */
using System;
using System.Text;

#region BlankRecord

internal class BlankRecord : sprdr
{
    public BlankRecord(spraz owner, ushort recordType, ushort length, byte[] data) : base(owner, recordType, length, data)
    {
    }
}
#endregion
#region DataRecord

internal class DataRecord : sprg1
{
    public DataRecord(spraz owner, ushort recordType, ushort length, byte[] data) : base(owner, recordType, length, data)
    {
    }
}
#endregion
#region SimpleRecord

internal class SimpleRecord : sprg1
{
    public SimpleRecord(spraz owner, ushort recordType, ushort length, byte[] data) : base(owner, recordType, length, data)
    {
    }
}
#endregion
#region NameRecord

internal class NameRecord : sprg1
{
    // Methods
    public NameRecord(spraz owner, ushort recordType, ushort length, byte[] data) : base(owner, recordType, length, data)
    {
    }

    #region Properties

    // Properties
    public string Name
    {
        get
        {
            byte[] nameBytes = null;
            // Bit 0 of Options selects two bytes per character; with NameLength 5 that copies 10
            // bytes from offset 15, otherwise 5.
            if ((this.Options & 1) == 1)
            {
                nameBytes = new byte[this.NameLength * 2];
                Array.Copy(this.ai(), 15, nameBytes, 0, this.NameLength * 2);
                return Encoding.Unicode.GetString(nameBytes);
            }
            nameBytes = new byte[this.NameLength];
            Array.Copy(this.ai(), 15, nameBytes, 0, (int)this.NameLength);
            // ASCII decoding turns any byte above 0x7F into '?'.
            return Encoding.ASCII.GetString(nameBytes);
        }
    }

    public byte NameLength
    {
        get
        {
            return this.ai()[3];
        }
    }

    public int NameSize
    {
        get
        {
            return sprhx.a(false, this.ai(), 14, true, (int)this.NameLength);
        }
    }

    public byte Options
    {
        get
        {
            return this.ai()[14];
        }
    }

    public int FirstRow
    {
        get
        {
            // Each range property checks the byte at 14 + NameSize and returns -1 unless it is
            // ';', '[' or '{'; the four bounds then lie two bytes apart, at 0x11, 0x13, 0x15 and
            // 0x17 past NameSize.
            byte token = this.ai()[14 + this.NameSize];
            if (token == ';' || token == '[' || token == '{')
            {
                return sprhx.b(this.ai(), 0x11 + this.NameSize);
            }
            return -1;
        }
    }

    public int LastRow
    {
        get
        {
            byte token = this.ai()[14 + this.NameSize];
            if (token == ';' || token == '[' || token == '{')
            {
                return sprhx.b(this.ai(), 0x13 + this.NameSize);
            }
            return -1;
        }
    }

    public int FirstColumn
    {
        get
        {
            byte token = this.ai()[14 + this.NameSize];
            if (token == ';' || token == '[' || token == '{')
            {
                return sprhx.b(this.ai(), 0x15 + this.NameSize);
            }
            return -1;
        }
    }

    public int LastColumn
    {
        get
        {
            byte token = this.ai()[14 + this.NameSize];
            if (token == ';' || token == '[' || token == '{')
            {
                return sprhx.b(this.ai(), 0x17 + this.NameSize);
            }
            return -1;
        }
    }

    #endregion
}

#endregion
#region MulBlankRecord

internal class MulBlankRecord : sprgh
{
    // Methods
    public MulBlankRecord(spraz owner, ushort recordType, ushort length, byte[] data) : base(owner, recordType, length, data)
    {
    }

    #region Properties

    // Properties
    public override bool b
    {
        get
        {
            // With m() of 10, qu 0 gives 6 (false) and qu 3 gives 12 (true).
            return ((4 + ((this.qu + 1) * 2)) >= this.m());
        }
    }

    #endregion

    #region Methods

    // Methods
    public override sprdr a()
    {
        byte[] data;
        int key = 0x10;
        data = new byte[6];
        try
        {
            // Offset 0 is copied as is, offset 2 gets qu added, and the third field comes from
            // slot 4 + qu*2, so qu 1 reads offset 6.
            sprhx.a(data, 0, sprhx.b(this.ai(), 0));
            sprhx.a(data, 2, (ushort)(sprhx.b(this.ai(), 2) + this.qu));
            sprhx.a(data, 4, sprhx.b(this.ai(), 4 + (this.qu * 2)));
            // Incremented only after every read succeeds, so a failed call leaves qu on the same
            // slot.
            this.qu++;
            return new BlankRecord(this.am(), 0x201, (ushort)data.Length, data);
        }
        catch (Exception ex)
        {
            // The original exception is not attached as inner; only its message survives.
            throw new Exception(ex.Message + Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", key));
        }
    }

    #endregion
}

#endregion
#region UnicodeTextRecord

internal partial class UnicodeTextRecord : sprg1
{
    // Methods
    public UnicodeTextRecord(spraz owner, ushort recordType, ushort length, byte[] data) : base(owner, recordType, length, data)
    {
    }

    #region Properties

    public unsafe string Text
    {
        get
        {
            // this.b is the character count; zero or less returns empty text without reading the
            // buffer.
            int charCount = this.b;
            if (charCount <= 0)
            {
                return string.Empty;
            }
            byte[] textBytes = new byte[charCount * 2];
            Array.Copy(this.ai(), sizeof(spre), textBytes, 0, textBytes.Length);
            return Encoding.Unicode.GetString(textBytes);
        }
        set
        {
            int charCount = this.b;
            if (charCount <= 0)
            {
                return;
            }
            byte[] textBytes = Encoding.Unicode.GetBytes(value);
            // Exactly charCount*2 bytes are written so the record never changes size: longer text
            // is cut off, shorter text is zero-padded, e.g. charCount 4 with "ab" writes 4 text
            // bytes and 4 zeros.
            if (textBytes.Length >= (charCount * 2))
            {
                Array.Copy(textBytes, 0, this.ai(), sizeof(spre), charCount * 2);
                return;
            }
            byte[] padded = new byte[charCount * 2];
            Array.Copy(textBytes, padded, textBytes.Length);
            Array.Copy(padded, 0, this.ai(), sizeof(spre), padded.Length);
        }
    }

    #endregion
}

#endregion
