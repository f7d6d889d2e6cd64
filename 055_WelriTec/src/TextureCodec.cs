/*
 * Converts ShadingDescriptor values to and from two stream forms: a 16-bit word packing fore
 * color, back color and texture, and a 10-byte form of two 32-bit colors plus a 16-bit texture.
 * WriteOptionalTexture picks the form from the word2000 flag, and SelectFlagSize returns its byte
 * count for the same flag. On writing, TextureNil stands for no shading and is written as all
 * ones. ReadColorProperty clears both colors when it reads that texture.
 */
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Fields.Shape;

internal class TextureCodec
{
    /// <summary>
    /// The masks cover bits 0–4, 5–9 and 10–15, so the word 0x0C23 gives fore 3, back 0x020
    /// &gt;&gt; 5 = 1 and texture 0x0C00 &gt;&gt; 10 = 3.
    /// </summary>
    internal const int ICO_BIT_MASK = 0x1f;
    internal const int SHADE_BIT_MASK = 0x3e0;
    internal const int TEXTURE_BIT_MASK = 0xfc00;
    /// <summary>
    /// 2 is one ushort, and 10 is the two uints plus one ushort written by WriteTexture.
    /// </summary>
    internal const int DefaultFalseSize = 2;
    internal const int DefaultTrueSize = 10;

    /// <summary>
    /// A null shadeDescr is replaced by a new one; otherwise the given object is filled and
    /// returned.
    /// </summary>
    internal static ShadingDescriptor ReadTextureColors(BinaryReader reader, ShadingDescriptor shadeDescr)
    {
        int word97Val;
        if (shadeDescr == null)
            shadeDescr = new ShadingDescriptor();
        word97Val = reader.ReadUInt16();
        shadeDescr.ForeColor = ColorConverter.CovertColorValueToIco((Word97Color)(word97Val & ICO_BIT_MASK));
        shadeDescr.BackColor = ColorConverter.CovertColorValueToIco((Word97Color)((word97Val & SHADE_BIT_MASK) >>5));
        shadeDescr.Texture = (TextureStyle)((word97Val & TEXTURE_BIT_MASK) >> 10);
        return shadeDescr;
    }

    internal static ShadingDescriptor ReadColorProperty(BinaryReader reader, ShadingDescriptor shadeDescr)
    {
        Color shadingDescolored;
        if (shadeDescr == null)
            shadeDescr = new ShadingDescriptor();
        int word2000Val = reader.ReadInt32();
        // 0xFF000000 marks an unset color and maps to Color.Empty.
        if (word2000Val != unchecked((int)0xFF000000))
            shadingDescolored = ColorConverter.FromArgb(word2000Val);
        else
            shadingDescolored = Color.Empty;
        shadeDescr.ForeColor = shadingDescolored;
        word2000Val = reader.ReadInt32();
        if (word2000Val != unchecked((int)0xFF000000))
            shadingDescolored = ColorConverter.FromArgb(word2000Val);
        else
            shadingDescolored = Color.Empty;
        shadeDescr.BackColor = shadingDescolored;
        shadeDescr.Texture = FieldFormatter.ToTextureStyle((TextureStyle)reader.ReadUInt16());
        // TextureNil overrides whatever colors were read.
        if (shadeDescr.Texture == TextureStyle.TextureNil)
        {
            shadeDescr.BackColor = Color.Empty;
            shadeDescr.ForeColor = Color.Empty;
        }
        return shadeDescr;
    }

    internal static void WriteTextureColors(ShadingDescriptor source, BinaryWriter writer)
    {
        int word97Val = 0;
        unchecked
        {
            // Inputs are ORed in unmasked, so colors must fit 0–31 and the texture 0–63, or they
            // spill into the next field.
            if (source.Texture != TextureStyle.TextureNil)
            {
                word97Val |= (int)ColorConverter.CovertIcoTocatColorValue(source.ForeColor);
                word97Val |= (int)ColorConverter.CovertIcoTocatColorValue(source.BackColor) << 5;
                word97Val |= (int)source.Texture << 10;
            }
            else
                word97Val = (int)0xffff;

            writer.Write((ushort)word97Val);
        }
    }

    internal static void WriteTexture(ShadingDescriptor source, BinaryWriter bw)
    {
        // Nil fills all 10 bytes with ones, so the record size stays the same as the non-nil case.
        if (source.Texture == TextureStyle.TextureNil)
        {
            bw.Write(uint.MaxValue);
            bw.Write(uint.MaxValue);
            bw.Write((ushort)0xffff);
        }
        else
        {
            bw.Write(ColorConverter.ColorToUIntRGB(source.ForeColor));
            bw.Write(ColorConverter.ColorToUIntRGB(source.BackColor));
            bw.Write((ushort)source.Texture);
        }
    }

    internal static void WriteOptionalTexture(ShadingDescriptor source, BinaryWriter writer, bool word2000)
    {
        unchecked
        {
            unchecked
            {
                if (word2000)
                    WriteTexture(source, writer);
                else
                    WriteTextureColors(source, writer);
            }
        }
    }

    internal static int SelectFlagSize(bool word2000)
    {
        unchecked
        {
            if (word2000)
                return DefaultTrueSize;
            else
                return DefaultFalseSize;
        }
    }
}
