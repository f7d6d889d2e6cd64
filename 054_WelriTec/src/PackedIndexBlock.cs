/*
 * Reads and writes a packed byte block: a count byte, that many shorts, a width byte, width shorts
 * and then width entry bytes. Parse fills the arrays from a sprm's operand data through
 * ReadDataCount, ReadData, ReadValues and ReadEntries in that order, because each step finds its
 * offset from the _dataLength and _width set by the steps before it. SaveTo sizes a new buffer
 * from the current arrays, fills it in the same layout and passes it to the stream.
 */
using System;

[CLSCompliant(false)]
internal class PackedIndexBlock
{
    #region Members
    private short[] _values = new short[0];
    private short[] _data = new short[0];
    private CellEntry2[] _entries = new CellEntry2[0];
    #endregion

    #region Properties
    internal short[] Values
    {
        get { return _values; }
    }

    internal short[] Data
    {
        get { return _data; }
        set { _data = value; }
    }

    internal CellEntry2[] Entries
    {
        get { return _entries; }
    }

    internal byte Width
    {
        get { return _width; }
    }

    private byte _width;
    private byte[] _dataArray;
    private byte _dataCount;
    private int _dataLength;
    #endregion

    #region Constructors
    internal PackedIndexBlock(byte width)
    {
        _width = width;
        _values = new short[width];
        _entries = new CellEntry2[width];
    }
    internal PackedIndexBlock(PropertyStore stream, int length)
    {
        Parse(stream.aeqx(length));
    }
    internal PackedIndexBlock(WordSprm bytes)
    {
        Parse(bytes);
    }
    #endregion

    #region Methods
    internal void SaveTo(PropertyStore stream, int length)
    {
        bool allocated = AllocateBuffer();
        if (_dataArray == null)
            return;

        WriteData();
        if (allocated)
        {
            WriteValues();
            WriteEntries();
        }
        stream.__n5feceb66ffc86f38d952786c(length, _dataArray);
    }

    private void Parse(WordSprm sprm)
    {
        _dataArray = sprm.GetOperandData();
        if (_dataArray == null)
            return;

        ReadDataCount();
        ReadData();
        ReadValues();
        ReadEntries();
    }

    private void ReadDataCount()
    {
        // Byte 0 holds the number of shorts in Data; _dataLength is reset so that a zero count
        // leaves the later offsets unshifted.
        _dataCount = _dataArray[0];
        _dataLength = 0;
    }

    private void ReadData()
    {
        if (_dataCount > 0)
        {
            _dataLength = _dataCount * 2;
            _data = new short[_dataCount];
            // The shorts start at byte 1, and if the buffer is too short the new array stays all
            // zero. For a count of 2, _dataLength is 4 and bytes 1 to 4 are copied.
            if (_dataArray.Length > _dataLength)
                System.Buffer.BlockCopy(_dataArray, 1, _data, 0, _dataCount * 2);
        }
    }

    private void ReadValues()
    {
        if (_dataArray.Length > _dataLength + 1)
        {
            // The width byte follows the data, so with a count of 2 it is byte 5 and the values
            // start at byte 6; if it is absent the width keeps its earlier value, which is 0 on a
            // fresh parse.
            _width = _dataArray[_dataLength + 1];
            _values = new short[_width];
            _entries = new CellEntry2[_width];
        }
        if (_dataArray.Length > _dataLength + (_width * 2) + 1)
            System.Buffer.BlockCopy(_dataArray, _dataLength + 2, _values, 0, _width * 2);
    }

    private void ReadEntries()
    {
        if (_dataArray.Length >= _dataLength + (_width + 1) * 2 + _width)
        {
            // Entries start (_width + 1) * 2 bytes past _dataLength, one byte each, so with count
            // 2 and width 3 they are bytes 12, 13 and 14.
            int offset = (_width + 1) * 2;
            for (int i = 0; i < _width; i++)
            {
                _entries[i] = new CellEntry2(_dataArray[offset + _dataLength]);
                offset++;
            }
        }
    }

    private bool AllocateBuffer()
    {
        _dataCount = (byte)((_data != null) ? _data.Length : 0);
        _dataLength = _dataCount * 2;
        // (_dataCount + 1) * 2 covers the count byte, the data and the width byte; width shorts
        // and width entries of CellEntry2.aeqk bytes each are added on top.
        int length = (_dataCount + 1) * 2;
        length += _width * (2 + CellEntry2.aeqk);

        if (length == 0)
            return false;

        _dataArray = new byte[length];
        return true;
    }

    private void WriteData()
    {
        // Byte 0 is set only when Data is not empty; otherwise the zero already in the new buffer
        // records a count of zero.
        if (_dataArray.Length > _dataLength && _dataCount > 0)
        {
            _dataArray[0] = _dataCount;
            System.Buffer.BlockCopy(_data, 0, _dataArray, 1, _dataLength);
        }
    }

    private void WriteValues()
    {
        if (_dataArray.Length > _dataLength + _width * 2 + 1)
        {
            _dataArray[_dataLength + 1] = _width;

            System.Buffer.BlockCopy(_values, 0, _dataArray, _dataLength + 2, _width * 2);
        }
    }

    private void WriteEntries()
    {
        if (_dataArray.Length > _dataLength + _width * (2 + CellEntry2.aeqk) + 1)
        {
            int i = 0, j = (_width + 1) * 2;
            while (i < _width)
            {
                _dataArray[_dataLength + j] = _entries[i].aeqo();
                j += CellEntry2.aeqk;
                i++;
            }
        }
    }
    #endregion
}
