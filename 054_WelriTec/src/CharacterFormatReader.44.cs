/*
 * Reads character-level formatting from XML run properties into the document's format objects.
 * Border elements are read attribute by attribute into a Border, with a fallback that turns an
 * unstyled, zero-width black border into a thin single line. Revision elements attach a new
 * CharacterFormat to the run's format and fill it from the child properties. Shading elements set
 * the texture style and background colour. Attribute names and their namespaces come from paired
 * lookups shared across the class.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatReader : IDisposable
{
    private void ClearState(FormatBase format, short shd, bool isFirstRunStyle)
    {

    }

    /// <summary>
    /// Marks the format as changed and gives it a revision that holds a fresh CharacterFormat,
    /// which receives the nested run properties instead of the current format.
    /// </summary>
    private void ReadRevisionFormat(XmlReader reader, CharacterFormat format)
    {
        format.IsChangedFormat = true;
        string author = reader.GetAttribute(ins_author, namespaceUris[ins_author]);
        DateTime date = NumberParser.ParseDateTime(reader.GetAttribute(ins_date, namespaceUris[ins_date]));

        CharacterFormat cFormat = new CharacterFormat(this.document);
        FormatRevision2 insChange = new FormatRevision2(cFormat, author, date);

        format.FormatRevision = insChange;

        //Move to firest tag
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        ReadRunProperties(reader, cFormat);
    }

    private void ReadBorder(XmlReader reader, Border border)
    {
        // IsRead stays true only while the attributes are being applied and is cleared at the end.
        border.IsRead = true;
        string attr = reader.GetAttribute(w_sz, namespaceUris[w_sz]);
        if (attr != null)
        {
            // The size is divided by 8, so a value of "12" gives a line width of 1.5.
            border.LineWidth = float.Parse(attr, NumberStyles.Float, CultureInfo.InvariantCulture) / 8f;
            border.IsChanged = true;
        }

        attr = reader.GetAttribute(w_val, namespaceUris[w_val]);
        if (attr != null)
        {
            border.BorderType = ParseBorderStyle(attr, border);
            border.IsChanged = true;
        }

        attr = reader.GetAttribute(w_space, namespaceUris[w_space]);
        if (attr != null)
        {
            border.Space = float.Parse(attr, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        string color = reader.GetAttribute(w_color, namespaceUris[w_color]);
        if (color != null)
        {
            if (color == "" && border.BorderType == BorderStyle.None)
            {
                border.Color = Color.Empty;
            }
            else
            {
                border.Color = ParseColor(color);
            }
            border.IsChanged = true;
        }

        attr = reader.GetAttribute(w_shadow, namespaceUris[w_shadow]);
        if (attr != null && (attr == "" || attr == "" || attr == ""))
        {
            border.Shadow = true;
        }

        // A border flagged HasNoneStyle keeps its None style; otherwise a None, zero-width, black
        // border becomes a single line of width 0.5.
        if (border.BorderType == BorderStyle.None && !border.HasNoneStyle
            && border.LineWidth == 0f && border.Color == Color.Black)
        {
            border.BorderType = BorderStyle.Single;
            border.LineWidth = 0.5f;
        }
        border.IsRead = false;
    }

    private BorderStyle ParseBorderStyle(string borderValue, Border border)
    {
        // Setting HasNoneStyle here lets ReadBorder tell a style whose lookup yielded None apart
        // from one that was never set.
        BorderStyle borderType = LookupBorderStyle(borderValue);
        if (borderType == BorderStyle.None)
        {
            border.HasNoneStyle = true;
        }
        return borderType;
    }

    private int GetParentFormatDepth(Border border)
    {
        // A Borders container is skipped to reach its owner, and 8 is returned only when that
        // owner exists and is neither a character nor a paragraph format.
        FormatBase format = border.ParentFormat;
        if (format is CharacterFormat)
        {
            return 20;
        }
        if (format is Borders)
        {
            format = format.ParentFormat;
        }
        if (format == null)
        {
            return 20;
        }
        if (format is ParagraphFormat)
        {
            return 20;
        }
        return 8;
    }

    private void ReadTextBackground(XmlReader reader, CharacterFormat format)
    {
        string fillColor = reader.GetAttribute(w_fill, namespaceUris[w_fill]);
        string pattern = reader.GetAttribute(w_val, namespaceUris[w_val]);
        // The pattern is applied even when no fill attribute is present, and a missing fill leaves
        // the existing background colour untouched.
        if (pattern != null)
        {
            format.TextureStyle = ParseTextureStyle(pattern);
        }
        if (fillColor == null)
        {
            return;
        }
        if (fillColor == "")
        {
            format.TextBackgroundColor = Color.Empty;
            return;
        }
        format.TextBackgroundColor = ParseColor(fillColor);
    }
}
