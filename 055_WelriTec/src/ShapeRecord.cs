/*
 * Holds a block of UInt16 values that Parse reads and ToByteData writes in the same order: six
 * scalar fields, a three-element array and a trailing marker, 20 bytes in all. Bit 0 of the flags
 * is exposed as IsVisible. The constructor sets the flags to 1 and spacing to 4, and allocates the
 * three-element array that both methods index directly.
 */
using System;
using System.Runtime.InteropServices;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records.Structures;

/// <summary>
/// Represents a shape record.
/// </summary>
[StructLayoutAttribute(LayoutKind.Sequential)]
[CLSCompliantAttribute(false)]
internal class ShapeRecord : DataStructure
{
    #region Fields
    UInt16 _Type;
    UInt16 _Count;
    UInt16 _Flags;
    UInt16 _Width;
    UInt16 _Height;
    UInt16 _Spacing;
    UInt16[] _Values;
    UInt16 _Marker;
    #endregion

    #region Properties
    internal UInt16 Type
    {
        get { return _Type; }
        set { _Type = value; }
    }

    internal UInt16 Count
    {
        get { return _Count; }
        set { _Count = value; }
    }

    /// <summary>
    /// Maps IsVisible to bit 0 of _Flags through BitHelper, casting between UInt16 and int on each
    /// access.
    /// </summary>
    internal bool IsVisible
    {
        get { return BitHelper.GetBit((int)_Flags, 0); }
        set { _Flags = (UInt16)BitHelper.SetBit((int)_Flags, 0, value); }
    }

    internal UInt16 Width
    {
        get { return _Width; }
        set { _Width = value; }
    }

    internal UInt16 Height
    {
        get { return _Height; }
        set { _Height = value; }
    }

    internal UInt16 Spacing
    {
        get { return _Spacing; }
        set { _Spacing = value; }
    }

    /// <summary>
    /// The setter rejects null or any length other than 3, because Parse and ToByteData index
    /// exactly three elements.
    /// </summary>
    internal UInt16[] Values
    {
        get { return _Values; }
        set
        {
            if (value == null || value.Length != 3)
            {
                throw new ArgumentException(BookmarkCollection.b("", 4));
            }
            _Values = value;
        }
    }

    internal UInt16 Marker
    {
        get { return _Marker; }
        set { _Marker = value; }
    }

    /// <summary>
    /// Six fields, three array values and the marker take two bytes each, 20 bytes in total.
    /// </summary>
    internal override int StructureSize
    {
        get { return 20; }
    }
    #endregion

    public ShapeRecord()
    {
        _Flags = 1;
        _Spacing = 4;
        _Values = new UInt16[3];
    }

    #region Methods
    /// <summary>
    /// Parse specified data into field values.
    /// </summary>
    /// <param name="data">Data values.</param>
    /// <param name="offset">The nearest byte position.</param>
    internal override void Parse(byte[] data, int offset)
    {
        _Type = DataStructure.ReadUInt16(data, ref offset);
        _Count = DataStructure.ReadUInt16(data, ref offset);
        _Flags = DataStructure.ReadUInt16(data, ref offset);
        _Width = DataStructure.ReadUInt16(data, ref offset);
        _Height = DataStructure.ReadUInt16(data, ref offset);
        _Spacing = DataStructure.ReadUInt16(data, ref offset);

        // Parse fills the existing array, so the three-element array from the constructor or the
        // Values setter must already be in place.
        for (int i = 0; i < 3; i++)
        {
            _Values[i] = DataStructure.ReadUInt16(data, ref offset);
        }

        // The marker is optional. It is read only when at least two bytes remain after the first
        // 18; otherwise it is reset to 0. Example: an 18-byte buffer parsed at offset 0 leaves the
        // marker at 0.
        _Marker = 0;
        if (data.Length - offset >= 2)
        {
            _Marker = DataStructure.ReadUInt16(data, ref offset);
        }
    }

    /// <summary>
    /// Returns data from this structure. 
    /// </summary>
    /// <param name="data">An array of bytes to write values.</param>
    /// <param name="offset">The nearest byte position.</param>
    /// <returns>The size of the structure.</returns>
    internal override int ToByteData(byte[] data, int offset)
    {
        DataStructure.WriteUInt16(data, ref offset, _Type);
        DataStructure.WriteUInt16(data, ref offset, _Count);
        DataStructure.WriteUInt16(data, ref offset, _Flags);
        DataStructure.WriteUInt16(data, ref offset, _Width);
        DataStructure.WriteUInt16(data, ref offset, _Height);
        DataStructure.WriteUInt16(data, ref offset, _Spacing);

        for (int i = 0; i < 3; i++)
        {
            DataStructure.WriteUInt16(data, ref offset, _Values[i]);
        }

        // The marker is always written, so output is 20 bytes even when the input had 18. The
        // method returns that fixed size, not the end offset.
        DataStructure.WriteUInt16(data, ref offset, _Marker);
        return 20;
    }
    #endregion
}
