/*
 * Reads section layout from XML into a Section's SectionFormat: column layout, page margins, page
 * size and orientation, and the break type, while Load opens the root element and passes control
 * to ReadSettings. Each section reader picks its target the same way, using SectPr, or the object
 * returned by SectPr.FormatRevision.ᜀ() when inHeading is set. Whole-number attribute values are
 * divided by 20, turning twips into points. ReadSectionProperties chooses between ReadEqualColumns
 * and ReadColumnList based on IsPlainSection. The methods share the class fields inHeading,
 * namespaceUris, document and lastSpacing.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Xml;

internal partial class sprἱ : IDisposable
{
    private void ReadSectionProperties(XmlReader reader, Section section)
    {
        SectionFormat format = section.SectPr;
        // With inHeading set, changes go to the object from FormatRevision.ᜀ() rather than to
        // SectPr itself, so that object must be a SectionFormat; otherwise the 'as' cast leaves
        // format null.
        if (inHeading) { format = section.SectPr.FormatRevision.ᜀ() as SectionFormat; }
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 19), namespaceUris[WelriTec.BookmarkStart.b("", 19)]);
        if (value == WelriTec.BookmarkStart.b("", 19))
        {
            format.ᜄ(true);
        }
        // The two branches do not combine: a plain section is read only as equal columns, and any
        // other section only as an explicit column list.
        if (IsPlainSection(reader))
        {
            format.ᜆ(true); ReadEqualColumns(reader, section);
            return;
        }
        format.ᜆ(false);
        ReadColumnList(reader, section);
    }
    /// <summary>
    /// Returns false when the attribute equals any of the three compared strings, and true in every
    /// other case, including when the attribute is absent (null).
    /// </summary>
    private bool IsPlainSection(XmlReader reader)
    {
        string attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), namespaceUris[WelriTec.BookmarkStart.b("", 1)]);
        if (attribute == WelriTec.BookmarkStart.b("", 1))
        {
            return false;
        }
        if (attribute == WelriTec.BookmarkStart.b("", 1))
        {
            return false;
        }
        if (attribute == WelriTec.BookmarkStart.b("", 1))
        {
            return false;
        }
        return true;
    }
    private void ReadEqualColumns(XmlReader reader, Section section)
    {
        SectionFormat format = section.SectPr;
        if (inHeading) { format = section.SectPr.FormatRevision.ᜀ() as SectionFormat; }
        // Values from the format are in points and are multiplied by 20 so the column width is
        // worked out in twips.
        float thisLineWidth = format.ᜁ() * 20f;
        float thisLineleftIndentTwips = format.ᜌ().Left * 20f;
        float thisLineRightIndentTwips = format.ᜌ().Right * 20f;
        float thisLineSpaceTwips = 0f;
        float columnWidth = 0f;
        // The column count defaults to 1 when the attribute is missing; int.Parse throws on a
        // value that is not an integer.
        int i = 1;
        string attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), namespaceUris[WelriTec.BookmarkStart.b("", 15)]);
        if (attribute != null)
        {
            i = int.Parse(attribute);
        }
        if (reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), namespaceUris[WelriTec.BookmarkStart.b("", 15)]) != null)
        {
            thisLineSpaceTwips = ᜭ(reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), namespaceUris[WelriTec.BookmarkStart.b("", 15)]));
            format.ᜊ(FloatComparer.ᜀ(thisLineSpaceTwips, 0));
        }
        float gutterTwips = format.ᜌ().Gutter * 20f;
        // Example: ᜁ() of 612, left and right of 72, a gutter of 0, a spacing of 720 twips and 2
        // columns gives (12240 - 1440 - 1440 - 720 - 0) / 2 = 4320 twips, stored as a width of
        // 216.
        columnWidth = (thisLineWidth - thisLineleftIndentTwips - thisLineRightIndentTwips - thisLineSpaceTwips * (float)(i - 1) - gutterTwips) / (float)i;
        // If columns already exist and no count attribute was given, the existing list is kept and
        // nothing is added.
        if (format.ᜋ().Count > 0)
        {
            if (string.IsNullOrEmpty(attribute))
            {
                return;
            }
            format.ᜋ().ᜁ();
        }
        // Every column gets the same width and spacing, converted back to points. A count of zero
        // or less adds no columns.
        for (int j = 0; j < i; j++)
        {
            Column item = new Column(document)
            {
                Space = thisLineSpaceTwips / 20f,
                Width = columnWidth / 20f
            };
            format.ᜋ().Add(item);
        }
    }
    private void ReadColumnList(XmlReader reader, Section section)
    {
        // A self-closing element has no child columns to read.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string name = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        SectionFormat format = section.SectPr;
        if (inHeading) { format = section.SectPr.FormatRevision.ᜀ() as SectionFormat; }
        bool columnsCleared = false;
        // The loop runs until the reader reaches a node with the starting element's local name
        // again, or the end of input.
        while (reader.LocalName != name && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if (reader.LocalName == WelriTec.BookmarkStart.b("", 11))
                {
                    // float.MaxValue marks an attribute as not given, so the Column keeps the
                    // value it got from its constructor.
                    float thisLineSpace = float.MaxValue;
                    float thisLineWidth = float.MaxValue;
                    if (reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), namespaceUris[WelriTec.BookmarkStart.b("", 11)]) != null)
                    {
                        thisLineSpace = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), namespaceUris[WelriTec.BookmarkStart.b("", 11)]));
                    }
                    if (reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), namespaceUris[WelriTec.BookmarkStart.b("", 11)]) != null)
                    {
                        thisLineWidth = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), namespaceUris[WelriTec.BookmarkStart.b("", 11)]));
                    }
                    Column thisLineCol = new Column(document);
                    if (thisLineSpace != float.MaxValue)
                    {
                        thisLineCol.Space = thisLineSpace / 20f;
                    }
                    if (thisLineWidth != float.MaxValue)
                    {
                        thisLineCol.Width = thisLineWidth / 20f;
                    }
                    // The flag ensures ᜁ() is called on the existing list at most once, before the
                    // first new column, so later columns are appended after it.
                    if (format.ᜋ().Count > 0 && !columnsCleared)
                    {
                        format.ᜋ().ᜁ();
                    }
                    columnsCleared = true;
                    format.ᜋ().Add(thisLineCol);
                }
                reader.Read();
            }
            SkipToElement(reader);
        }
    }
    private void ReadPageMargins(XmlReader reader, Section section)
    {
        SectionFormat format = section.SectPr;
        if (inHeading) { format = section.SectPr.FormatRevision.ᜀ() as SectionFormat; }
        // ReadTwips returns float.MinValue for a missing attribute, so only the margins that are
        // present overwrite the current values.
        float top = ReadTwips(reader, WelriTec.BookmarkStart.b("", 2));
        if (top != float.MinValue)
        {
            format.ᜌ().Top = top;
        }
        float right = ReadTwips(reader, WelriTec.BookmarkStart.b("", 2));
        if (right != float.MinValue)
        {
            format.ᜌ().Right = right;
        }
        float bottom = ReadTwips(reader, WelriTec.BookmarkStart.b("", 2));
        if (bottom != float.MinValue)
        {
            format.ᜌ().Bottom = bottom;
        }
        float left = ReadTwips(reader, WelriTec.BookmarkStart.b("", 2));
        if (left != float.MinValue)
        {
            format.ᜌ().Left = left;
        }
        // lastSpacing is reset to 0 when the attribute is missing, so a value from an earlier
        // section does not carry over.
        float spacing = ReadTwips(reader, WelriTec.BookmarkStart.b("", 2));
        if (spacing == float.MinValue)
        {
            lastSpacing = 0f;
        }
        else
        {
            format.ᜀ(spacing);
            lastSpacing = spacing;
        }
        float firstDistance = ReadTwips(reader, WelriTec.BookmarkStart.b("", 2));
        // These two reads are compared with -1 because, for the names ReadTwips treats specially,
        // -1 is what it returns when the attribute is absent.
        if (firstDistance != -1f)
        {
            format.ᜄ(firstDistance);
        }
        float secondDistance = ReadTwips(reader, WelriTec.BookmarkStart.b("", 2));
        if (secondDistance != -1f)
        {
            format.ᜊ(secondDistance);
        }
    }
    private float ReadTwips(XmlReader reader, string name)
    {
        // The two names checked here use -1 instead of float.MinValue as their value for a missing
        // attribute.
        float result = 0f;
        if (name == WelriTec.BookmarkStart.b("", 18) || name == WelriTec.BookmarkStart.b("", 18))
        {
            result = -1f;
        }
        string attribute = reader.GetAttribute(name, namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
        if (string.IsNullOrEmpty(attribute))
        {
            if (result != -1f)
            {
                return float.MinValue;
            }
            return result;
        }
        // A value that ends with the suffix is parsed with the suffix removed and is not divided
        // by 20.
        if (attribute.EndsWith(WelriTec.BookmarkStart.b("", 18)))
        {
            return float.Parse(attribute.Replace(WelriTec.BookmarkStart.b("", 18), string.Empty), System.Globalization.CultureInfo.InvariantCulture);
        }
        // A plain number is taken as twips: "1440" becomes 72. The invariant culture means the
        // decimal separator is always '.', whatever the current locale.
        result = float.Parse(attribute, System.Globalization.CultureInfo.InvariantCulture) / 20f;
        return result;
    }
    private void ReadPageOrientation(XmlReader reader, Section section)
    {
        SectionFormat format = section.SectPr;
        if (inHeading) { format = section.SectPr.FormatRevision.ᜀ() as SectionFormat; }
        float pageHeight = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
        float pageWidth = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
        format.ᜇ(pageWidth);
        format.ᜈ(pageHeight);
        string text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
        // The second call passes an orientation taken from the dimensions. For example, a width of
        // 842 and a height of 595 gives Landscape, whatever the attribute said.
        format.ᜀ(text == WelriTec.BookmarkStart.b("", 18) ? PageOrientation.Landscape : PageOrientation.Portrait);
        format.ᜀ(pageWidth > pageHeight ? PageOrientation.Landscape : PageOrientation.Portrait);
    }
    private void ReadSectionBreak(Section section, string value)
    {
        SectionFormat format = section.SectPr;
        if (inHeading) { format = section.SectPr.FormatRevision.ᜀ() as SectionFormat; }
        // Any value that matches none of the four strings, including null, gives NoBreak.
        if (value == WelriTec.BookmarkStart.b("", 3))
        {
            format.ᜀ(SectionBreakType.NewColumn);
        }
        else if (value == WelriTec.BookmarkStart.b("", 3))
        {
            format.ᜀ(SectionBreakType.NewPage);
        }
        else if (value == WelriTec.BookmarkStart.b("", 3))
        {
            format.ᜀ(SectionBreakType.EvenPage);
        }
        else if (value == WelriTec.BookmarkStart.b("", 3))
        {
            format.ᜀ(SectionBreakType.Oddpage);
        }
        else
        {
            format.ᜀ(SectionBreakType.NoBreak);
        }
    }
    private void Load(Stream stream)
    {
        XmlReader xmlReader = null;
        // Rewinding means the stream must be seekable; setting Position on a non-seekable stream
        // throws NotSupportedException.
        stream.Position = 0L;
        xmlReader = XmlReaderFactory.ᜀ(stream);
        if (xmlReader == null)
        {
            throw new Exception(WelriTec.BookmarkStart.b("", 4));
        }
        // Skips the declaration, whitespace and comments so the first element can be checked as
        // the root.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        string name = xmlReader.LocalName;
        // Only two root names are accepted; any other root throws, and the name that was found is
        // appended to the message.
        if (xmlReader.LocalName != WelriTec.BookmarkStart.b("", 4) && xmlReader.LocalName != WelriTec.BookmarkStart.b("", 4))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("", 4) + xmlReader.LocalName);
        }
        // An empty root means there are no settings, so nothing is read and no namespace is
        // entered.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        // EnterNamespace and PopNamespace surround ReadSettings, which is given the root name.
        EnterNamespace(xmlReader, WelriTec.BookmarkStart.b("", 4));
        xmlReader.Read();
        ReadSettings(xmlReader, name);
        PopNamespace();
    }
}
