/*
 * Decodes a byte-wise run-length format in which the first input byte becomes the escape marker.
 * Ordinary bytes pass through unchanged. Escape followed by a nonzero count and a byte emits that
 * byte count times, and escape followed by zero emits the escape byte itself. DecodeRle runs all
 * input through one decoder and joins the non-empty outputs.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

class RleDecompressor
{
    private int repeatCount;
    private byte escapeByte;
    private RleDecoderState state;
    public RleDecompressor()
    {
        this.state = RleDecoderState.Initial;
    }
    /// <summary>
    /// For example, with escape 0xFF the input FF 41 FF 03 42 FF 00 decodes to 41 42 42 42 FF.
    /// Returns ArrayHelper.aftc whenever a byte only changes state.
    /// </summary>
    public byte[] Decode(byte value)
    {
        RleDecoderState currentState = this.state;
        switch (currentState)
        {
            case RleDecoderState.Initial:
                this.escapeByte = value;
                this.state = RleDecoderState.Normal;
                return ArrayHelper.aftc;
            case RleDecoderState.Normal:
                if (value != this.escapeByte)
                {
                    return this.Repeat(value, 1);
                }
                this.state = RleDecoderState.SeenEscape;
                return ArrayHelper.aftc;
            case RleDecoderState.SeenEscape:
                if (value != 0)
                {
                    this.repeatCount = (int)value;
                    this.state = RleDecoderState.NeedBytes;
                    return ArrayHelper.aftc;
                }
                this.state = RleDecoderState.Normal;
                return this.Repeat(this.escapeByte, 1);
            case RleDecoderState.NeedBytes:
                this.state = RleDecoderState.Normal;
                return this.Repeat(value, this.repeatCount);
            default:
                return ArrayHelper.aftc;
        }
    }
    private byte[] Repeat(byte value, int count)
    {
        byte[] result = new byte[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = value;
        }
        return result;
    }
    /// <summary>
    /// Empty input gives an empty array, and an escape sequence cut off at the end adds nothing.
    /// </summary>
    public static byte[] DecodeRle(byte[] data)
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            RleDecompressor decompressor = new RleDecompressor();
            for (int i = 0; i < data.Length; i++)
            {
                byte[] decoded = decompressor.Decode(data[i]);
                if (decoded.Length > 0)
                {
                    memoryStream.Write(decoded, 0, decoded.Length);
                }
            }
            result = memoryStream.ToArray();
        }
        return result;
    }
}
