/*
 * Turns XML attribute values into list and picture settings for a document. ParseListPatternType
 * maps an attribute string to a list pattern through a static lookup table built on first use, and
 * NormalizeListLevels then derives a list style's type from the patterns of its levels.
 * ReadPictureElement walks a picture element with an XmlReader, reads its id and style through the
 * two attribute readers, and loads each image. It then sizes the image through ApplyPictureSize
 * and ParseLength and registers it under the bullet id. LoadDocument and ReadStreamContent each
 * rewind the stream and open a fresh reader, the first to read styles and the second to hand each
 * matching element to ReadDocDefaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Lookup from attribute text to a position in the switch of ParseListPatternType; it is
    /// static, so every reader instance shares it, and it stays null until the first non-null value
    /// is parsed.
    /// </summary>
    private static Dictionary<string, int> listPatternTypeIndexes;

    /// <summary>
    /// Resolves a pattern in two steps: the string is looked up to get an index, and the switch
    /// turns that index into the enum member. A value mapped to index 2, for example, comes back as
    /// UpRoman, while any value that is not a key falls through to Bullet.
    /// </summary>
    private WelriTec.Documents.ListPatternType ParseListPatternType(string value)
    {
        // A missing attribute is treated the same as an unrecognised one and yields the bullet
        // pattern.
        if (value == null)
        {
            return WelriTec.Documents.ListPatternType.Bullet;
        }

        // The table is filled once and then reused; it is only published to the static field after
        // all 32 entries are added.
        if (listPatternTypeIndexes == null)
        {
            // Capacity 32 matches the number of entries, so the dictionary does not grow while it
            // is filled.
            Dictionary<string, int> map = new Dictionary<string, int>(32);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 0);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 1);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 2);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 3);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 4);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 5);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 6);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 7);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 8);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 9);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 10);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 11);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 12);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 13);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 14);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 15);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 16);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 17);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 18);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 19);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 20);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 21);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 22);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 23);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 24);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 25);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 26);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 27);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 28);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 29);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 30);
            map.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 4), 31);
            listPatternTypeIndexes = map;
        }

        int index;
        // The indexes 0 to 31 must stay in step with the case labels below; an index with no case
        // label would also end in Bullet.
        if (listPatternTypeIndexes.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    return WelriTec.Documents.ListPatternType.None;
                case 1:
                    return WelriTec.Documents.ListPatternType.Arabic;
                case 2:
                    return WelriTec.Documents.ListPatternType.UpRoman;
                case 3:
                    return WelriTec.Documents.ListPatternType.LowRoman;
                case 4:
                    return WelriTec.Documents.ListPatternType.UpLetter;
                case 5:
                    return WelriTec.Documents.ListPatternType.LowLetter;
                case 6:
                    return WelriTec.Documents.ListPatternType.Ordinal;
                case 7:
                    return WelriTec.Documents.ListPatternType.OrdinalText;
                case 8:
                    return WelriTec.Documents.ListPatternType.LeadingZero;
                case 9:
                    return WelriTec.Documents.ListPatternType.CardinalText;
                case 10:
                    return WelriTec.Documents.ListPatternType.AiueoFullWidth;
                case 11:
                    return WelriTec.Documents.ListPatternType.Special;
                case 12:
                    return WelriTec.Documents.ListPatternType.ChineseLegalSimplified;
                case 13:
                    return WelriTec.Documents.ListPatternType.ChineseCountingThousand;
                case 14:
                    return WelriTec.Documents.ListPatternType.IdeographTraditional;
                case 15:
                    return WelriTec.Documents.ListPatternType.IdeographZodiac;
                case 16:
                    return WelriTec.Documents.ListPatternType.IdeographZodiacTraditional;
                case 17:
                    return WelriTec.Documents.ListPatternType.TaiwaneseCounting;
                case 18:
                    return WelriTec.Documents.ListPatternType.IdeographLegalTraditional;
                case 19:
                    return WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand;
                case 20:
                    return WelriTec.Documents.ListPatternType.TaiwaneseDigital;
                case 21:
                    return WelriTec.Documents.ListPatternType.ChineseCounting;
                case 22:
                    return WelriTec.Documents.ListPatternType.JapaneseCounting;
                case 23:
                    return WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand;
                case 24:
                    return WelriTec.Documents.ListPatternType.JapaneseLegal;
                case 25:
                    return WelriTec.Documents.ListPatternType.DecimalEnclosedCircle;
                case 26:
                    return WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop;
                case 27:
                    return WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese;
                case 28:
                    return WelriTec.Documents.ListPatternType.KoreanCounting;
                case 29:
                    return WelriTec.Documents.ListPatternType.KoreanDigital;
                case 30:
                    return WelriTec.Documents.ListPatternType.KoreanDigital2;
                case 31:
                    return WelriTec.Documents.ListPatternType.KoreanLegal;
            }
        }
        return WelriTec.Documents.ListPatternType.Bullet;
    }

    /// <summary>
    /// Leaves ListType untouched when Levels is null. Otherwise it starts from Bulleted and
    /// switches to Numbered at the first level whose pattern is not Bullet, so levels of Bullet,
    /// Bullet, Arabic give Numbered, and an empty level collection stays Bulleted.
    /// </summary>
    private void NormalizeListLevels(WelriTec.Documents.ListStyle listStyle)
    {
        if (listStyle.Levels != null)
        {
            listStyle.ListType = WelriTec.Documents.ListType.Bulleted;
            foreach (WelriTec.Documents.ListLevel level in listStyle.Levels)
            {
                if (level.PatternType != WelriTec.Documents.ListPatternType.Bullet)
                {
                    listStyle.ListType = WelriTec.Documents.ListType.Numbered;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Appending a new GUID gives each call a distinct name even for list styles built from
    /// identical content.
    /// </summary>
    private void GenerateListStyleName(WelriTec.Documents.ListStyle listStyle)
    {
        listStyle.Name = Spire.CompoundFile.Doc.ClipboardData.b("", 4) + Guid.NewGuid().ToString();
    }

    private void ReadPictureElement(System.Xml.XmlReader reader)
    {
        // The bullet id is taken from the element the reader is on before it moves; a missing
        // attribute comes back as null.
        string bulletId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 7), Spire.CompoundFile.Doc.ClipboardData.b("", 7));
        if (reader.ReadToFollowing(Spire.CompoundFile.Doc.ClipboardData.b("", 7), Spire.CompoundFile.Doc.ClipboardData.b("", 7)))
        {
            // ReadNamedAttribute throws XmlException unless the reader now sits on the expected
            // element, so the style must be read before the reader advances past it.
            string style = ReadNamedAttribute(reader);
            reader.Read();
            SkipWhitespace(reader);

            // Scans the child nodes until the closing element's local name or the end of input, so
            // a truncated document ends the loop instead of reading forever.
            while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 7) && !reader.EOF)
            {
                // Whitespace, text and other non-element nodes are stepped over without being
                // inspected.
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Read();
                    SkipWhitespace(reader);
                    continue;
                }

                if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
                {
                    string imageId = ReadRequiredAttribute(reader);

                    // A missing or empty image id ends the whole picture read at once, so later
                    // children are never visited.
                    if (imageId == null || imageId.Length == 0)
                    {
                        return;
                    }

                    WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(document);
                    // The picture is loaded and sized before the checks below, so the size is
                    // applied even when the picture is then discarded.
                    LoadPicture(picture, imageId, false, true);
                    ApplyPictureSize(picture, style);

                    // Pictures without an image, or with an empty bullet id, are dropped and end
                    // the read; only a picture that passes both checks is stored under its bullet
                    // id.
                    if (bulletId == string.Empty || picture.Image == null)
                    {
                        return;
                    }
                    GetPictures().Add(bulletId, picture);
                }

                reader.Read();
                SkipWhitespace(reader);
            }
        }
    }

    /// <summary>
    /// Strips a marker from the whole style, then handles each semicolon-separated part on its own.
    /// A part with the first prefix sets Width and a part with the second sets Height, each parsed
    /// through ParseLength; other parts are ignored.
    /// </summary>
    private void ApplyPictureSize(WelriTec.Fields.DocPicture picture, string style)
    {
        style = style.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 19), string.Empty);
        foreach (string part in style.Split(';'))
        {
            string value = part;
            if (value.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 19)))
            {
                value = value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 19), string.Empty);
                picture.Width = ParseLength(value);
            }
            else if (value.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 19)))
            {
                value = value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 19), string.Empty);
                picture.Height = ParseLength(value);
            }
        }
    }

    private float ParseLength(string value)
    {
        // A value with this suffix is read as a whole number, so a fractional figure such as 1.5
        // makes int.Parse throw FormatException.
        if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 7)))
        {
            int letter = int.Parse(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 7), string.Empty));
            // The integer is passed to the converter together with the inch and point units, and
            // the double result is narrowed to float for the picture's size properties.
            return (float)UnitConverter3.iqx().iqy((double)letter, Spire.Layouting.PrintUnits.Inch, Spire.Layouting.PrintUnits.Point);
        }
        // Any other value has a marker removed and its parsing is left to ParseLength2.
        value = value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 7), string.Empty);
        return ParseLength2(value);
    }

    /// <summary>
    /// Guards the reader position and throws XmlException when the current element has another
    /// local name; otherwise it returns the namespace-qualified attribute, or null when that
    /// attribute is absent.
    /// </summary>
    private string ReadRequiredAttribute(System.Xml.XmlReader reader)
    {
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 18))
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        return reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 18), Spire.CompoundFile.Doc.ClipboardData.b("", 18));
    }

    /// <summary>
    /// Same guard as ReadRequiredAttribute, but the attribute is looked up by local name alone,
    /// without a namespace.
    /// </summary>
    private string ReadNamedAttribute(System.Xml.XmlReader reader)
    {
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 5))
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
        return reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 5));
    }

    /// <summary>
    /// The stream must be seekable, because the position is reset before reading; a non-seekable
    /// stream throws NotSupportedException here.
    /// </summary>
    private void LoadDocument(System.IO.Stream stream)
    {
        //Set to begin position
        stream.Position = 0;
        // The reader is kept in the shared field and closed once ReadStyles returns, so that field
        // must not be used afterwards.
        xmlReader = TextFormatHelpers.OpenXmlReader(stream);
        ReadStyles(xmlReader);
        xmlReader.Close();
    }

    private void ReadStreamContent(System.IO.Stream stream)
    {
        System.Xml.XmlReader reader = null;

        stream.Position = 0;
        reader = TextFormatHelpers.OpenXmlReader(stream);

        // Each call of ReadDocDefaults leaves the reader where the next search for a matching
        // element begins, so every match in the stream is handed over in document order.
        if (reader.ReadToFollowing(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16)))
        {
            do
            {
                ReadDocDefaults(reader);
            }
            while (reader.ReadToFollowing(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16)));
        }
        // This reader is local and separate from the field, so closing it leaves the shared reader
        // untouched.
        reader.Close();
    }
}
