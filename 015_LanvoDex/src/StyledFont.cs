/*
 * Maps text to two-byte glyph codes for a font resource and writes the font's dictionary, content
 * and character map. EncodeUtf16 fills charToCode and glyphToCode as text passes through it,
 * assigning codes on first use. BuildTextDescriptor, BuildReverseMap and RaiseSaveEvent then read
 * those same tables, so all text must be encoded before the font is written or saved. WriteContent
 * emits the font dictionary first, which refers to the keys of contentWriter and cmapWriter, and
 * only then those two objects.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class StyledFont : FontResource
{
    /// <summary>
    /// Maps each encoded code point to the code written for it; several code points can share one
    /// code.
    /// </summary>
    private IntKeyedSortedList charToCode;

    /// <summary>
    /// Maps each value returned by Handle.GetGlyphWidth to its code; its Count() is the next free
    /// code.
    /// </summary>
    private IntKeyedSortedList glyphToCode;

    private ContentWriter4 contentWriter;

    /// <summary>
    /// Holds the character map written last by WriteContent; the font dictionary refers to it by
    /// key before its content is written.
    /// </summary>
    private PdfContentWriter cmapWriter;

    public StyledFont(RenderContext A_0, string A_1, FontStyle A_2)
        : base(A_0, A_1, A_2, true)
    {
        charToCode = new IntKeyedSortedList();
        glyphToCode = new IntKeyedSortedList();
        contentWriter = new ContentWriter4(A_0, this);
        cmapWriter = new PdfContentWriter(A_0, false);
        // Seeding both tables with 0→0 reserves code 0, so the first new glyph gets code 1 because
        // glyphToCode.Count() is then 1.
        glyphToCode.Add(0, 0);
        charToCode.Add(0, 0);
    }

    /// <summary>
    /// Returns two big-endian bytes per code point, assigning new codes as characters are first
    /// met, so each call can grow the tables.
    /// </summary>
    public byte[] EncodeUtf16(string A_0)
    {
        char[] chars = A_0.ToCharArray();
        // Two bytes per char is the most output possible, because each char yields at most one
        // code.
        byte[] bytes = new byte[chars.Length * 2];
        int count = 0;
        for (int index = 0; index < chars.Length; index++)
        {
            uint codePoint = 0u;
            int length = FontDescriptor.DecodeSurrogatePair(chars, index, out codePoint);
            // A surrogate pair gives one code point from two chars, so the low surrogate is
            // skipped.
            if (length == 2)
            {
                index++;
            }

            int code;
            object value = charToCode.ahns((int)codePoint);
            // A null lookup means this code point has no code yet.
            if (value == null)
            {
                int glyph = Handle.GetGlyphWidth((int)codePoint);
                object glyphCode = glyphToCode.ahns(glyph);
                if (glyphCode == null)
                {
                    code = glyphToCode.Count();
                    glyphToCode.Add(glyph, code);
                    charToCode.Add((int)codePoint, code);
                }
                else
                {
                    // A new code point whose glyph already has a code reuses that code, so
                    // characters drawing the same glyph share one code.
                    code = (int)glyphCode;
                    charToCode.Add((int)codePoint, code);
                }
            }
            else
            {
                code = (int)value;
            }

            // High byte first: code 258 is written as 0x01, 0x02.
            bytes[count++] = (byte)(code >> 8 & 0xFF);
            bytes[count++] = (byte)(code & 0xFF);
        }

        // Surrogate pairs leave the buffer short. For example, "A" followed by a pair is three
        // chars, giving a six-byte buffer with only four bytes used, so the result is trimmed.
        if (count >= chars.Length * 2)
        {
            return bytes;
        }

        byte[] array = new byte[count];
        Array.Copy(bytes, array, count);
        return array;
    }

    /// <summary>
    /// Does nothing when no saveCallback is set; otherwise passes the font handle and the
    /// glyph-to-code table, which holds only glyphs encoded so far.
    /// </summary>
    public override void RaiseSaveEvent(Stream A_0)
    {
        if (saveCallback != null)
        {
            saveCallback.Invoke(Handle, glyphToCode, A_0);
        }
    }

    /// <summary>
    /// Appends one entry per charToCode pair, including the seeded 0→0 entry, giving the code and
    /// the advance from spacing.Right in glyph space.
    /// </summary>
    internal override string BuildTextDescriptor()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("");
        for (int i = 0; i < charToCode.Count(); i++)
        {
            char c = (char)charToCode.GetKeyAt(i);
            int num2 = (int)charToCode.GetValueAt(i);
            Spacing2 spacing = Handle.FontTable().uhf((int)c);
            string text2 = "";
            // Invariant formatting keeps the numbers free of culture-specific digits or
            // separators.
            string text3 = num2.ToString(NumberFormatInfo.InvariantInfo);
            int num3 = this.ToGlyphSpace(spacing.Right);
            stringBuilder.Append(text3 + text2 + num3.ToString(NumberFormatInfo.InvariantInfo) + "");
        }
        stringBuilder.Append("");
        return stringBuilder.ToString();
    }

    public override void WriteContent(XrefWriter A_0)
    {
        this.WriteFontDictionary(A_0);
        this.contentWriter.WriteTo(A_0);
        this.WriteCMap(A_0);
    }

    internal override string GenerateName()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("");
        string text = string.Format("", this.Index());
        for (int i = 0; i < text.Length; i++)
        {
            // Shifts each character up by 0x11, so a digit '0' (0x30) becomes 'A' (0x41).
            stringBuilder.Append((char)(text[i] + '\u0011'));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Records this object before opening its dictionary, and refers to contentWriter and
    /// cmapWriter only by key.
    /// </summary>
    private void WriteFontDictionary(XrefWriter A_0)
    {
        A_0.RecordObject(this);
        A_0.WriteStartObject();
        A_0.WriteNamedValue("", "");
        A_0.WriteNamedValue("", "");
        A_0.WriteNamedValue("", "");
        A_0.WriteNamedValue("", string.Format("", this.FontAlias));
        A_0.WriteNamedValue("", string.Format("", this.contentWriter.Key()));
        A_0.WriteNamedValue("", this.cmapWriter.Key());
        A_0.WriteEndObject();
        A_0.WriteEnd();
    }

    /// <summary>
    /// Writes a fixed run of operands, then the code-to-character entries, then closing operands,
    /// and finally flushes cmapWriter to the output.
    /// </summary>
    private void WriteCMap(XrefWriter A_0)
    {
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        WriteCharRanges();
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteOperand("");
        cmapWriter.WriteTo(A_0);
    }

    private void WriteCharRanges()
    {
        IntKeyedSortedList reverseMap = this.BuildReverseMap();
        // The entry count is written before the entries themselves.
        this.cmapWriter.WriteOperator("", reverseMap.Count);
        for (int i = 0; i < reverseMap.Count; i++)
        {
            int num = reverseMap.GetKeyAt(i);
            int num2 = (int)reverseMap.GetValueAt(i);
            this.cmapWriter.WriteOperator("", num, num2);
        }
        this.cmapWriter.WriteOperand("");
    }

    /// <summary>
    /// Inverts charToCode into code→code point. Several code points can share one code, so how ahnt
    /// treats a repeated key decides which one is kept.
    /// </summary>
    private IntKeyedSortedList BuildReverseMap()
    {
        IntKeyedSortedList result = new IntKeyedSortedList();
        for (int i = 0; i < this.charToCode.Count(); i++)
        {
            int num = this.charToCode.GetKeyAt(i);
            int num2 = (int)this.charToCode.GetValueAt(i);
            result.ahnt(num2, num);
        }
        return result;
    }

    protected override void BuildFontName()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(this.name);
        stringBuilder.Append("");
        stringBuilder.Append(Handle.PostScriptName());
        // Picks one of three suffixes for synthetic bold and italic, bold only, or italic only; a
        // font needing neither gets no suffix.
        if (this.NeedsSyntheticBold())
        {
            if (this.NeedsSyntheticItalic())
            {
                stringBuilder.Append("");
            }
            else
            {
                stringBuilder.Append("");
            }
        }
        else if (this.NeedsSyntheticItalic())
        {
            stringBuilder.Append("");
        }
        this.FontAlias = stringBuilder.ToString();
    }

    internal override bool IsEmbeddable()
    {
        return true;
    }
}
