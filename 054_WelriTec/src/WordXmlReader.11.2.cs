/*
 * Reads border and shading attributes from the current XML element into formatting objects,
 * without moving the reader. ReadBorder fills a Border and calls ResolveBorderStyle, which calls
 * ParseBorderStyleName to turn a style name into a BorderStyle and records on the border when the
 * result is None; ReadBorder's closing fallback then reads that flag. ParseBorderStyleName builds
 * its name table once and keeps it in the static ElementIndexTable.BorderStyleNames, so every
 * later call shares it. GetDefaultBorderSpace picks a spacing from the kind of format that owns a
 * border, and ReadShadingFormat fills a CharacterFormat's texture and background color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Every GetAttribute call passes the prefixed name plus the namespace URI looked up in
    /// attributeNames under that same key, so that dictionary must already hold each key used here.
    /// </summary>
    private void ReadBorder(XmlReader reader, Border border)
    {
        string textShadingColorValue;
        string text;

        // IsRead stays true while the attributes are applied and is cleared on the last line; an
        // exception from float.Parse leaves it true, because there is no finally block.
        border.IsRead = true;
        text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (text != null)
        {
            // The parsed value is divided by 8, so "4" gives a LineWidth of 0.5 and "12" gives
            // 1.5; the invariant culture makes "0.5" parse the same under any locale.
            border.LineWidth = (float)float.Parse(text, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture) / 8f;
            border.IsChanged = true;
        }

        text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (text != null)
        {
            // Besides returning the style, ResolveBorderStyle sets HasNoneStyle when the name maps
            // to None, and the fallback check further down depends on that flag.
            border.BorderType = ResolveBorderStyle(text, border);
            border.IsChanged = true;
        }

        text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (text != null)
        {
            // Unlike LineWidth, Space is stored as parsed, with no scaling.
            border.Space = (float)float.Parse(text, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture);
        }

        textShadingColorValue = reader.GetAttribute("w:color", attributeNames["w:color"]);
        if (textShadingColorValue != null)
        {
            // Only when the color text is this exact literal and the style is already None does
            // the color become empty; any other text goes through ParseColor.
            if (textShadingColorValue == "w:shadow" && border.BorderType == BorderStyle.None)
            {
                border.Color = Color.Empty;
            }
            else
            {
                border.Color = ParseColor(textShadingColorValue);
            }
            border.IsChanged = true;
        }

        text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        if (text != null)
        {
            // Shadow is only ever switched on here; when the attribute is missing or holds another
            // value, the border keeps whatever Shadow it had.
            if (text == "w:shadow" || text == "w:type" || text == "w:type")
            {
                border.Shadow = true;
            }
        }

        // Example: a border whose style is None without HasNoneStyle set, with a LineWidth of 0
        // and black as its color, becomes Single with a width of 0.5. A style name that explicitly
        // mapped to None sets HasNoneStyle and is left as it is.
        if (border.BorderType == BorderStyle.None
            && !border.HasNoneStyle
            && border.LineWidth == 0f
            && border.Color == Color.Black)
        {
            border.BorderType = BorderStyle.Single;
            border.LineWidth = 0.5f;
        }

        border.IsRead = false;
    }

    /// <summary>
    /// Returns the same result as ParseBorderStyleName; its only side effect is to mark the border
    /// when that result is None.
    /// </summary>
    private BorderStyle ResolveBorderStyle(string styleName, Border border)
    {
        BorderStyle borderStyle = ParseBorderStyleName(styleName);
        if (borderStyle == BorderStyle.None)
        {
            border.HasNoneStyle = true;
        }
        return borderStyle;
    }

    /// <summary>
    /// Returns None for a null name, for a name missing from the table, and for indices that the
    /// switch maps to None.
    /// </summary>
    private BorderStyle ParseBorderStyleName(string styleName)
    {
        if (styleName == null)
        {
            return BorderStyle.None;
        }

        // The table is built on first use and stored in a static field, so later calls skip this
        // block; its capacity of 35 equals the number of entries added.
        if (ElementIndexTable.BorderStyleNames == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(35);
            dictionary.Add("single", 0);
            dictionary.Add("thick", 1);
            dictionary.Add("double", 2);
            dictionary.Add("dotted", 3);
            dictionary.Add("dashed", 4);
            dictionary.Add("dotDash", 5);
            dictionary.Add("dotDotDash", 6);
            dictionary.Add("tripleDotDash", 7);
            dictionary.Add("triple", 8);
            dictionary.Add("thinThickSmallGap", 9);
            dictionary.Add("thickThinSmallGap", 10);
            dictionary.Add("thinThickMediumGap", 11);
            dictionary.Add("thickThinMediumGap", 12);
            dictionary.Add("thinThickLargeGap", 13);
            dictionary.Add("thickThinLargeGap", 14);
            dictionary.Add("thickThinSmallGap", 15);
            dictionary.Add("thinThickSmallGap", 16);
            dictionary.Add("thinThickMediumGap", 17);
            dictionary.Add("thickThinMediumGap", 18);
            dictionary.Add("wave", 19);
            dictionary.Add("doubleWave", 20);
            dictionary.Add("dashSmallGap", 21);
            dictionary.Add("dashDotStroked", 22);
            dictionary.Add("threeDEmboss", 23);
            dictionary.Add("threeDEngrave", 24);
            dictionary.Add("outset", 25);
            dictionary.Add("inset", 26);
            dictionary.Add("trBl1", 27);
            dictionary.Add("trBl2", 28);
            dictionary.Add("none", 29);
            dictionary.Add("cleared", 30);
            dictionary.Add("dashed2", 31);
            dictionary.Add("thinThickThinSmallGap", 32);
            dictionary.Add("thinThickThinMediumGap", 33);
            dictionary.Add("thinThickThinLargeGap", 34);
            ElementIndexTable.BorderStyleNames = dictionary;
        }

        BorderStyle result;
        int num;
        // The lookup uses the dictionary's default comparer, so it is case-sensitive: "Single" is
        // not found and yields None.
        if (!ElementIndexTable.BorderStyleNames.TryGetValue(styleName, out num))
        {
            result = BorderStyle.None;
        }
        else
        {
            // The table's index is translated to the enum here, and several indices share one
            // result; for example, 1 and 2 both give Triple, and 4 and 5 both give Single.
            switch (num)
            {
                case 0:
                    result = BorderStyle.TwistedLines1;
                    break;
                case 1:
                    result = BorderStyle.Triple;
                    break;
                case 2:
                    result = BorderStyle.Triple;
                    break;
                case 3:
                    result = BorderStyle.DashSmallGap;
                    break;
                case 4:
                    result = BorderStyle.Single;
                    break;
                case 5:
                    result = BorderStyle.Single;
                    break;
                case 6:
                    result = BorderStyle.Dot;
                    break;
                case 7:
                    result = BorderStyle.DotDash;
                    break;
                case 8:
                    result = BorderStyle.DotDotDash;
                    break;
                case 9:
                    result = BorderStyle.DashLargeGap;
                    break;
                case 10:
                    result = BorderStyle.Double;
                    break;
                case 11:
                    result = BorderStyle.Double;
                    break;
                case 12:
                    result = BorderStyle.ThickThinSmallGap;
                    break;
                case 13:
                    result = BorderStyle.ThickThinSmallGap;
                    break;
                case 14:
                    result = BorderStyle.ThinThickSmallGap;
                    break;
                case 15:
                    result = BorderStyle.ThinThickThinSmallGap;
                    break;
                case 16:
                    result = BorderStyle.ThinThickThinMediumGap;
                    break;
                case 17:
                    result = BorderStyle.ThinThickThinMediumGap;
                    break;
                case 18:
                    result = BorderStyle.ThickThinMediumGap;
                    break;
                case 19:
                    result = BorderStyle.ThickThinMediumGap;
                    break;
                case 20:
                    result = BorderStyle.ThinThickMediumGap;
                    break;
                case 21:
                    result = BorderStyle.ThinThickMediumGap;
                    break;
                case 22:
                    result = BorderStyle.ThickThinLargeGap;
                    break;
                case 23:
                    result = BorderStyle.ThinThickLargeGap;
                    break;
                case 24:
                    result = BorderStyle.ThinThickThinLargeGap;
                    break;
                case 25:
                    result = BorderStyle.Thick;
                    break;
                case 26:
                    result = BorderStyle.Wave;
                    break;
                case 27:
                    result = BorderStyle.DoubleWave;
                    break;
                case 28:
                    result = BorderStyle.DashDotStroker;
                    break;
                case 29:
                    result = BorderStyle.Engrave3D;
                    break;
                case 30:
                    result = BorderStyle.Emboss3D;
                    break;
                case 31:
                    result = BorderStyle.Outset;
                    break;
                case 32:
                    result = BorderStyle.Inset;
                    break;
                case 33:
                    result = BorderStyle.Cleared;
                    break;
                case 34:
                    result = BorderStyle.None;
                    break;
                default:
                    result = BorderStyle.None;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Example: a border directly on a CharacterFormat gives 20; a border inside a Borders
    /// collection whose parent is a ParagraphFormat gives 20; a parent of any other format type
    /// gives 8.
    /// </summary>
    private int GetDefaultBorderSpace(Border border)
    {
        FormatBase formatBase = border.ParentFormat;
        if (formatBase is CharacterFormat)
        {
            return 20;
        }

        // A Borders container is skipped by one level, so its owner, not the container itself,
        // decides the spacing; a null owner also falls back to 20.
        if ((object)formatBase is Borders)
        {
            formatBase = formatBase.ParentFormat;
        }

        if (formatBase == null)
        {
            return 20;
        }

        if (formatBase is ParagraphFormat)
        {
            return 20;
        }

        return 8;
    }

    /// <summary>
    /// The color attribute becomes TextureStyle, and the val attribute becomes TextBackgroundColor.
    /// </summary>
    private void ReadShadingFormat(XmlReader reader, CharacterFormat format)
    {
        string text = reader.GetAttribute("w:val", attributeNames["w:val"]);
        string attribute = reader.GetAttribute("w:color", attributeNames["w:color"]);

        // TextureStyle is set even when val is absent, because this step runs before the early
        // return.
        if (attribute != null)
        {
            format.TextureStyle = ParseTextureStyle(attribute);
        }

        // With no val attribute, TextBackgroundColor keeps its previous value.
        if (text == null)
        {
            return;
        }

        // This exact literal clears the background to Color.Empty instead of being passed to
        // ParseColor.
        if (text == "w:val")
        {
            format.TextBackgroundColor = Color.Empty;
            return;
        }

        format.TextBackgroundColor = ParseColor(text);
    }
}
