/*
 * Drawing record types that move their fields to and from a stream through the MsoRecordBase read
 * and write helpers. DrawingGroupRecord holds a group id and a shape count in a fixed 8-byte body.
 * ClientAnchorRecord packs each anchor corner into a 32-bit word, with the cell index in the low
 * half and the offset in the high half, and picks an 8-byte short form or an 18-byte full form
 * from IsShortForm when writing and from the stored length when reading. BlipStoreContainer
 * refreshes its length from its current data before the container write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;

/// <summary>
/// The body is two 32-bit words, group id then shape count, so the written length and GetRecordSize
/// are both 8; the parent-only constructor sets Version to 1.
/// </summary>
[MsoRecordTypeAttribute(MsoRecordType.msofbtDg)]
[CLSCompliant(false)]
internal class DrawingGroupRecord : MsoRecordBase
{
    public uint DrawingGroupId
    {
        get { return _drawingGroupId; }
        set { _drawingGroupId = value; }
    }

    public int ShapeCount
    {
        get { return _shapeCount; }
        set { _shapeCount = value; }
    }

    public DrawingGroupRecord(MsoRecordBase parent) : base(parent)
    {
        Version = 1;
    }

    public DrawingGroupRecord(MsoRecordBase parent, byte[] oldBuffer, int curOffset)
        : base(parent, oldBuffer, curOffset)
    { }

    public override void WriteRecordData(Stream stream, int iBaseOffset, List<int> continueIndexes, List<List<BiffRecordRaw>> continueRecords)
    {
        m_iLength = 8;
        WriteLong(stream, _drawingGroupId);
        WriteLong(stream, _shapeCount);
    }

    public override void ReadRecordData(Stream stream)
    {
        _drawingGroupId = ReadLong(stream);
        _shapeCount = ReadInt(stream);
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        return 8;
    }

    private uint _drawingGroupId;

    private int _shapeCount;
}

/// <summary>
/// SizeWithCells and MoveWithCells are stored inverted in _dontSize and _dontMove, which become
/// bits 1 and 0 of Flags in the full form.
/// </summary>
[MsoRecordTypeAttribute(MsoRecordType.msofbtClientAnchor)]
[CLSCompliant(false)]
internal class ClientAnchorRecord : MsoRecordBase
{

    public ushort Flags
    {
        get { return _flags; }
        set { _flags = value; }
    }

    public bool SizeWithCells
    {
        get { return !_dontSize; }
        set { _dontSize = !value; }
    }

    public bool MoveWithCells
    {
        get { return !_dontMove; }
        set { _dontMove = !value; }
    }

    public int RightColumn
    {
        get { return _rightColumn; }
        set { _rightColumn = value; }
    }

    public int BottomRow
    {
        get { return _bottomRow; }
        set { _bottomRow = value; }
    }

    public int LeftColumn
    {
        get { return _leftColumn; }
        set { _leftColumn = value; }
    }

    public int TopRow
    {
        get { return _topRow; }
        set { _topRow = value; }
    }

    public int RightOffset
    {
        get { return _rightOffset; }
        set { _rightOffset = value; }
    }

    public int LeftOffset
    {
        get { return _leftOffset; }
        set { _leftOffset = value; }
    }

    public int BottomOffset
    {
        get { return _bottomOffset; }
        set { _bottomOffset = value; }
    }

    public int TopOffset
    {
        get { return _topOffset; }
        set { _topOffset = value; }
    }

    public bool IsShortForm
    {
        get { return _isShortForm; }
        set { _isShortForm = value; }
    }

    public bool IsHidden
    {
        get { return _isHidden; }
        set { _isHidden = value; }
    }

    public ClientAnchorRecord(MsoRecordBase parent)
        : base(parent)
    { }

    public ClientAnchorRecord(MsoRecordBase parent, byte[] oldBuffer, int curOffset)
        : base(parent, oldBuffer, curOffset)
    { }

    public override void WriteRecordData(Stream stream, int iBaseOffset, List<int> continueIndexes, List<List<BiffRecordRaw>> continueRecords)
    {
        // Each corner word holds the column or row in bits 0-15 and the offset shifted into bits
        // 16-31; for example, left column 3 with offset 512 becomes 0x02000003.
        uint left = 0;
        uint top = 0;
        uint right = 0;
        uint bottom = 0;

        BiffRecordRaw.SetBits(ref left, 0x0000FFFF, (uint)_leftColumn);
        BiffRecordRaw.SetBits(ref left, 0xFFFF0000, (uint)(_leftOffset << 16));
        BiffRecordRaw.SetBits(ref top, 0x0000FFFF, (uint)_topRow);
        BiffRecordRaw.SetBits(ref top, 0xFFFF0000, (uint)(_topOffset << 16));
        BiffRecordRaw.SetBits(ref right, 0x0000FFFF, (uint)_rightColumn);
        BiffRecordRaw.SetBits(ref right, 0xFFFF0000, (uint)(_rightOffset << 16));
        BiffRecordRaw.SetBits(ref bottom, 0x0000FFFF, (uint)_bottomRow);
        BiffRecordRaw.SetBits(ref bottom, 0xFFFF0000, (uint)(_bottomOffset << 16));

        // The short form writes only the right and left words, 8 bytes in all; top, bottom and the
        // flags are not written.
        if (_isShortForm)
        {
            m_iLength = 8;
            WriteLong(stream, right);
            WriteLong(stream, left);
        }
        else
        {
            m_iLength = 18;
            // Flags are refreshed from the move and size settings just before writing, so the 18
            // bytes are the flags, then the right, left, bottom and top words.
            SetBitInVar(ref _flags, _dontMove, 0);
            SetBitInVar(ref _flags, _dontSize, 1);
            WriteShort(stream, _flags);
            WriteLong(stream, right);
            WriteLong(stream, left);
            WriteLong(stream, bottom);
            WriteLong(stream, top);
        }
    }

    public override void ReadRecordData(Stream stream)
    {
        uint top, left, right, bottom;
        // The form is taken from the length already in m_iLength, where exactly 8 means short
        // form; top and bottom stay 0 then, so TopRow, TopOffset, BottomRow and BottomOffset read
        // back as 0.
        _isShortForm = (m_iLength == 8);
        top = 0;
        bottom = 0;

        if (_isShortForm)
        {
            right = ReadLong(stream);
            left = ReadLong(stream);
        }
        else
        {
            _flags = ReadUShort(stream);

            _dontMove = BiffRecordRaw.GetBitFromVar(_flags, 0);
            _dontSize = BiffRecordRaw.GetBitFromVar(_flags, 1);

            // Words are read in the same right, left, bottom, top order that WriteRecordData uses.
            right = ReadLong(stream);
            left = ReadLong(stream);
            bottom = ReadLong(stream);
            top = ReadLong(stream);
        }

        _leftColumn = (int)BiffRecordRaw.GetBits(left, 0x0000FFFF);
        // The offset comes from the high half with a 16-bit right shift, undoing the left shift
        // made when writing.
        _leftOffset = (int)((BiffRecordRaw.GetBits(left, 0xFFFF0000)) >> 16);

        _topRow = (int)BiffRecordRaw.GetBits(top, 0x0000FFFF);
        _topOffset = (int)((BiffRecordRaw.GetBits(top, 0xFFFF0000)) >> 16);

        _rightColumn = (int)BiffRecordRaw.GetBits(right, 0x0000FFFF);
        _rightOffset = (int)((BiffRecordRaw.GetBits(right, 0xFFFF0000)) >> 16);

        _bottomRow = (int)BiffRecordRaw.GetBits(bottom, 0x0000FFFF);
        _bottomOffset = (int)((BiffRecordRaw.GetBits(bottom, 0xFFFF0000)) >> 16);
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // Matches the length written: 8 for the short form, or 2 bytes of flags plus four 4-byte
        // words for the full form.
        return (_isShortForm) ? 8 : 18;
    }

    private ushort _flags = 0;

    private bool _dontMove = false;

    private bool _dontSize = false;

    private bool _isShortForm = false;

    private int _leftColumn = 0;

    private int _leftOffset = 0;

    private int _topRow = 0;

    private int _topOffset = 0;

    private int _rightColumn = 0;

    private int _rightOffset = 0;

    private int _bottomRow = 0;

    private int _bottomOffset = 0;

    private bool _isHidden = false;
}

/// <summary>
/// The parent-only constructor sets Instance to 15 and Version to 1; the other constructors hand
/// their buffer, offset and optional options store to the container base.
/// </summary>
[MsoRecordTypeAttribute(MsoRecordType.msofbtBstoreContainer)]
[CLSCompliant(false)]
internal class BlipStoreContainer : MsoContainerRecord
{
    public BlipStoreContainer(MsoRecordBase parent)
        : base(parent)
    {
        Instance = 15;
        Version = 1;
    }
    public BlipStoreContainer(MsoRecordBase parent, byte[] oldBuffer, int curOffset)
        : base(parent, oldBuffer, curOffset)
    {
    }
    public BlipStoreContainer(MsoRecordBase parent, byte[] oldBuffer, int curOffset, IMsoOptions storage)
        : base(parent, oldBuffer, curOffset, storage)
    {
    }

    public override void WriteRecordData(Stream stream, int iBaseOffset, List<int> continueIndexes, List<List<BiffRecordRaw>> continueRecords)
    {
        // Length is recomputed from GetRecordData before the base write runs, so it matches the
        // data as it stands at write time.
        Length = GetRecordData().Length;
        base.WriteRecordData(stream, iBaseOffset, continueIndexes, continueRecords);
    }
}
