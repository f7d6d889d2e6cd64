/*
 * Expands run-length-encoded bytes one at a time through a small state machine whose first input
 * byte becomes the escape marker. Decompress runs an array through a fresh decoder and appends
 * each non-empty chunk to the output.
 */
using System.Linq;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;
using System.IO;

internal class RleDecoder
{
    private int _repeatCount;
    private byte _escapeByte;
    private RleDecoderState _state;

    public RleDecoder()
    {
        this._state = RleDecoderState.Initial;
    }

    /// <summary>
    /// Returns the bytes produced by one input byte, often none. With first byte 0x90, a later 0x41
    /// gives [41], the run 90 03 42 gives [42 42 42], and 90 00 gives [90], so a literal escape
    /// byte is coded as the escape followed by zero.
    /// </summary>
    public byte[] DecodeByte(byte value)
    {
        switch (this._state)
        {
            case RleDecoderState.Initial:
                this._escapeByte = value;
                this._state = RleDecoderState.Normal;
                return ArrayUtil.EmptyBytes;
            case RleDecoderState.Normal:
                if (value != this._escapeByte)
                    return this.Repeat(value, 1);
                this._state = RleDecoderState.SeenEscape;
                return ArrayUtil.EmptyBytes;
            case RleDecoderState.SeenEscape:
                if (value != (byte)0)
                {
                    this._repeatCount = (int)value;
                    this._state = RleDecoderState.NeedBytes;
                    return ArrayUtil.EmptyBytes;
                }
                this._state = RleDecoderState.Normal;
                return this.Repeat(this._escapeByte, 1);
            // The count saved from the byte after the escape, from 1 to 255, applies to this byte.
            case RleDecoderState.NeedBytes:
                this._state = RleDecoderState.Normal;
                return this.Repeat(value, this._repeatCount);
        }
        return ArrayUtil.EmptyBytes;
    }

    private byte[] Repeat(byte value, int count)
    {
        byte[] numArray = new byte[count];
        for (int index = 0; index < count; ++index)
            numArray[index] = value;
        return numArray;
    }

    /// <summary>
    /// If the input ends right after an escape or a count, that pending sequence produces nothing,
    /// and empty input gives an empty array.
    /// </summary>
    public static byte[] Decompress(byte[] data)
    {
        RleDecoder decoder = new RleDecoder();
        using (MemoryStream memoryStream = new MemoryStream())
        {
            for (int index = 0; index < data.Length; ++index)
            {
                byte[] numArray = decoder.DecodeByte(data[index]);
                if (numArray.Length > 0)
                    memoryStream.Write(numArray, 0, numArray.Length);
            }
            return memoryStream.ToArray();
        }
    }
}
