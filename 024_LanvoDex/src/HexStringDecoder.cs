/*
 * Turns encoded text into Unicode strings using the code width and lookups of the HecydaRel held
 * in Source. DecodeHexText splits the input into codes of Source.accu() bytes, read either as hex
 * digit pairs or as raw characters. It maps each code through Source.accz to a hex string that
 * becomes one char. The other instance methods run single characters through the same lookups,
 * while the static helpers format values as hex text through a width-parameterised pattern.
 */
using System;
using LanvoDex.Actions;
using System.Globalization;
using System.Text;

internal class HexStringDecoder
{
    internal HecydaRel Source;
    public HexStringDecoder(HecydaRel A_0)
    {
        Source = A_0;
    }
    private const int MarkerKey = 19;
    public string DecodeHexText(string A_0)
    {
        StringBuilder b = null;
        int c = 0, d = 0;
        string f = null;
        int g;
        bool h;
        char j;
        string k;
        g = 0;
        h = false;
        if (A_0.StartsWith(PdfNamedAction.b("", MarkerKey)) && A_0.EndsWith(PdfNamedAction.b("", MarkerKey)))
        {
            // h selects hex mode: the marker check passed, so the brackets are stripped and the
            // body is read as hex digits.
            h = true;
            A_0 = A_0.TrimStart(new char[] { '<' }).TrimEnd(new char[] { '>' });
        }
        b = new StringBuilder();
        while (g < A_0.Length)
        {
            c = 0;
            // Code width in bytes; hex mode reads two digits per byte, so width 2 reads four
            // digits such as 0041 as 65.
            d = Source.accu();
            if (h)
            {
                c = int.Parse(A_0.Substring(g, d * 2), NumberStyles.HexNumber);
                g += d * 2;
            }
            else
            {
                for (int n = 0; n < d; n++)
                {
                    // Packs d chars big-endian: with d = 2 and chars 0x01 and 0x41, c becomes
                    // 0x0141.
                    c = A_0[g + n] << 8 * (d - n - 1) | c;
                }
                // A zero width still advances by one, so this branch always makes progress.
                g += d > 0 ? d : 1;
            }
            f = Source.accz(c);
            // An unmapped code yields an empty string and is kept as '\0', so the output has one
            // char per code.
            if (f != string.Empty)
            {
                // The ushort cast keeps only the low 16 bits of the parsed value.
                j = (char)(ushort)int.Parse(f, NumberStyles.HexNumber);
                b.Append(j);
            }
            else
            {
                b.Append('\0');
            }
        }
        k = b.ToString();
        return k;
    }
    public static bool IsNonBreakingSpace(int A_0)
    {
        return A_0 == '\u00a0';
    }
    public static string FormatChar(char A_0)
    {
        return FormatHexPadded((int)A_0, 2);
    }
    public static string FormatCharPadded(char A_0, int A_1)
    {
        return FormatHexPadded((int)A_0, A_1);
    }
    public static string FormatHexPadded(int A_0, int A_1)
    {
        // The inner Format puts the width A_1 into the pattern, and the outer one applies that
        // pattern to A_0.
        return string.Format(string.Format(PdfNamedAction.b("", 1), (object)A_1), (object)A_0);
    }
    public char NormalizeChar(char A_0)
    {
        // The width is twice the byte count, giving two hex digits per byte.
        string f = FormatCharPadded(A_0, this.Source.accu() * 2);
        int[] array = this.Source.accu(f);
        // Only a non-breaking space mapping starts the search for a plain space among the
        // alternatives.
        if (!IsNonBreakingSpace(array[0]))
        {
            return (char)array[0];
        }
        if (array.Length <= 0)
        {
            return (char)array[0];
        }
        for (int j = 0; j < array.Length; j++)
        {
            int num = array[j];
            if (num == '\u0020')
            {
                return (char)num;
            }
        }
        return (char)array[0];
    }
    public char ParseEscapedChar(char A_0)
    {
        string s = this.Source.accz((int)A_0);
        string text = s;
        char result;
        // Unmapped characters become '\0' instead of reaching the hex parse.
        if (!(text != string.Empty))
        {
            result = '\0';
        }
        else
        {
            result = (char)int.Parse(this.Source.accz((int)A_0), NumberStyles.HexNumber);
        }
        return result;
    }
    public string ExpandCharMapping(char A_0)
    {
        // One character can map to several hex strings; each becomes one output char, and empty
        // entries become '\0'.
        string[] array = this.Source.accu((int)A_0);
        StringBuilder stringBuilder = new StringBuilder(array.Length);
        string[] array2 = array;
        for (int j = 0; j < array2.Length; j++)
        {
            string text = array2[j];
            string text2 = text;
            if (text2 != string.Empty)
            {
                stringBuilder.Append((char)int.Parse(text, NumberStyles.HexNumber));
            }
            else
            {
                stringBuilder.Append('\0');
            }
        }
        return stringBuilder.ToString();
    }
}
