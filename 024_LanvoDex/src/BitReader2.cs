using System;
using System.IO;
using System.Linq;

/// <summary>
/// Reads single bits and multi-bit values from a stream.
/// </summary>
internal class BitReader2
{
    private const int BIT_PER_BYTE = 8;
    private readonly BinaryReader _reader;
    private readonly bool _isLeafFirst;
    private byte _curByte;
    private int _bitPosition;

    /// <summary>
    /// Initializes a new instance of the <see cref="BitReader2"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="isLeafFirst">if set to <c>true</c> [is leaf first].</param>
    public BitReader2(Stream stream, bool isLeafFirst)
    {
        _reader = new BinaryReader(stream);
        _curByte = 0;
        _bitPosition = 0;
        _isLeafFirst = isLeafFirst;
    }
    /// <summary>
    /// ReadBit
    /// </summary>
    /// <returns>A bit that is read.</returns>
    public bool ReadBit()
    {
        bool res = false;
        if (_bitPosition == 0)
            _curByte = _reader.ReadByte();

        res = GetCurrentBit();
        _bitPosition++;
        if (_bitPosition == BIT_PER_BYTE)
            _bitPosition = 0;
        return res;
    }

    /// <summary>
    /// Read a value.
    /// </summary>
    /// <param name="codesSize">Size of the codes.</param>
    /// <returns>a value</returns>
    public long ReadBits(int codesSize)
    {
        if (!_isLeafFirst)
            throw new NotSupportedException();
        if (codesSize < 0 || codesSize > 63)
            throw new ArgumentOutOfRangeException("codesSize");
        if (codesSize == 0) return 0;

        long res = 0;
        long mask = (long)1 << (codesSize - 1);
        for (int i = 0; i < codesSize; i++)
        {
            if (ReadBit())
                res += mask;
            mask >>= 1;
        }
        return res;
    }
    /// <summary>
    /// Read the bit at the current position
    /// </summary>
    /// <returns>a bit</returns>
    private bool GetCurrentBit()
    {
        return BitMath.IsBitSet(_curByte, GetByte());
    }
    /// <summary>
    /// GetValue
    /// </summary>
    /// <param name="size">Size of the value.</param>
    /// <param name="maxSize">Maximum size.</param>
    /// <param name="isLeafFirst">if set to <c>true</c> [is leaf first].</param>
    /// <returns>a value</returns>
    private static long GetValue(int size, int maxSize, bool isLeafFirst)
    {
        long res = 0;
        if (isLeafFirst == true)
            res = 1 << (maxSize - 1);
        else res = 1;
        for (int i = 0; i < size; i++)
        {
            if (isLeafFirst)
                res >>= 1;
            else res <<= 1;
        }
        return res;
    }
    /// <summary>
    /// GetByte
    /// </summary>
    /// <returns>the mask of the current bit</returns>
    private byte GetByte()
    {
        return (byte)GetValue(_bitPosition, BIT_PER_BYTE, _isLeafFirst);
    }
}
