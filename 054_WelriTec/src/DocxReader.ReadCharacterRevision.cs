/*
 * Reads WordprocessingML formatting attributes from an XmlReader positioned on an element and
 * applies them to the document's format objects: character-format revisions, borders and text
 * shading. ReadCharacterRevision attaches a revision record to a character format and fills that
 * record's own CharacterFormat from the element's children through ReadCharacterFormat. ReadBorder
 * copies size, style, spacing, color and shadow onto a Border. It maps style names through
 * ParseBorderStyle and LookupBorderStyle, which share a name-to-index table built on first use and
 * kept in LookupTables. ReadTextBackground sets a character format's texture style and background
 * color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    private void ReadCharacterRevision(XmlReader reader, CharacterFormat charFormat)
    {
        // The flag goes on the existing format, while the revision's properties are read into the
        // separate newCharFormat below, so charFormat's own values stay untouched.
        charFormat.IsChangedFormat = true;
        string author = reader.GetAttribute("w:author", this.namespaceUris["w:author"]);
        DateTime date = ValueConverter.ToDateTime(reader.GetAttribute("w:date", this.namespaceUris["w:date"]));
        CharacterFormat newCharFormat = new CharacterFormat(this.document);
        FormatRevision2 format = new FormatRevision2(newCharFormat, author, date);
        charFormat.FormatRevision = format;
        // A self-closing element has no children, so the revision keeps an empty CharacterFormat.
        // Otherwise the reader moves to the first child, skips whitespace, and ReadCharacterFormat
        // fills newCharFormat.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            this.SkipWhitespace(reader);
            this.ReadCharacterFormat(reader, newCharFormat);
        }
    }

    private void ReadBorder(XmlReader reader, Border border)
    {
        // IsRead is true only while this method applies attributes and is cleared at the end.
        border.IsRead = true;
        string attribute = reader.GetAttribute("w:sz", this.namespaceUris["w:sz"]);
        if (attribute != null)
        {
            // w:sz is in eighths of a point, so sz="4" gives a LineWidth of 0.5. The invariant
            // culture keeps "." as the decimal separator whatever the machine locale is.
            border.LineWidth = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 8f;
            border.IsChanged = true;
        }
        attribute = reader.GetAttribute("w:val", this.namespaceUris["w:val"]);
        if (attribute != null)
        {
            // The style is parsed before the color so that the "auto" check below sees this
            // element's w:val.
            border.BorderType = this.ParseBorderStyle(attribute, border);
            border.IsChanged = true;
        }
        attribute = reader.GetAttribute("w:space", this.namespaceUris["w:space"]);
        if (attribute != null)
        {
            // Spacing is stored as given and, unlike the other attributes, does not set IsChanged.
            border.Space = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        string color = reader.GetAttribute("w:color", this.namespaceUris["w:color"]);
        if (color != null)
        {
            // "auto" becomes an empty color only when the border has no style. With a style,
            // "auto" is passed to ParseColor like any other value.
            if (color == "auto" && border.BorderType == BorderStyle.None)
            {
                border.Color = Color.Empty;
            }
            else
            {
                border.Color = this.ParseColor(color);
            }
            border.IsChanged = true;
        }
        attribute = reader.GetAttribute("w:shadow", this.namespaceUris["w:shadow"]);
        // The shadow is only switched on. A missing or false value leaves whatever Shadow already
        // held.
        if (attribute == "1" || attribute == "true" || attribute == "on")
        {
            border.Shadow = true;
        }
        // This fallback applies when the border has no style, was never given an explicit
        // none-mapping name, has zero width and has a black color. For example, an element that
        // leaves the style None, has no w:sz and ends with Color.Black becomes a Single border 0.5
        // wide.
        if (border.BorderType == BorderStyle.None && !border.HasNoneStyle
            && border.LineWidth == 0f && border.Color == Color.Black)
        {
            border.BorderType = BorderStyle.Single;
            border.LineWidth = 0.5f;
        }
        border.IsRead = false;
    }

    private BorderStyle ParseBorderStyle(string value, Border border)
    {
        // Unknown names also come back as None, so they set HasNoneStyle just as "nil" does. This
        // method only sets the flag and never clears it.
        BorderStyle style = this.LookupBorderStyle(value);
        if (style == BorderStyle.None)
        {
            border.HasNoneStyle = true;
        }
        return style;
    }

    private BorderStyle LookupBorderStyle(string value)
    {
        BorderStyle style = BorderStyle.None;
        if (value == null)
        {
            return style;
        }
        // The table is built once and shared through LookupTables. Dictionary.Add throws on a
        // duplicate key, so each name may appear only once.
        if (LookupTables.BorderStyleIndexes == null)
        {
            Dictionary<string, int> indexes = new Dictionary<string, int>(35);
            indexes.Add("twistedLines1", 0);
            indexes.Add("triple", 1);
            indexes.Add("twistedLines2", 2);
            indexes.Add("dashSmallGap", 3);
            indexes.Add("single", 4);
            indexes.Add("hairline", 5);
            indexes.Add("dotted", 6);
            indexes.Add("dotDash", 7);
            indexes.Add("dotDotDash", 8);
            indexes.Add("dashed", 9);
            indexes.Add("double", 10);
            indexes.Add("doubleD", 11);
            indexes.Add("thickThinSmallGap", 12);
            indexes.Add("thickThin", 13);
            indexes.Add("thinThickSmallGap", 14);
            indexes.Add("thinThickThinSmallGap", 15);
            indexes.Add("thinThickThinMediumGap", 16);
            indexes.Add("thinThickThin", 17);
            indexes.Add("thickThinMediumGap", 18);
            indexes.Add("thickThinMedium", 19);
            indexes.Add("thinThickMediumGap", 20);
            indexes.Add("thinThickMedium", 21);
            indexes.Add("thickThinLargeGap", 22);
            indexes.Add("thinThickLargeGap", 23);
            indexes.Add("thinThickThinLargeGap", 24);
            indexes.Add("thick", 25);
            indexes.Add("wave", 26);
            indexes.Add("doubleWave", 27);
            indexes.Add("dashDotStroked", 28);
            indexes.Add("threeDEngrave", 29);
            indexes.Add("threeDEmboss", 30);
            indexes.Add("outset", 31);
            indexes.Add("inset", 32);
            indexes.Add("cleared", 33);
            indexes.Add("nil", 34);
            LookupTables.BorderStyleIndexes = indexes;
        }
        int index;
        // The default comparer is case-sensitive, so a name such as "Single" is not found and
        // yields None.
        if (!LookupTables.BorderStyleIndexes.TryGetValue(value, out index))
        {
            return style;
        }
        // Several names share one style. For example, "hairline" (5) maps to Single,
        // "twistedLines2" (2) to Triple, "doubleD" (11) to Double, and "thickThin" (13) to
        // ThickThinSmallGap. "dashed" (9) maps to DashLargeGap.
        switch (index)
        {
            case 0:
                style = BorderStyle.TwistedLines1;
                break;
            case 1:
            case 2:
                style = BorderStyle.Triple;
                break;
            case 3:
                style = BorderStyle.DashSmallGap;
                break;
            case 4:
            case 5:
                style = BorderStyle.Single;
                break;
            case 6:
                style = BorderStyle.Dot;
                break;
            case 7:
                style = BorderStyle.DotDash;
                break;
            case 8:
                style = BorderStyle.DotDotDash;
                break;
            case 9:
                style = BorderStyle.DashLargeGap;
                break;
            case 10:
            case 11:
                style = BorderStyle.Double;
                break;
            case 12:
            case 13:
                style = BorderStyle.ThickThinSmallGap;
                break;
            case 14:
                style = BorderStyle.ThinThickSmallGap;
                break;
            case 15:
                style = BorderStyle.ThinThickThinSmallGap;
                break;
            case 16:
            case 17:
                style = BorderStyle.ThinThickThinMediumGap;
                break;
            case 18:
            case 19:
                style = BorderStyle.ThickThinMediumGap;
                break;
            case 20:
            case 21:
                style = BorderStyle.ThinThickMediumGap;
                break;
            case 22:
                style = BorderStyle.ThickThinLargeGap;
                break;
            case 23:
                style = BorderStyle.ThinThickLargeGap;
                break;
            case 24:
                style = BorderStyle.ThinThickThinLargeGap;
                break;
            case 25:
                style = BorderStyle.Thick;
                break;
            case 26:
                style = BorderStyle.Wave;
                break;
            case 27:
                style = BorderStyle.DoubleWave;
                break;
            case 28:
                style = BorderStyle.DashDotStroker;
                break;
            case 29:
                style = BorderStyle.Engrave3D;
                break;
            case 30:
                style = BorderStyle.Emboss3D;
                break;
            case 31:
                style = BorderStyle.Outset;
                break;
            case 32:
                style = BorderStyle.Inset;
                break;
            case 33:
                style = BorderStyle.Cleared;
                break;
            case 34:
                style = BorderStyle.None;
                break;
        }
        return style;
    }

    /// <summary>
    /// Returns 20 for borders owned by a character format or a paragraph format, and for borders
    /// with no owner. It returns 8 for anything else. A Borders collection in between is skipped,
    /// so its owner decides the result.
    /// </summary>
    private int GetBorderLevel(Border border)
    {
        FormatBase parentFormat = border.ParentFormat;
        if (parentFormat is CharacterFormat)
        {
            return 20;
        }
        if (parentFormat is Borders)
        {
            parentFormat = parentFormat.ParentFormat;
        }
        if (parentFormat == null)
        {
            return 20;
        }
        if (parentFormat is ParagraphFormat)
        {
            return 20;
        }
        return 8;
    }

    /// <summary>
    /// The texture style from w:val is applied even when w:fill is absent. A missing fill leaves
    /// TextBackgroundColor unchanged, "auto" empties it, and any other value goes through
    /// ParseColor.
    /// </summary>
    private void ReadTextBackground(XmlReader reader, CharacterFormat charFormat)
    {
        string attribute = reader.GetAttribute("w:fill", this.namespaceUris["w:fill"]);
        string s = reader.GetAttribute("w:val", this.namespaceUris["w:val"]);
        if (s != null)
        {
            charFormat.TextureStyle = this.ParseTextureStyle(s);
        }
        if (attribute == null)
        {
            return;
        }
        if (attribute == "auto")
        {
            charFormat.TextBackgroundColor = Color.Empty;
            return;
        }
        charFormat.TextBackgroundColor = this.ParseColor(attribute);
    }
}
