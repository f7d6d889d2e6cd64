using System;
using System.Runtime.InteropServices;
using WelriTec.Core.Biff_Records.Structures;

/// <summary>
/// Represents a bounds record.
/// </summary>
[StructLayoutAttribute(LayoutKind.Explicit)]
[CLSCompliantAttribute(false)]
internal class BoundsRecord : DataStructure
{
    #region Fields
    [FieldOffset(0)]
    Int16 _Left;
    [FieldOffset(2)]
    UInt32 _Flags;
    [FieldOffset(6)]
    Int16 _Right;
    [FieldOffset(8)]
    Int32 _Size;
    #endregion

    #region Properties
    internal Int16 Left
    {
        get { return _Left; }
        set { _Left = value; }
    }

    internal Int16 Right
    {
        get { return _Right; }
        set { _Right = value; }
    }

    internal UInt32 Flags
    {
        get { return _Flags; }
        set { _Flags = value; }
    }

    internal Int32 Size
    {
        get { return _Size; }
        set { _Size = value; }
    }

    internal override int StructureSize
    {
        get { return 12; }
    }
    #endregion

    public BoundsRecord()
    {
    }

    #region Methods
    /// <summary>
    /// Parse specified data into field values.
    /// </summary>
    /// <param name="data">Data values.</param>
    /// <param name="offset">The nearest byte position.</param>
    internal override void Parse(byte[] data, int offset)
    {
        _Left = DataStructure.ReadInt16(data, ref offset);
        _Flags = DataStructure.ReadUInt32(data, ref offset);
        _Right = DataStructure.ReadInt16(data, ref offset);
        _Size = DataStructure.ReadInt32(data, ref offset);
    }

    /// <summary>
    /// Returns data from this structure. 
    /// </summary>
    /// <param name="data">An array of bytes to write values.</param>
    /// <param name="offset">The nearest byte position.</param>
    /// <returns>The size of the structure.</returns>
    internal override int ToByteData(byte[] data, int offset)
    {
        DataStructure.WriteInt16(data, ref offset, _Left);
        DataStructure.WriteUInt32(data, ref offset, _Flags);
        DataStructure.WriteInt16(data, ref offset, _Right);
        DataStructure.WriteInt32(data, ref offset, _Size);
        return 12;
    }
    #endregion
}
