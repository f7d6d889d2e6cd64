/*
 * Writes one font-table entry as XML through the shared xmlWriter. It writes an outer element with
 * one attribute taken from A_0.ᜁ(), then a child element for each of keys 1 through 6 that A_0
 * reports present, plus one child written when A_0.ᜂ() is false, and finally the embedded OpenType
 * fonts. Byte arrays become two hex characters per byte through FormatBytes, which can read a
 * window of bytes backwards. Each embedded font is written into a MemoryStream, its bytes are
 * stored through doq() under a name from NextFontName, and an element that references that name is
 * written. The instance counters partCounter and fontCounter keep rising across calls, and only
 * ResetFontCounter rewinds fontCounter.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

using WelriTec;
using WelriTec.Documents;

internal partial class sprọ
{
    // ──────────────────────────────────────────────────────────────────
    //  Font table entry writer
    // ──────────────────────────────────────────────────────────────────
    private void WriteNode(FontDataSource A_0)
    {
        string str;
        sprẉ[] fonts;

        xmlWriter.WriteStartElement(
            BookmarkStart.b("", 15),
            BookmarkStart.b("", 15));

        xmlWriter.WriteAttributeString(
            BookmarkStart.b("", 15),
            BookmarkStart.b("", 15),
            A_0.ᜁ());

        // Key 1 holds a string, and everything from the first occurrence of a marker onward is cut
        // off before the rest is written as a single attribute.
        if (A_0.HasKey(1))
        {
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15));

            str = A_0.ᜍ();
            // When the marker is absent, IndexOf returns -1 and the whole string is kept. When the
            // marker sits at index 0, the result is empty.
            if (str.IndexOf(BookmarkStart.b("", 15)) >= 0)
            {
                str = str.Substring(0,
                    str.IndexOf(BookmarkStart.b("", 15)));
            }

            // This runs after the cut, so only NULs in the kept prefix are replaced. For example,
            // "A\0B" becomes "A;B".
            str = str.Replace('\0', ';');

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                str);

            xmlWriter.WriteEndElement();
        }
        // Key 2's array is written in forward byte order, so a 3-byte array gives a 6-character
        // value.
        if (A_0.HasKey(2))
        {
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                ToHexString(A_0.ᜃ()));

            xmlWriter.WriteEndElement();
        }
        // This element carries no attributes and is written only when ᜂ() returns false.
        if (!A_0.ᜂ())
        {
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15));
            xmlWriter.WriteEndElement();
        }
        // The integer goes through a format string with the invariant culture, so the output does
        // not change with the thread's culture.
        if (A_0.HasKey(3))
        {
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FormatIntWithFormat(A_0.ᜆ()));

            xmlWriter.WriteEndElement();
        }
        if (A_0.HasKey(4))
        {
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FontFamilyName(A_0.ᜅ()));

            xmlWriter.WriteEndElement();
        }
        if (A_0.HasKey(5))
        {
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FontPitchName(A_0.ᜌ()));

            xmlWriter.WriteEndElement();
        }
        // Key 6's array is written as six 4-byte groups at offsets 0, 4, 8, 12, 16 and 20, each
        // read in reverse. Bytes 01 02 03 04 at offset 0 become "04030201". The array needs at
        // least 24 bytes, or FormatBytes indexes past its end.
        if (A_0.HasKey(6))
        {
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FormatBytes(A_0.ᜈ(), 0, 4, true));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FormatBytes(A_0.ᜈ(), 4, 4, true));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FormatBytes(A_0.ᜈ(), 8, 4, true));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FormatBytes(A_0.ᜈ(), 12, 4, true));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FormatBytes(A_0.ᜈ(), 16, 4, true));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 15),
                BookmarkStart.b("", 15),
                FormatBytes(A_0.ᜈ(), 20, 4, true));

            xmlWriter.WriteEndElement();
        }

        // Only OpenType-format fonts are requested. A null result writes no font entries, and the
        // outer element is still closed below.
        fonts = A_0.ᜀ(EmbeddedFontFormat.OpenType);

        if (fonts != null)
        {
            WriteFontList(fonts);
        }

        xmlWriter.WriteEndElement();
    }

    // ──────────────────────────────────────────────────────────────────
    //  Integer formatters
    // ──────────────────────────────────────────────────────────────────
    private string FormatInt(int A_0)
    {
        // The invariant culture gives plain digits with no grouping, so 1234 becomes "1234".
        return A_0.ToString(CultureInfo.InvariantCulture);
    }

    private string FormatIntWithFormat(int A_0)
    {
        return A_0.ToString(BookmarkStart.b("", 7), CultureInfo.InvariantCulture);
    }

    // ──────────────────────────────────────────────────────────────────
    //  Byte[] → hex string (2 chars per byte)
    // ──────────────────────────────────────────────────────────────────
    private string ToHexString(byte[] A_0)
    {
        // This reads the whole array in forward order. A null array throws when Length is read.
        return FormatBytes(A_0, 0, A_0.Length, false);
    }

    private string FormatBytes(byte[] A_0, int A_1, int A_2, bool A_3)
    {
        StringBuilder a;
        int num;
        int b;

        // Each byte becomes exactly two characters, so the final length is known in advance.
        a = new StringBuilder(A_2 * 2);

        // When A_3 is true, the index starts at the last byte of the window and steps backwards.
        // With A_1=4 and A_2=4 it reads indexes 7, 6, 5, 4. Otherwise it reads A_1 up to
        // A_1+A_2-1.
        if (A_3)
        {
            num = -1;
            A_1 = A_1 + A_2 - 1;
        }
        else
        {
            num = 1;
        }
        // When A_2 is zero, the result is an empty string and the array is never read.
        for (b = 0; b < A_2; b++)
        {
            a.Append(ToHexPair(A_0[A_1]));
            A_1 += num;
        }
        return a.ToString();
    }

    private char[] ToHexPair(byte A_0)
    {
        char[] a = new char[2];
        // The high nibble comes first, so 0xA5 maps to HexDigits[10] and then HexDigits[5].
        // HexDigits needs at least 16 entries.
        a[0] = HexDigits[(A_0 >> 4) & 0x0F];
        a[1] = HexDigits[A_0 & 0x0F];
        return a;
    }

    // ──────────────────────────────────────────────────────────────────
    //  Enum-to-string mappers
    // ──────────────────────────────────────────────────────────────────

    private string FontFamilyName(FontFamily A_0)
    {
        // returns the corresponding attribute value string
        switch (A_0)
        {
        // A value outside the five named families falls to the default branch instead of throwing.
        case FontFamily.Roman:
            return BookmarkStart.b("", 0);
        case FontFamily.Swiss:
            return BookmarkStart.b("", 0);
        case FontFamily.Decorative:
            return BookmarkStart.b("", 0);
        case FontFamily.Modern:
            return BookmarkStart.b("", 0);
        case FontFamily.Script:
            return BookmarkStart.b("", 0);
        default:
            return BookmarkStart.b("", 0);
        }
    }

    private string FontPitchName(FontPitch A_0)
    {
        switch (A_0)
        {
        // An unlisted pitch likewise falls to the default branch and does not throw.
        case FontPitch.Fixed:
            return BookmarkStart.b("", 14);
        case FontPitch.Variable:
            return BookmarkStart.b("", 14);
        default:
            return BookmarkStart.b("", 14);
        }
    }

    private string EmbeddedFontStyleName(EmbeddedFontStyle A_0)
    {
        switch (A_0)
        {
        // Unlike the other mappers, an unlisted style throws ArgumentException. Because the caller
        // stores the font bytes before calling this, that data has already been added when the
        // exception surfaces.
        case EmbeddedFontStyle.Regular:
            return BookmarkStart.b("", 6);
        case EmbeddedFontStyle.Bold:
            return BookmarkStart.b("", 6);
        case EmbeddedFontStyle.Italic:
            return BookmarkStart.b("", 6);
        case EmbeddedFontStyle.BoldItalic:
            return BookmarkStart.b("", 6);
        default:
            throw new ArgumentException(BookmarkStart.b("", 6));
        }
    }

    // ──────────────────────────────────────────────────────────────────
    //  Embedded font list writer (sprẉ[])
    // ──────────────────────────────────────────────────────────────────
    private void WriteFontList(sprẉ[] A_0)
    {
        string relId;

        // Null entries are skipped and do not use up a partCounter value.
        foreach (sprẉ ẉ in A_0)
        {
            if (ẉ == null)
            {
                continue;
            }
            // partCounter is post-incremented, so the first font uses the counter's current value
            // and each later font the next one. The number sits between two constant pieces.
            relId = BookmarkStart.b("", 1) + FormatInt(partCounter++)
                    + BookmarkStart.b("", 1);

            WriteEmbeddedFont(ẉ, relId);
        }
    }

    // ──────────────────────────────────────────────────────────────────
    //  Single embedded font writer: obfuscate the font data into a
    //  memory stream, store it as a named part and write its reference
    // ──────────────────────────────────────────────────────────────────
    private void WriteEmbeddedFont(sprẉ A_0, string A_1)
    {
        MemoryStream memoryStream;
        string fileName;
        string outerFile;

        // The finally block below disposes the stream even if writing throws.
        memoryStream = new MemoryStream();
        try
        {
            // The name is taken first, so fontCounter advances even if the writing step below
            // fails.
            fileName = NextFontName();
            // The sprṙ helper fills memoryStream from A_0 and returns a string, which is written
            // as the last attribute.
            outerFile = sprṙ.ObfuscateFont(A_0, memoryStream);

            // ToArray returns a new array, so the stored bytes remain usable after the stream is
            // disposed.
            doq().Add(fileName, memoryStream.ToArray());

            // The element's local name comes from the font's style, with a constant prefix and
            // namespace.
            xmlWriter.WriteStartElement(
                BookmarkStart.b("", 3),
                EmbeddedFontStyleName(A_0.ᜇ()),
                BookmarkStart.b("", 3));

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 3),
                BookmarkStart.b("", 3),
                BookmarkStart.b("", 3),
                fileName);

            // This extra attribute, which has a constant value, is added only when ᜆ() returns
            // true.
            if (A_0.ᜆ())
            {
                xmlWriter.WriteAttributeString(
                    BookmarkStart.b("", 3),
                    BookmarkStart.b("", 3),
                    BookmarkStart.b("", 3),
                    BookmarkStart.b("", 3));
            }

            xmlWriter.WriteAttributeString(
                BookmarkStart.b("", 3),
                BookmarkStart.b("", 3),
                BookmarkStart.b("", 3),
                outerFile);

            xmlWriter.WriteEndElement();
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
    }

    // ──────────────────────────────────────────────────────────────────
    //  Name counters / formatters
    // ──────────────────────────────────────────────────────────────────
    private void ResetFontCounter()
    {
        // Setting the counter to zero means the next NextFontName call formats the number 1.
        fontCounter = 0;
    }

    private string NextFontName()
    {
        // Pre-increment makes the first name after a reset use 1 and the second use 2. Because no
        // format provider is passed, the number is formatted with the current culture.
        return string.Format(
            BookmarkStart.b("", 9),
            ++fontCounter);
    }
}
