/*
 * Translates border and shading attributes from the XML element under the reader into the
 * document's formatting objects. ReadBorder pulls the attribute values and stores them on a
 * Border, sending style text through ParseBorderStyle and LookUpBorderStyle. ReadCharacterShading
 * does the same for a CharacterFormat, sending pattern text through ParseTextureStyle. Both
 * lookups build a shared string-to-index dictionary on AttributeLookup the first time they run and
 * reuse it afterwards. A switch then turns each index into an enum value, and text with no entry
 * falls back to None or TextureNone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Reads attributes from the reader's current element into the given Border. An attribute that
    /// is absent leaves the matching property as it was, so values already on the Border survive.
    /// Width, style and color set IsChanged when present, but space and shadow do not.
    /// </summary>
    private void ReadBorder(XmlReader reader, Border border)
    {
        int stringKey = 0;
        // IsRead stays true while the properties below are assigned and is cleared as the last
        // step.
        border.IsRead = true;

        string size = reader.GetAttribute(BookmarkStart.GetText("Ⴅᔫड़ष", stringKey), attributeNames[BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)]);
        if (size != null)
        {
            // The stored width is the attribute value divided by 8, so "4" gives 0.5 and "12"
            // gives 1.5. float.Parse with the invariant culture needs a '.' decimal separator and
            // throws FormatException on text that is not a number.
            border.LineWidth = float.Parse(size, NumberStyles.Float, CultureInfo.InvariantCulture) / 8f;
            border.IsChanged = true;
        }

        string value = reader.GetAttribute(BookmarkStart.GetText("Ⴅᔫड़ष", stringKey), attributeNames[BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)]);
        if (value != null)
        {
            // The style is read before the color on purpose, because the color branch below tests
            // BorderType. ParseBorderStyle may also set HasNoneStyle, which the final check
            // depends on.
            border.BorderType = ParseBorderStyle(value, border);
            border.IsChanged = true;
        }

        string space = reader.GetAttribute(BookmarkStart.GetText("Ⴅᔫड़ष", stringKey), attributeNames[BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)]);
        if (space != null)
        {
            // Space is stored as parsed, with no scaling, unlike the width.
            border.Space = float.Parse(space, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        string color = reader.GetAttribute(BookmarkStart.GetText("Ⴅᔫड़ष", stringKey), attributeNames[BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)]);
        if (color != null)
        {
            // A color value equal to this one special text gives Color.Empty only if the style is
            // None at this point, either from this element or left from earlier. With any other
            // style the same text is passed to ParseColor.
            if (color == BookmarkStart.GetText("Ⴅᔫड़ष", stringKey) && border.BorderType == BorderStyle.None)
            {
                border.Color = Color.Empty;
            }
            else
            {
                border.Color = ParseColor(color);
            }
            border.IsChanged = true;
        }

        string shadow = reader.GetAttribute(BookmarkStart.GetText("Ⴅᔫड़ष", stringKey), attributeNames[BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)]);
        // Only these three values turn Shadow on. Any other value, or no attribute, leaves Shadow
        // unchanged, so this method never sets it back to false.
        if (shadow != null
            && (shadow == BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)
                || shadow == BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)
                || shadow == BookmarkStart.GetText("Ⴅᔫड़ष", stringKey)))
        {
            border.Shadow = true;
        }

        // A Border whose style is None, was never marked as an explicit None, has zero width and
        // is black becomes a single 0.5 line. Color equality in System.Drawing also compares the
        // known-color name, so a color built from ARGB values 255,0,0,0 does not equal Color.Black
        // and skips this step.
        if (border.BorderType == BorderStyle.None
            && !border.HasNoneStyle
            && border.LineWidth == 0f
            && border.Color == Color.Black)
        {
            border.BorderType = BorderStyle.Single;
            border.LineWidth = 0.5f;
        }

        // Cleared at the end so that IsRead is true only while this method is running.
        border.IsRead = false;
    }

    /// <summary>
    /// Maps style text to a BorderStyle and records on the Border when the result is None.
    /// LookUpBorderStyle also returns None for text it does not know, so unknown text sets
    /// HasNoneStyle too. Cleared is a different value, so it does not set the flag.
    /// </summary>
    private BorderStyle ParseBorderStyle(string value, Border border)
    {
        BorderStyle borderStyle = LookUpBorderStyle(value);
        if (borderStyle != BorderStyle.None)
        {
            return borderStyle;
        }
        // HasNoneStyle is only ever set to true here and never reset, so a value set by an earlier
        // read stays.
        border.HasNoneStyle = true;
        return borderStyle;
    }

    /// <summary>
    /// Turns style text into a BorderStyle in two steps: the dictionary gives a position index and
    /// the switch gives the enum. Null or unknown text returns None without an error.
    /// </summary>
    private BorderStyle LookUpBorderStyle(string value)
    {
        int stringKey = 16;
        if (value == null)
        {
            return BorderStyle.None;
        }

        // The table is built once, on first use, and kept on AttributeLookup for every later call,
        // including calls from other reader instances.
        if (AttributeLookup.BorderStyleIndex == null)
        {
            // Each key's index must match its case in the switch below, so adding a style means
            // adding both. The collection initializer calls Add, which throws ArgumentException if
            // two keys are equal.
            AttributeLookup.BorderStyleIndex = new Dictionary<string, int>(35)
            {
                { BookmarkStart.GetText("", stringKey), 0 },
                { BookmarkStart.GetText("", stringKey), 1 },
                { BookmarkStart.GetText("", stringKey), 2 },
                { BookmarkStart.GetText("", stringKey), 3 },
                { BookmarkStart.GetText("", stringKey), 4 },
                { BookmarkStart.GetText("", stringKey), 5 },
                { BookmarkStart.GetText("", stringKey), 6 },
                { BookmarkStart.GetText("", stringKey), 7 },
                { BookmarkStart.GetText("", stringKey), 8 },
                { BookmarkStart.GetText("", stringKey), 9 },
                { BookmarkStart.GetText("", stringKey), 10 },
                { BookmarkStart.GetText("", stringKey), 11 },
                { BookmarkStart.GetText("", stringKey), 12 },
                { BookmarkStart.GetText("", stringKey), 13 },
                { BookmarkStart.GetText("", stringKey), 14 },
                { BookmarkStart.GetText("", stringKey), 15 },
                { BookmarkStart.GetText("", stringKey), 16 },
                { BookmarkStart.GetText("", stringKey), 17 },
                { BookmarkStart.GetText("", stringKey), 18 },
                { BookmarkStart.GetText("", stringKey), 19 },
                { BookmarkStart.GetText("", stringKey), 20 },
                { BookmarkStart.GetText("", stringKey), 21 },
                { BookmarkStart.GetText("", stringKey), 22 },
                { BookmarkStart.GetText("", stringKey), 23 },
                { BookmarkStart.GetText("", stringKey), 24 },
                { BookmarkStart.GetText("", stringKey), 25 },
                { BookmarkStart.GetText("", stringKey), 26 },
                { BookmarkStart.GetText("", stringKey), 27 },
                { BookmarkStart.GetText("", stringKey), 28 },
                { BookmarkStart.GetText("", stringKey), 29 },
                { BookmarkStart.GetText("", stringKey), 30 },
                { BookmarkStart.GetText("", stringKey), 31 },
                { BookmarkStart.GetText("", stringKey), 32 },
                { BookmarkStart.GetText("", stringKey), 33 },
                { BookmarkStart.GetText("", stringKey), 34 }
            };
        }

        int index;
        // Lookup is case-sensitive because the dictionary uses the default string comparer.
        if (!AttributeLookup.BorderStyleIndex.TryGetValue(value, out index))
        {
            return BorderStyle.None;
        }

        // Several indices share one style. For example, text mapped to 4 or 5 gives Single, and
        // text mapped to 16 or 17 gives ThinThickThinMediumGap.
        switch (index)
        {
            case 0:
                return BorderStyle.TwistedLines1;
            case 1:
            case 2:
                return BorderStyle.Triple;
            case 3:
                return BorderStyle.DashSmallGap;
            case 4:
            case 5:
                return BorderStyle.Single;
            case 6:
                return BorderStyle.Dot;
            case 7:
                return BorderStyle.DotDash;
            case 8:
                return BorderStyle.DotDotDash;
            case 9:
                return BorderStyle.DashLargeGap;
            case 10:
            case 11:
                return BorderStyle.Double;
            case 12:
            case 13:
                return BorderStyle.ThickThinSmallGap;
            case 14:
                return BorderStyle.ThinThickSmallGap;
            case 15:
                return BorderStyle.ThinThickThinSmallGap;
            case 16:
            case 17:
                return BorderStyle.ThinThickThinMediumGap;
            case 18:
            case 19:
                return BorderStyle.ThickThinMediumGap;
            case 20:
            case 21:
                return BorderStyle.ThinThickMediumGap;
            case 22:
                return BorderStyle.ThickThinLargeGap;
            case 23:
                return BorderStyle.ThinThickLargeGap;
            case 24:
                return BorderStyle.ThinThickThinLargeGap;
            case 25:
                return BorderStyle.Thick;
            case 26:
                return BorderStyle.Wave;
            case 27:
                return BorderStyle.DoubleWave;
            case 28:
                return BorderStyle.DashDotStroker;
            case 29:
                return BorderStyle.Engrave3D;
            case 30:
                return BorderStyle.Emboss3D;
            case 31:
                return BorderStyle.Outset;
            case 32:
                return BorderStyle.Inset;
            case 33:
                return BorderStyle.Cleared;
            case 34:
                // Index 34 gives the same None as unknown text, so the caller cannot tell them
                // apart.
                return BorderStyle.None;
            default:
                return BorderStyle.None;
        }
    }

    /// <summary>
    /// Picks a code from the Border's owning format. It returns 20 when the owner is a
    /// CharacterFormat, a ParagraphFormat or null, and 8 for any other owner.
    /// </summary>
    private int GetBorderContextCode(Border border)
    {
        FormatBase formatBase = border.ParentFormat;
        if (formatBase is CharacterFormat)
        {
            return 20;
        }
        // Looks past a Borders collection once, so a Border inside a paragraph's Borders is judged
        // by that paragraph. A Borders with no parent falls into the null case and gives 20.
        if (formatBase is Borders)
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
        // Reached for any other non-null owner, and for a Borders whose parent is neither null nor
        // a ParagraphFormat.
        return 8;
    }

    /// <summary>
    /// Reads the shading attributes of a character run. The pattern sets TextureStyle and the fill
    /// sets TextBackgroundColor, and each works on its own.
    /// </summary>
    private void ReadCharacterShading(XmlReader reader, CharacterFormat format)
    {
        int stringKey = 13;
        string fill = reader.GetAttribute(BookmarkStart.GetText("", stringKey), attributeNames[BookmarkStart.GetText("", stringKey)]);
        string pattern = reader.GetAttribute(BookmarkStart.GetText("", stringKey), attributeNames[BookmarkStart.GetText("", stringKey)]);

        // The pattern is applied before the fill check, so it takes effect even when no fill
        // attribute is present.
        if (pattern != null)
        {
            format.TextureStyle = ParseTextureStyle(pattern);
        }

        // Without a fill attribute the current background color stays as it was.
        if (fill == null)
        {
            return;
        }

        // This one fill text clears the background to Color.Empty instead of going through
        // ParseColor.
        if (fill == BookmarkStart.GetText("", stringKey))
        {
            format.TextBackgroundColor = Color.Empty;
            return;
        }

        format.TextBackgroundColor = ParseColor(fill);
    }

    /// <summary>
    /// Turns pattern text into a TextureStyle in the same two steps as the border lookup. Here each
    /// of the 36 indices gives a different style, and none of them gives TextureNone.
    /// </summary>
    private TextureStyle ParseTextureStyle(string value)
    {
        int stringKey = 18;
        if (value == null)
        {
            return TextureStyle.TextureNone;
        }

        // Built once and shared through AttributeLookup, like the border table. Each key's index
        // must stay in step with its case in the switch.
        if (AttributeLookup.TextureStyleIndex == null)
        {
            AttributeLookup.TextureStyleIndex = new Dictionary<string, int>(36)
            {
                { BookmarkStart.GetText("", stringKey), 0 },
                { BookmarkStart.GetText("", stringKey), 1 },
                { BookmarkStart.GetText("", stringKey), 2 },
                { BookmarkStart.GetText("", stringKey), 3 },
                { BookmarkStart.GetText("", stringKey), 4 },
                { BookmarkStart.GetText("", stringKey), 5 },
                { BookmarkStart.GetText("", stringKey), 6 },
                { BookmarkStart.GetText("", stringKey), 7 },
                { BookmarkStart.GetText("", stringKey), 8 },
                { BookmarkStart.GetText("", stringKey), 9 },
                { BookmarkStart.GetText("", stringKey), 10 },
                { BookmarkStart.GetText("", stringKey), 11 },
                { BookmarkStart.GetText("", stringKey), 12 },
                { BookmarkStart.GetText("", stringKey), 13 },
                { BookmarkStart.GetText("", stringKey), 14 },
                { BookmarkStart.GetText("", stringKey), 15 },
                { BookmarkStart.GetText("", stringKey), 16 },
                { BookmarkStart.GetText("", stringKey), 17 },
                { BookmarkStart.GetText("", stringKey), 18 },
                { BookmarkStart.GetText("", stringKey), 19 },
                { BookmarkStart.GetText("", stringKey), 20 },
                { BookmarkStart.GetText("", stringKey), 21 },
                { BookmarkStart.GetText("", stringKey), 22 },
                { BookmarkStart.GetText("", stringKey), 23 },
                { BookmarkStart.GetText("", stringKey), 24 },
                { BookmarkStart.GetText("", stringKey), 25 },
                { BookmarkStart.GetText("", stringKey), 26 },
                { BookmarkStart.GetText("", stringKey), 27 },
                { BookmarkStart.GetText("", stringKey), 28 },
                { BookmarkStart.GetText("", stringKey), 29 },
                { BookmarkStart.GetText("", stringKey), 30 },
                { BookmarkStart.GetText("", stringKey), 31 },
                { BookmarkStart.GetText("", stringKey), 32 },
                { BookmarkStart.GetText("", stringKey), 33 },
                { BookmarkStart.GetText("", stringKey), 34 },
                { BookmarkStart.GetText("", stringKey), 35 }
            };
        }

        int index;
        // Null or unknown text gives TextureNone, which is the only way this method returns it.
        if (!AttributeLookup.TextureStyleIndex.TryGetValue(value, out index))
        {
            return TextureStyle.TextureNone;
        }

        // The position in the table decides the texture, so index 11 gives Texture50Percent and
        // index 34 gives TextureSolid.
        switch (index)
        {
            case 0:
                return TextureStyle.Texture5Percent;
            case 1:
                return TextureStyle.Texture10Percent;
            case 2:
                return TextureStyle.Texture12Pt5Percent;
            case 3:
                return TextureStyle.Texture15Percent;
            case 4:
                return TextureStyle.Texture20Percent;
            case 5:
                return TextureStyle.Texture25Percent;
            case 6:
                return TextureStyle.Texture30Percent;
            case 7:
                return TextureStyle.Texture35Percent;
            case 8:
                return TextureStyle.Texture37Pt5Percent;
            case 9:
                return TextureStyle.Texture40Percent;
            case 10:
                return TextureStyle.Texture45Percent;
            case 11:
                return TextureStyle.Texture50Percent;
            case 12:
                return TextureStyle.Texture55Percent;
            case 13:
                return TextureStyle.Texture60Percent;
            case 14:
                return TextureStyle.Texture62Pt5Percent;
            case 15:
                return TextureStyle.Texture65Percent;
            case 16:
                return TextureStyle.Texture70Percent;
            case 17:
                return TextureStyle.Texture75Percent;
            case 18:
                return TextureStyle.Texture80Percent;
            case 19:
                return TextureStyle.Texture85Percent;
            case 20:
                return TextureStyle.Texture87Pt5Percent;
            case 21:
                return TextureStyle.Texture90Percent;
            case 22:
                return TextureStyle.Texture95Percent;
            case 23:
                return TextureStyle.TextureCross;
            case 24:
                return TextureStyle.TextureDarkCross;
            case 25:
                return TextureStyle.TextureDarkDiagonalCross;
            case 26:
                return TextureStyle.TextureDarkDiagonalDown;
            case 27:
                return TextureStyle.TextureDarkDiagonalUp;
            case 28:
                return TextureStyle.TextureDarkHorizontal;
            case 29:
                return TextureStyle.TextureDarkVertical;
            case 30:
                return TextureStyle.TextureDiagonalCross;
            case 31:
                return TextureStyle.TextureDiagonalDown;
            case 32:
                return TextureStyle.TextureDiagonalUp;
            case 33:
                return TextureStyle.TextureHorizontal;
            case 34:
                return TextureStyle.TextureSolid;
            case 35:
                return TextureStyle.TextureVertical;
            default:
                return TextureStyle.TextureNone;
        }
    }
}
