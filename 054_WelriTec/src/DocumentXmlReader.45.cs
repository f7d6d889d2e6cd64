/*
 * Reads formatting from XML into document format objects. Boolean character properties are stored
 * as a code relative to the value inherited from the named character style or base format. Border
 * attributes are read one by one into a Border. Both border readers bracket their work with IsRead
 * and parse numbers with the invariant culture. They fall back to a single 0.5-wide line when a
 * border ends up with no style, zero width and black color, unless none was given explicitly.
 */
using System;
using System.Linq;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;
using System.Globalization;
using Spire.CompoundFile.Doc;
using System.Drawing;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Stores a code, not the raw bool: 128 when value equals the inherited value, 129 when it
    /// differs. The character style is checked first, then the base format. With neither, true
    /// gives 129 and false gives 128. Example: the style holds true for the key and value is false,
    /// so 129 is stored. For a list-level owner toggleValue stays 0 and nothing is written.
    /// </summary>
    private void ApplyFormatProperty(FormatBase format, short key, bool value)
    {
        byte toggleValue = 0;
        if (!(format.OwnerBase is ListLevel))
        {
            CharacterFormat characterFormat = format as CharacterFormat;
            Style styleByName = this.document.Styles.FindByName(characterFormat.CharStyleName);
            CharacterFormat characterFormat2 = format.BaseFormat as CharacterFormat;
            bool inheritedValue = false;
            if (styleByName != null && styleByName.CharacterFormat.HasValue(key))
            {
                inheritedValue = (bool)styleByName.CharacterFormat.kc((int)key);
                toggleValue = (value == inheritedValue) ? (byte)128 : (byte)129;
            }
            else if (characterFormat2 != null && characterFormat2.HasValue(key))
            {
                inheritedValue = (bool)characterFormat2.kc((int)key);
                toggleValue = (value == inheritedValue) ? (byte)128 : (byte)129;
            }
            else if (value)
            {
                toggleValue = 129;
            }
            else
            {
                toggleValue = 128;
            }
        }
        if (toggleValue != 0)
        {
            format.fr(key, toggleValue);
        }
    }

    /// <summary>
    /// The target is marked changed before the empty-element check, so an empty element still sets
    /// IsChangedFormat.
    /// </summary>
    private void ReadCharacterFormat2(XmlReader reader, CharacterFormat format)
    {
        format.IsChangedFormat = true;
        CharacterFormat characterFormat = new CharacterFormat(this.document);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Steps past the start element so the run properties are read from its children.
        reader.Read();
        this.hfy(reader);
        this.ReadRunProperties(reader, characterFormat);
        WordSprm item = new WordSprm(10883);
        item.SetBool(true);
        format.Sprms.Add(item);
        format.Sprms.__n5feceb66ffc86f38d952786c().Reverse();
    }

    /// <summary>
    /// Each attribute is applied only when present; width, style and color set IsChanged, while
    /// space alone does not.
    /// </summary>
    private void ReadBorder(XmlReader reader, Border border)
    {
        border.IsRead = true;
        string value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18));
        if (value != null)
        {
            // Width is divided by 8, so a value of 4 gives 0.5 and 12 gives 1.5. The invariant
            // culture keeps '.' as the decimal separator on any locale. A non-numeric value makes
            // float.Parse throw.
            border.LineWidth = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 8f;
            border.IsChanged = true;
        }
        value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18));
        if (value != null)
        {
            // The overload taking the border also sets HasNoneStyle when the parsed style is None,
            // which the fallback below relies on.
            border.BorderType = this.ParseBorderStyle(value, border);
            border.IsChanged = true;
        }
        value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18));
        if (value != null)
        {
            border.Space = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        string color = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18));
        if (color != null)
        {
            border.Color = this.ParseColor(color);
            border.IsChanged = true;
        }
        value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18));
        // Any one of three attribute values turns Shadow on; other values leave it as it was.
        if (value != null
            && (value == ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18)
                || value == ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18)
                || value == ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 18)))
        {
            border.Shadow = true;
        }
        // A border with no style, zero width and black color becomes a single 0.5-wide line. An
        // explicitly given none style sets HasNoneStyle and keeps the border as None.
        if (border.BorderType == BorderStyle.None && !border.HasNoneStyle && border.LineWidth == 0f && border.Color == Color.Black)
        {
            border.BorderType = BorderStyle.Single;
            border.LineWidth = 0.5f;
        }
        // IsRead is set to true at the start, held through every attribute read and cleared once
        // they are all applied.
        border.IsRead = false;
    }

    /// <summary>
    /// Reads the same attributes as ReadBorder, but an empty value is skipped like a missing one,
    /// so an empty width or space never reaches float.Parse.
    /// </summary>
    private void ReadBorderWithOwner(XmlReader reader, Border border, IDocumentObject owner)
    {
        border.IsRead = true;
        string value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2));
        if (!string.IsNullOrEmpty(value))
        {
            border.LineWidth = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 8f;
            border.IsChanged = true;
        }
        value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2));
        if (!string.IsNullOrEmpty(value))
        {
            border.BorderType = this.ParseBorderStyle(value, border);
            border.IsChanged = true;
        }
        value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2));
        if (!string.IsNullOrEmpty(value))
        {
            border.Space = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2));
        if (!string.IsNullOrEmpty(value))
        {
            border.Color = this.ParseColor(value);
            border.IsChanged = true;
        }
        value = reader.GetAttribute(ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2), ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2));
        if (!string.IsNullOrEmpty(value)
            && (value == ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2)
                || value == ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2)
                || value == ClipboardData.b("|iľ旔꽖뵘훚熜䡞든院␤", 2)))
        {
            border.Shadow = true;
        }
        if (border.BorderType == BorderStyle.None && !border.HasNoneStyle && border.LineWidth == 0f && border.Color == Color.Black)
        {
            border.BorderType = BorderStyle.Single;
            border.LineWidth = 0.5f;
        }
        border.IsRead = false;
    }

    /// <summary>
    /// Delegates to the string-only overload and records an explicit None on the border, so the
    /// defaulting step can tell it apart from an unset style.
    /// </summary>
    private BorderStyle ParseBorderStyle(string value, Border border)
    {
        BorderStyle borderStyle = this.ParseBorderStyle(value);
        if (borderStyle == BorderStyle.None)
        {
            border.HasNoneStyle = true;
        }
        return borderStyle;
    }
}
