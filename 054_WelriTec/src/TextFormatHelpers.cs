/*
 * Converts between dates and spreadsheet-style day serials, copies streams, sorts characters into
 * script categories, sets up XML readers and writers over streams, and maps line-dash and text-box
 * line-style values to and from their string names. The date pair and the name/parse pairs are
 * meant to be used as inverses of each other. The only shared state is the dash-name dictionary
 * that ParseDashName builds on first use and keeps in AlignmentLookup.wbw.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;

internal static class TextFormatHelpers
{
    public static double DateToOADate(DateTime date)
    {
        // Serials below 61 are lowered by one day, e.g. a date whose OA value is 10.25 is returned
        // as 9.25, while 61 and above pass through unchanged.
        double value = date.ToOADate();
        if (value < 61d)
        {
            value--;
        }
        return value;
    }

    public static DateTime OADateToDate(double value)
    {
        // Reverses DateToOADate: 9.25 becomes 10.25 before conversion; an input of exactly 60
        // becomes 61, the same date that an input of 61 gives.
        if (value < 61d)
        {
            value++;
        }
        return DateTime.FromOADate(value);
    }

    public static void CopyStream(Stream source, Stream destination)
    {
        if (source == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 1));
        }
        if (destination == null)
        {
            throw new ArgumentNullException(ClipboardData.b("", 1));
        }
        // Copies from the source's current position to its end in 32 KB chunks; neither stream is
        // rewound or flushed here.
        byte[] buffer = new byte[32768];
        int read;
        // Read returning 0 signals the end of the source, which ends the loop; short reads are
        // fine because only read bytes are written.
        while ((read = source.Read(buffer, 0, 32768)) > 0)
        {
            destination.Write(buffer, 0, read);
        }
    }

    internal static CharacterCategory GetCharacterCategory(char ch)
    {
        // Everything up to U+00FF, Latin-1 included, counts as Ascii, and this test runs first so
        // no later range can override it.
        if (ch <= '\u00FF')
        {
            return CharacterCategory.Ascii;
        }
        // This range ends at U+D7AF, so surrogate code units (U+D800 and up) are not FarEast and
        // fall through to Other.
        if (ch >= '\u2E80' && ch <= '\uD7AF')
        {
            return CharacterCategory.FarEast;
        }
        if (ch >= '\uF900' && ch <= '\uFAFF')
        {
            return CharacterCategory.FarEast;
        }
        if (ch >= '\uFF00' && ch <= '\uFFEF')
        {
            return CharacterCategory.FarEast;
        }
        // The complex-script ranges cover Hebrew through Sinhala and the Hebrew and Arabic
        // presentation forms.
        if (ch >= '\u0590' && ch <= '\u0DFF')
        {
            return CharacterCategory.ComplexScript;
        }
        if (ch >= '\uFB1D' && ch <= '\uFB4F')
        {
            return CharacterCategory.ComplexScript;
        }
        if (ch >= '\uFB50' && ch <= '\uFDFF')
        {
            return CharacterCategory.ComplexScript;
        }
        if (ch >= '\uFE70' && ch <= '\uFEFF')
        {
            return CharacterCategory.ComplexScript;
        }
        return CharacterCategory.Other;
    }

    internal static CharacterCategory GetStringCategory(string text)
    {
        CharacterCategory category = CharacterCategory.Ascii;
        if (string.IsNullOrEmpty(text))
        {
            return category;
        }
        for (int i = 0; i < text.Length; i++)
        {
            category = GetCharacterCategory(text[i]);
            if (category != CharacterCategory.Ascii && category != default(CharacterCategory))
            {
                return category;
            }
        }
        // Reached only when no character decided the result, so this is the last character's
        // category, which is Ascii or the enum's zero value.
        return category;
    }

    internal static bool IsAlphanumeric(char ch)
    {
        if (IsLetter(ch))
        {
            return true;
        }
        return IsDigitChar(ch);
    }

    internal static bool IsLetter(char ch)
    {
        // Only Unicode lowercase and uppercase letters count, so titlecase letters and letters
        // without case, such as CJK ideographs, return false.
        if (char.IsLower(ch))
        {
            return true;
        }
        return char.IsUpper(ch);
    }

    internal static bool IsDigitChar(char ch)
    {
        return char.IsDigit(ch);
    }

    internal static bool IsFarEastChar(char ch)
    {
        // Uses the same three ranges that GetCharacterCategory reports as FarEast; the two methods
        // must change together to stay consistent.
        if (ch >= '\u2E80' && ch <= '\uD7AF')
        {
            return true;
        }
        if (ch >= '\uF900' && ch <= '\uFAFF')
        {
            return true;
        }
        if (ch >= '\uFF00' && ch <= '\uFFEF')
        {
            return true;
        }
        return false;
    }

    public static Stream CopyToMemoryStream(Stream source)
    {
        // Requires a seekable source whose Length fits in an int, because the copy is sized from
        // it and the source is rewound.
        Stream stream = new MemoryStream((int)source.Length);
        long position = source.Position;
        source.Position = 0L;
        CopyStream(source, stream);
        // Both streams end at the source's original position, e.g. a 500-byte source at 100 gives
        // a 500-byte copy positioned at 100, with the source back at 100.
        stream.Position = source.Position = position;
        return stream;
    }

    public static XmlReader CreateXmlReader(Stream stream, bool skipToElement)
    {
        // Always reads from the start of the stream, whatever its current position.
        stream.Position = 0L;
        XmlReader xmlReader = XmlReader.Create(stream);
        if (skipToElement)
        {
            // Skips the XML declaration, whitespace, comments and similar nodes so the reader
            // starts on the root element.
            while (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
            }
        }
        return xmlReader;
    }

    public static XmlReader OpenXmlReader(Stream stream)
    {
        return CreateXmlReader(stream, true);
    }

    public static XmlWriter CreateXmlWriter(Stream stream, Encoding encoding)
    {
        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        // Only the encoding is set; every other setting keeps its XmlWriterSettings default.
        xmlWriterSettings.Encoding = encoding;
        return XmlWriter.Create(stream, xmlWriterSettings);
    }

    public static XmlWriter CreateTextXmlWriter(TextWriter writer)
    {
        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        // With a TextWriter target the text writer's own encoding applies, since no encoding is
        // set here.
        return XmlWriter.Create(writer, xmlWriterSettings);
    }

    public static XmlWriter CreateIndentedXmlWriter(TextWriter writer, bool indent)
    {
        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        xmlWriterSettings.Indent = indent;
        return XmlWriter.Create(writer, xmlWriterSettings);
    }

    public static MemoryStream ReadXmlToStream(XmlReader reader)
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlWriter xmlWriter = CreateXmlWriter(memoryStream, Encoding.UTF8);
        // Copies the reader's current node and its content without adding default attributes.
        xmlWriter.WriteNode(reader, false);
        // The writer is flushed but not closed, so the stream stays open; its position is left
        // after the written data, so callers must rewind before reading.
        xmlWriter.Flush();
        return memoryStream;
    }

    internal static string GetDashName(LineDashing dashing)
    {
        switch (dashing)
        {
            case LineDashing.Dot:
                return ClipboardData.b("", 8);
            case LineDashing.DashDot:
            case LineDashing.DashDotDot:
            case LineDashing.DotGEL:
                // DashDot, DashDotDot and DotGEL have no name, as do Solid and any other value
                // through the default case.
                return null;
            case LineDashing.DashGEL:
                return ClipboardData.b("", 8);
            case LineDashing.LongDashGEL:
                return ClipboardData.b("", 8);
            case LineDashing.DashDotGEL:
                return ClipboardData.b("", 8);
            case LineDashing.LongDashDotGEL:
                return ClipboardData.b("", 8);
            case LineDashing.LongDashDotDotGEL:
                return ClipboardData.b("", 8);
            default:
                return null;
        }
    }

    internal static LineDashing ParseDashName(string name)
    {
        if (name == null)
        {
            return LineDashing.Solid;
        }
        // The name-to-index table is built only on the first call and reused from then on.
        if (AlignmentLookup.wbw == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(ClipboardData.b("", 7), 0);
            dictionary.Add(ClipboardData.b("", 7), 1);
            dictionary.Add(ClipboardData.b("", 7), 2);
            dictionary.Add(ClipboardData.b("", 7), 3);
            dictionary.Add(ClipboardData.b("", 7), 4);
            dictionary.Add(ClipboardData.b("", 7), 5);
            dictionary.Add(ClipboardData.b("", 7), 6);
            AlignmentLookup.wbw = dictionary;
        }
        int index;
        if (!AlignmentLookup.wbw.TryGetValue(name, out index))
        {
            // Unknown names fall back to Solid, as null does above.
            return LineDashing.Solid;
        }
        switch (index)
        {
            // Two of the seven names share the result Dot.
            case 0:
            case 1:
                return LineDashing.Dot;
            case 2:
                return LineDashing.DashGEL;
            case 3:
                return LineDashing.DashDot;
            case 4:
                return LineDashing.LongDashGEL;
            case 5:
                return LineDashing.LongDashDotGEL;
            case 6:
                return LineDashing.LongDashDotDotGEL;
            default:
                return LineDashing.Solid;
        }
    }

    internal static string GetLineStyleName(TextBoxLineStyle style)
    {
        switch (style)
        {
            case TextBoxLineStyle.Double:
                return ClipboardData.b("", 7);
            case TextBoxLineStyle.ThickThin:
                return ClipboardData.b("", 7);
            case TextBoxLineStyle.ThinThick:
                return ClipboardData.b("", 7);
            case TextBoxLineStyle.Triple:
                return ClipboardData.b("", 7);
            default:
                return null;
        }
    }

    internal static TextBoxLineStyle ParseLineStyleName(string name)
    {
        if (name == null)
        {
            return TextBoxLineStyle.Simple;
        }
        // Names are compared in order with ordinal, case-sensitive equality; null or an unmatched
        // name gives Simple.
        if (name == ClipboardData.b("", 14))
        {
            return TextBoxLineStyle.Double;
        }
        if (name == ClipboardData.b("", 14))
        {
            return TextBoxLineStyle.ThinThick;
        }
        if (name == ClipboardData.b("", 14))
        {
            return TextBoxLineStyle.ThickThin;
        }
        if (name == ClipboardData.b("", 14))
        {
            return TextBoxLineStyle.Triple;
        }
        return TextBoxLineStyle.Simple;
    }

    internal static BorderStyle ToBorderStyle(TextBoxLineStyle style)
    {
        // Each of the five text-box styles maps to one border style; any other value gives None.
        switch (style)
        {
            case TextBoxLineStyle.Simple:
                return BorderStyle.Single;
            case TextBoxLineStyle.Double:
                return BorderStyle.Double;
            case TextBoxLineStyle.ThickThin:
                return BorderStyle.ThickThinMediumGap;
            case TextBoxLineStyle.ThinThick:
                return BorderStyle.ThinThickMediumGap;
            case TextBoxLineStyle.Triple:
                return BorderStyle.Triple;
            default:
                return BorderStyle.None;
        }
    }
}
