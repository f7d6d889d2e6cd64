/*
 * Reads and writes ShadingInfo in two binary layouts: a packed 16-bit form with two 5-bit color
 * codes and a 6-bit texture style, and a longer form with two 32-bit colors followed by a 16-bit
 * style. Each reader fills the ShadingInfo passed in, or a new one when null, and returns it. The
 * full flag picks the layout in both WriteColorOptional and GetColorLength.
 */
using System.Drawing;
using System.IO;

internal class TextureCodec
{
    internal const int ShortLength = 2;
    internal const int LongLength = 10;
    internal static ShadingInfo ReadTexture(System.IO.BinaryReader reader, ShadingInfo shading)
    {
        if (shading == null)
            shading = new ShadingInfo();
        int i;
        i = reader.ReadUInt16();
        // Bits 0-4 give the first color code, bits 5-9 the second and bits 10-15 the style; for
        // example 0x0C22 yields codes 2 and 1 and style 3.
        shading.__n5feceb66ffc86f38d952786c(ColorCodec.pga((BitFlag)(i & 0x1f)));
        shading.adjv(ColorCodec.pga((BitFlag)((i & 0x3e0) >> 5)));
        shading.__n5feceb66ffc86f38d952786c((WelriTec.TextureStyle)(((i & 0xfc00) >> 10)));
        return shading;
    }

    internal static ShadingInfo ReadColor(System.IO.BinaryReader reader, ShadingInfo shading)
    {
        Color clr;
        int i;
        if (shading == null)
            shading = new ShadingInfo();
        i = reader.ReadInt32();
        // A value of -16777216 (0xFF000000) becomes Color.Empty; any other value goes through
        // ColorCodec.pgb.
        if (i == -16777216)
            clr = Color.Empty;
        else
            clr = ColorCodec.pgb(i);
        shading.__n5feceb66ffc86f38d952786c(clr);
        i = reader.ReadInt32();
        if (i == -16777216)
            clr = Color.Empty;
        else
            clr = ColorCodec.pgb(i);
        shading.adjv(clr);
        shading.__n5feceb66ffc86f38d952786c(TextFormatHelper.NormalizeTexture((WelriTec.TextureStyle)(int)reader.ReadUInt16()));
        // A TextureNil style clears both colors to Color.Empty, whatever the stream held.
        if (shading.adjy() == WelriTec.TextureStyle.TextureNil)
        {
            shading.adjv(Color.Empty);
            shading.__n5feceb66ffc86f38d952786c(Color.Empty);
        }
        return shading;
    }

    internal static void WriteTexture(ShadingInfo shading, System.IO.BinaryWriter writer)
    {
        int i = 0;
        if (shading.adjy() != WelriTec.TextureStyle.TextureNil)
        {
            i |= (int)ColorCodec.pga(shading.adjx());
            i |= (int)ColorCodec.pga(shading.adju()) << 5;
            i |= (int)shading.adjy() << 10;
        }
        else
        {
            // TextureNil writes all 16 bits set instead of packed colors.
            i = 0xffff;
        }
        writer.Write((ushort)i);
    }

    internal static void WriteColor(ShadingInfo shading, System.IO.BinaryWriter writer)
    {
        if (shading.adjy() == WelriTec.TextureStyle.TextureNil)
        {
            // TextureNil writes 4 + 4 + 2 = 10 bytes, matching LongLength.
            writer.Write(uint.MaxValue);
            writer.Write(uint.MaxValue);
            writer.Write((ushort)0xffff);
        }
        else
        {
            writer.Write(ColorCodec.pgb(shading.adjx()));
            writer.Write(ColorCodec.pgb(shading.adju()));
            writer.Write((ushort)(int)shading.adjy());
        }
    }

    internal static void WriteColorOptional(ShadingInfo shading, System.IO.BinaryWriter writer, bool full)
    {
        if (full)
        {
            WriteColor(shading, writer);
        }
        else
        {
            WriteTexture(shading, writer);
        }
    }

    internal static int GetColorLength(bool full)
    {
        if (full)
            return 10;
        return 2;
    }
}
