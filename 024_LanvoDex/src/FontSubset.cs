/*
 * Records which character codes a text uses and writes a font dictionary covering the range from
 * the lowest to the highest recorded code. CollectCharacters fills usedChars and widens the
 * minChar..hyb range. WriteFontDictionary writes that range and builds hyd from BuildSubsetText,
 * so CollectCharacters has to run before any write. WriteContent then writes the dictionary, hyd
 * and glyphTable, in that order.
 */
using System;
using System.Text;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.ColorSpace;

internal partial class FontSubset : FontBase
{
    internal FontSubset(PdfDocument A_0, string A_1, FontStyle A_2)
        : base(A_0,A_1,A_2,false) 
    {
        // Holds one flag per code from 0 to 256, indexed directly by character value, so collected
        // text must stay within that range; IsLatinText tests for 0–255.
        usedChars = new bool[257];
        // Starts at the largest char so the first collected character always becomes the minimum.
        minChar = char.MaxValue;
        glyphTable = new ContentBuilder(A_0,this);
    }

    internal void CollectCharacters(string A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            char c = A_0[i];
            usedChars[(int)c] = true;
            if (c < minChar)
            {
                minChar = c;
            }
            if (c > hyb)
            {
                hyb = c;
            }
        }
    }

    public override void WriteContent(PdfWriter A_0)
    {
        WriteFontDictionary(A_0);
        // hyd is assigned inside WriteFontDictionary, so this call only works after the dictionary
        // has been written.
        hyd.WriteContent(A_0);
        glyphTable.WriteContent(A_0);
    }

    private void WriteFontDictionary(PdfWriter A_0)
    {
        int num = 0x10;
        A_0.aczq(this);
        A_0.vus();
        A_0.vuo(PdfICCColor.b("¢Ü¥", num), PdfICCColor.b("·Ö¥â¯", num));
        A_0.vuo(PdfICCColor.b("¨Ú¥", num), PdfICCColor.b("°ÀºÇ¾ÔÜó", num));
        A_0.vuo(PdfICCColor.b("¶Àºí¿®Þç", num), string.Format(PdfICCColor.b("ÚóÞâ±Éó", num), hxo));
        // Writes the codes as integers; for example, text "AB" gives 65 and 66 for minChar and
        // hyb.
        A_0.vun(PdfICCColor.b("¼ÛÉ¿", num), (int)minChar);
        A_0.vun(PdfICCColor.b("²Ì®÷°À¿", num), (int)hyb);
        // A new hyd is built on every dictionary write, from the subset text of the characters
        // collected so far, and its reference is written on the next line.
        hyd = new FontFileReference(eob, BuildSubsetText());
        A_0.vuo(PdfICCColor.b("¹·Ã°±Åû", num), hyd.eof());
        A_0.vuo(PdfICCColor.b("ºÏÃì¶¿á", num), this.glyphTable.eof());
        A_0.vuo(PdfICCColor.b("¸Òåå©Ç", num), PdfICCColor.b("Ã", num));
        A_0.vut();
        A_0.aczr();
    }

    protected override void BuildStyleName()
    {
        int num = 14;
        StringBuilder stringBuilder = new StringBuilder(this.GetFontName());
        // The combined Bold and Italic case is tested first; otherwise the single-flag checks
        // below would match a font that has both.
        if ((this.hxm & (FontStyle.Bold | FontStyle.Italic)) == (FontStyle.Bold | FontStyle.Italic))
        {
            stringBuilder.Append(PdfICCColor.b("ÕÍ¿", num));
        }
        else if ((this.hxm & FontStyle.Bold) == FontStyle.Bold)
        {
            stringBuilder.Append(PdfICCColor.b("Ñݯ", num));
        }
        else if ((this.hxm & FontStyle.Italic) == FontStyle.Italic)
        {
            stringBuilder.Append(PdfICCColor.b("ÚÈ·ÐÃ", num));
        }
        hxo = stringBuilder.ToString();
    }

    internal override string BuildSubsetText()
    {
        int num = 7;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(PdfICCColor.b("Úë§", num));
        char c = minChar;
        // Emits one entry for every code from minChar to hyb inclusive, with a separator between
        // entries but none after the last. For example, with 'A' and 'C' collected: glyph of A,
        // separator, placeholder for B, separator, glyph of C.
        while (c <= hyb)
        {
            if (usedChars[(int)c])
            {
                GlyphInfo glyph = hxn.otg().wcy((int)c);
                stringBuilder.Append(this.__n4523540f1504cd17100c4835(glyph.wdg()));
            }
            else
            {
                stringBuilder.Append(PdfICCColor.b("", num));
            }
            if (c < hyb)
            {
                stringBuilder.Append(PdfICCColor.b("", num));
            }
            c++;
        }
        stringBuilder.Append(PdfICCColor.b("ð", num));
        return stringBuilder.ToString();
    }

    private string GetFontName()
    {
        object obj;
        int num;
        // Falls back to otd when ota returns null.
        obj = hxn.ota();
        if (obj == null)
        {
            obj = hxn.otd();
        }
        num = 10;
        return ((string)obj).Replace(PdfICCColor.b("ÎÕ", num), PdfICCColor.b("ÞÖ", num));
    }

    internal override bool IsEmbeddingAllowed
    {
        get
        {
            return false;
        }
    }

    internal static bool IsLatinText(string A_0)
    {
        int num = 0xFF;
        // Returns false at the first character above 255; an empty string returns true.
        for (int i = 0; i < A_0.Length; i++)
        {
            if ((int)A_0[i] > num)
            {
                return false;
            }
        }
        return true;
    }
}
