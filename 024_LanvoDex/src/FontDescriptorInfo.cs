/*
 * Holds font attributes read from either a record with 16-bit fields (BinaryRecordReader) or one
 * with 32-bit fields (RecordReader32), and turns them into a TextStyle. Each Read fills the
 * height, escapement, weight, style flags and charset, then the face name. In the 16-bit form, the
 * charset chooses the encoding used to decode the name. ApplyFaceName normalises the name, and
 * TrimFacePrefix may drop its first character and shrink the height. CreateFont then combines the
 * face name, the height (12 when zero) and a FontStyle built from the weight and flags.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Runtime.InteropServices;
using Spire.Common;

internal class FontDescriptorInfo : IFontObject
{
    public const string FallbackFontName = "Microsoft Sans Serif";

    public const float DefaultSize = 12f;

    private int charSet;

    private int escapement;

    private string faceName;

    /// <summary>
    /// Caches the computed style. Once it holds any flag, GetFontStyle returns it unchanged.
    /// </summary>
    private System.Drawing.FontStyle style;

    /// <summary>
    /// Only the 32-bit Read and the GetObjectType setter assign this value.
    /// </summary>
    private int objectIndex;

    private int height;

    private bool italic;

    private bool strikeOut;

    private bool underline;

    private int weight;

    internal FontDescriptorInfo()
    {
        // The face name starts as a string from PdfNamedAction.b until a Read replaces it.
        int key = 2;
        height = 0;
        escapement = 0;
        weight = 0;
        style = System.Drawing.FontStyle.Regular;
        italic = false;
        underline = false;
        strikeOut = false;
        faceName = LanvoDex.Actions.PdfNamedAction
        .b("", key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Text.Encoding Encoding()
    {
        // CodePageMapper.aaxi turns the stored charset into a code page number, with 1252 passed
        // as its second argument. Read depends on this, so charSet must be set before the name is
        // decoded.
        int charset = CodePageMapper.aaxi(CharSet(), 1252);
        return System.Text.Encoding.GetEncoding(charset);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float Size()
    {
        // The size comes from the escapement, not the height: an escapement of 120 gives 12.0.
        return escapement / 10f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string FaceName()
    {
        return faceName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void FaceName(string value)
    {
        faceName = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int CharSet()
    {
        return charSet;
    }

    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType IFontObject.__nd4735e3a265e16eee03f5971()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Font;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectType()
    {
        return objectIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void GetObjectType(int value)
    {
        objectIndex = value;
    }

    internal void Read(BinaryRecordReader reader)
    {
        height = reader.ReadInt16();
        // Values that are read and discarded keep the reader in step with the record layout.
        reader.ReadInt16();
        escapement = reader.ReadInt16();
        reader.ReadInt16();
        weight = reader.ReadInt16();
        italic = reader.ReadBoolean();
        underline = reader.ReadBoolean();
        strikeOut = reader.ReadBoolean();
        // The charset is read before the name because Encoding() depends on it.
        charSet = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        // Four bytes are skipped above, then a 32-byte name field is decoded with the encoding
        // derived from the charset.
        ApplyFaceName(reader.nwa(32, Encoding()));
    }

    internal void Read(RecordReader32 reader)
    {
        // The 32-bit form starts with the object index, and its name is read with anxw(32) without
        // an encoding argument.
        objectIndex = reader.ReadInt32();
        height = reader.ReadInt32();
        reader.ReadInt32();
        escapement = reader.ReadInt32();
        reader.ReadInt32();
        weight = reader.ReadInt32();
        italic = reader.ReadBoolean();
        underline = reader.ReadBoolean();
        strikeOut = reader.ReadBoolean();
        charSet = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        ApplyFaceName(reader.anxw(32));
    }

    private void ApplyFaceName(string name)
    {
        // The prefix check in TrimFacePrefix runs only after both transforms have changed the
        // name.
        name = PointTransform.aavt(name);
        name = NameDecoder.aeqf(name);
        faceName = name;
        TrimFacePrefix();
    }

    private void TrimFacePrefix()
    {
        int key = 2;
        if (faceName.StartsWith(LanvoDex.Actions.PdfNamedAction
        .b("", key)))
        {
            // The height is scaled by 0.8 before AngleMath.aixv converts it: a height of 20 passes
            // 16.0. Substring then removes exactly one leading character.
            height = AngleMath.aixv(height * 0.8);
            faceName = faceName.Substring(1, faceName.Length - 1);
        }
    }

    internal TextStyle CreateFont()
    {
        int key = 12;
        // Passes the face name, the height, the style and a string from PdfNamedAction.b to the
        // object returned by ResourceLocator.wir().
        return ResourceLocator.wir().__n5feceb66ffc86f38d952786c(faceName, GetFontHeight(), GetFontStyle(), LanvoDex.Actions.PdfNamedAction
        .b("", key));
    }

    private System.Drawing.FontStyle GetFontStyle()
    {
        // The first call ORs the flags into the field. If no flag applies, the style stays Regular
        // and is worked out again on the next call.
        if (style != System.Drawing.FontStyle.Regular)
        {
            return style;
        }
        // A weight of 700 or more counts as bold: 400 stays regular, 700 is bold.
        if (weight >= 700)
        {
            style |= System.Drawing.FontStyle
            .Bold;
        }
        if (italic)
        {
            style |= System.Drawing.FontStyle
            .Italic;
        }
        if (underline)
        {
            style |= System.Drawing.FontStyle
            .Underline;
        }
        if (strikeOut)
        {
            style |= System.Drawing.FontStyle
            .Strikeout;
        }
        return style;
    }

    private float GetFontHeight()
    {
        if (height != 0)
        {
            // The sign of the height is dropped: -16 gives 16. A zero height falls back to 12.
            return System.Math.Abs(height);
        }
        return 12f;
    }
}
