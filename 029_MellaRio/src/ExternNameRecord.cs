/*
 * Reads and writes an external name record whose data is a flags word, a reserved word and a sheet
 * index, each two bytes, then a name, then trailing bytes whose length depends on the BuiltIn and
 * OleLink flags. All flag getters and setters work on the one flags field, with setters going
 * through SetFlag. ParseData fills every field from drx. WriteData uses WriteExternalData when
 * neither BuiltIn nor OleLink is set, and otherwise writes the layout itself. Both writers switch
 * AutoGrowData on while writing and restore the earlier value afterwards.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents external name record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExternName)]
internal partial class ExternNameRecord : BiffRecordBase3
{
    #region Fields
    private OptionFlags flags;
    private ushort reserved;
    private ushort sheetIndex;
    private string name;
    private ushort dataSize;
    private byte[] extraData;
    #endregion

    #region Constructors
    /// <summary>
    /// The name starts empty so that GetName returns a string before ParseData or SetName has run.
    /// </summary>
    public ExternNameRecord()
    {
        name = string.Empty;
    }

    public ExternNameRecord(int iReserve)
        : base(iReserve)
    {
        name = string.Empty;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets option flags.
    /// </summary>
    public ushort GetOptionFlags()
    {
        return (ushort)flags;
    }

    /// <summary>
    /// Sets option flags.
    /// </summary>
    public void SetOptionFlags(ushort value)
    {
        flags = (OptionFlags)value;
    }

    public ushort GetReservedWord()
    {
        return reserved;
    }

    public ushort GetSheetIndex()
    {
        return sheetIndex;
    }

    public byte[] GetExtraData()
    {
        return extraData;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    /// <summary>
    /// Returns 0 because the record has no fixed-length layout; the name and trailing data vary in
    /// size.
    /// </summary>
    public override int GetFixedSize()
    {
        return 0;
    }

    public ushort GetDataSize()
    {
        return dataSize;
    }

    public void SetDataSize(ushort value)
    {
        dataSize = value;
    }

    public override bool IsUserDefined()
    {
        // True for any flag combination except none and BuiltIn alone, so BuiltIn together with
        // Ole counts as user defined.
        return flags != 0 && flags != OptionFlags.BuiltIn;
    }

    public bool IsBuiltIn()
    {
        return (flags & OptionFlags.BuiltIn) != 0;
    }

    public void SetBuiltIn(bool value)
    {
        SetFlag(OptionFlags.BuiltIn, value);
    }

    public bool IsAdviseRequested()
    {
        return (flags & OptionFlags.WantAdvise) != 0;
    }

    public void SetAdviseRequested(bool value)
    {
        SetFlag(OptionFlags.WantAdvise, value);
    }

    public bool IsPictureRequested()
    {
        return (flags & OptionFlags.WantPicture) != 0;
    }

    public void SetPictureRequested(bool value)
    {
        SetFlag(OptionFlags.WantPicture, value);
    }

    public bool IsOle()
    {
        return (flags & OptionFlags.Ole) != 0;
    }

    public void SetOle(bool value)
    {
        SetFlag(OptionFlags.Ole, value);
    }

    public bool IsOleLink()
    {
        return (flags & OptionFlags.OleLink) != 0;
    }

    public void SetOleLink(bool value)
    {
        SetFlag(OptionFlags.OleLink, value);
    }

    private void SetFlag(OptionFlags flag, bool value)
    {
        // Setting ORs the bit in and clearing ANDs with its complement, so other bits are kept
        // either way.
        if (value)
        {
            flags |= flag;
            return;
        }
        flags &= ~flag;
    }

    #endregion

    #region IBiffStorage

    public override void ParseData()
    {
        int index = 0;
        flags = (OptionFlags)__n6b51d431df5d7f141cbececc(index);
        index += 2;
        reserved = __n6b51d431df5d7f141cbececc(index);
        index += 2;
        sheetIndex = __n6b51d431df5d7f141cbececc(index);
        index += 2;
        int nameLength;
        name = this.__n5feceb66ffc86f38d952786c(index, out nameLength);
        // The index moves past the name by the length reported from the read plus two more bytes.
        index += nameLength + 2;
        if (IsBuiltIn())
        {
            // Only BuiltIn records store an explicit size word before the trailing data.
            dataSize = __n6b51d431df5d7f141cbececc(index);
            index += 2;
        }
        else if (!IsOleLink())
        {
            // Without BuiltIn or OleLink, everything left in the record is trailing data. With
            // OleLink alone, dataSize keeps the value it already had.
            dataSize = (ushort)(m_iLength - index);
        }
        // Bounds the copy by both the record length and the buffer size. For example, m_iLength
        // 20, drx.Length 30 and index 12 give 8, so a dataSize of 10 is cut to 8; an index past
        // the end gives 0 and an empty array.
        int available = Math.Min(m_iLength, drx.Length) - index;
        if (available < 0)
        {
            available = 0;
        }
        if (dataSize > available)
        {
            dataSize = (ushort)available;
        }
        extraData = new byte[dataSize];
        Buffer.BlockCopy(drx, index, extraData, 0, dataSize);
    }

    public override void WriteData(ExcelVersion version)
    {
        if (!IsOleLink() && !IsBuiltIn())
        {
            WriteExternalData();
            return;
        }

        if (flags != 0)
        {
            if (flags != OptionFlags.BuiltIn)
            {
                return;
            }
            if (dataSize != 0)
            {
                return;
            }
        }

        // The earlier AutoGrowData value is kept here and restored once all the fields have been
        // written.
        bool old = AutoGrowData;
        AutoGrowData = true;
        this.__n5feceb66ffc86f38d952786c(0, (ushort)flags);
        this.__n5feceb66ffc86f38d952786c(2, reserved);
        this.__n5feceb66ffc86f38d952786c(4, sheetIndex);
        m_iLength = 6;
        this.__n5feceb66ffc86f38d952786c(ref m_iLength, name);

        if (flags == 0 || flags == OptionFlags.BuiltIn)
        {
            // A size word is written ahead of the trailing bytes, matching what ParseData reads
            // for BuiltIn records.
            this.__n5feceb66ffc86f38d952786c(m_iLength, dataSize);
            m_iLength += 2;
            if (dataSize > 0)
            {
                this.__n5feceb66ffc86f38d952786c(m_iLength, extraData, 0, dataSize);
                m_iLength += dataSize;
            }
        }
        AutoGrowData = old;
    }

    private void WriteExternalData()
    {
        bool old = AutoGrowData;
        AutoGrowData = true;
        m_iLength = 0;
        this.__n5feceb66ffc86f38d952786c(m_iLength, (ushort)flags);
        m_iLength += 2;
        // The reserved word and sheet index are written back with the values read in ParseData.
        this.__n5feceb66ffc86f38d952786c(m_iLength, reserved);
        this.__n5feceb66ffc86f38d952786c(m_iLength + 2, sheetIndex);
        m_iLength += 4;
        // The name writer's return value is added to m_iLength, so m_iLength ends just past the
        // name.
        m_iLength += this.__n5feceb66ffc86f38d952786c(m_iLength, name);

        // A null or empty extraData array leaves the record ending right after the name.
        if (extraData != null)
        {
            if (extraData.Length > 0)
            {
                __n6b86b273ff34fce19d6b804e(m_iLength, extraData);
                m_iLength += extraData.Length;
            }
        }
        AutoGrowData = old;
    }
    #endregion
}
