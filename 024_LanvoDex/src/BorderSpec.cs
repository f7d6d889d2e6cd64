/*
 * Holds a border description as six fields that travel as one packed 32-bit integer. The int
 * constructor and Deserialize both decode it through Unpack, and Serialize rebuilds the same bit
 * layout. ToBorderInfo copies the fields into a BorderInfo.
 */
using System.IO;

internal partial class BorderSpec : RecordBase
{
    internal short Style
    {
        get { return wgi; }
        set { wgi = value; }
    }

    internal short Width
    {
        get { return wgj; }
        set { wgj = value; }
    }

    internal ColorValue Color
    {
        get { return wgk; }
        set { wgk = value; }
    }

    internal byte Mode
    {
        get { return wgl; }
        set { wgl = value; }
    }

    internal bool HasShadow
    {
        get { return wgm; }
        set { wgm = value; }
    }

    internal bool HasFrame
    {
        get { return wgn; }
        set { wgn = value; }
    }

    internal BorderSpec()
    {
        wgk = new ColorValue();
    }

    internal BorderSpec(short style, short width, short color, byte mode, bool hasShadow, bool hasFrame)
    {
        wgk = new ColorValue();
        wgi = style;
        wgj = width;
        wgk.qyv((byte)color);
        wgl = mode;
        wgm = hasShadow;
        wgn = hasFrame;
    }

    internal BorderSpec(int value)
    {
        wgk = new ColorValue();
        Unpack(value);
    }

    /// <summary>
    /// Bits 0-7 give Style, bits 8-15 give Width, bits 16-23 give the color byte, bits 24-28 give
    /// Mode (five bits), bit 29 gives the shadow flag and bit 30 gives the frame flag, and bit 31
    /// is ignored; for example 0x61030201 yields Style 1, Width 2, color 3, Mode 1 and both flags
    /// set.
    /// </summary>
    private void Unpack(int value)
    {
        Style = (short)(value & 255);
        Width = (short)(value >> 8 & 255);
        Color.qyv((byte)(value >> 16 & 255));
        Mode = (byte)(value >> 24 & 31);
        HasShadow = (value >> 29 & 1) == 1;
        HasFrame = (value >> 30 & 1) == 1;
    }

    internal BorderInfo ToBorderInfo()
    {
        BorderInfo info = new BorderInfo();
        info.qzg(Style);
        info.qzg((BorderInfo.BrcType)Width);
        info.qzg(Mode);
        info.qzj(HasShadow);
        info.qzg(HasFrame);
        info.qzg(Color.qyv());
        return info;
    }

    protected override void Deserialize(BinaryReader reader)
    {
        Unpack(reader.ReadInt32());
    }

    protected override void Serialize(BinaryWriter writer)
    {
        // The two constants are 1<<29 and 1<<30, the same flag bits that Unpack reads.
        int packed = Style | Width << 8 | Color.qyu() << 16 | Mode << 24 | (HasShadow ? 536870912 : 0) | (HasFrame ? 1073741824 : 0);
        writer.Write(packed);
    }
}
