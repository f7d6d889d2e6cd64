/*
 * Writes paragraph frame settings, borders, locale names and character on/off flags as XML
 * elements through the shared writer, with element and attribute names taken from Const and
 * namespaceMap[Const._ns]. Each method opens one element, adds only the attributes whose values
 * the format object reports as present, and then closes the element. Attributes therefore appear
 * in the order of the calls, and every attribute must be written before WriteEndElement. Locale
 * IDs are turned into names by GetLocaleName for both WriteLocale and WriteCellPadding.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    #region Private Methods
    /// <summary>
    /// Emits one frame element whose attributes each depend on a separate key check, so a format
    /// with none of the keys set still produces an empty frame element. The writeProperties
    /// parameter is not read here.
    /// </summary>
    private void WriteFrame(ParagraphFormat paraFormat, bool writeProperties)
    {
        string horOrigin = null;
        string wrap = string.Empty;

        writer.WriteStartElement(Const._frame, namespaceMap[Const._ns]);

        // The drop cap is written only when its key holds a value and the position is not None;
        // Normal maps to Const._drop and any other position to Const._margin.
        if (paraFormat.HasValue(1440) && paraFormat.DropCapPosition != DropCapPosition.None)
        {
            string dropCap = paraFormat.DropCapPosition == DropCapPosition.Normal ? Const._drop : Const._margin;
            writer.WriteAttributeString(Const._prefix, Const._dropCap, namespaceMap[Const._ns], dropCap);
        }

        if (paraFormat.HasValue(1450) && paraFormat.DropCapLinesToDrop > 0)
        {
            writer.WriteAttributeString(Const._prefix, Const._dropCapLines, namespaceMap[Const._ns], paraFormat.DropCapLinesToDrop.ToString());
        }

        if (paraFormat.Frame.HasValue(11))
        {
            // A zero anchor falls back to Const._text, while any other anchor is written as its
            // enum name in lower case.
            if (paraFormat.FrameHorizontalAnchor != 0)
            {
                horOrigin = paraFormat.FrameHorizontalAnchor.ToString().ToLower();
            }
            else
            {
                horOrigin = Const._text;
            }

            writer.WriteAttributeString(Const._prefix, Const._horizonalAnchor, namespaceMap[Const._ns], horOrigin);
        }

        if (paraFormat.Frame.HasValue(12))
        {
            string str = paraFormat.FrameVerticalAnchor.ToString().ToLower();
            writer.WriteAttributeString(Const._prefix, Const._verticalAnchor, namespaceMap[Const._ns], str);
        }

        if (paraFormat.Frame.HasValue(3))
        {
            float x = paraFormat.FrameX;
            // Only these five offsets are read as named alignments: the float is cast to
            // PageNumberAlignment and its lower-case name is written as the align attribute. Any
            // other value, such as 37.5, is written as a rounded position.
            if (x == 0 || x == -4 || x == -8 || x == -12 || x == -16)
            {
                PageNumberAlignment align = (PageNumberAlignment)x;
                writer.WriteAttributeString(Const._prefix, Const._frameXAlign, namespaceMap[Const._ns], align.ToString().ToLower());
            }
            else
            {
                writer.WriteAttributeString(Const._prefix, Const._frameX, namespaceMap[Const._ns], ToRoundedString(x));
            }
        }

        if (paraFormat.Frame.HasValue(4))
        {
            float y = paraFormat.FrameY;
            // A Y of zero counts as an alignment only when FrameVerticalPosition is nonzero;
            // otherwise zero is written as the plain position 0. The named alignments also include
            // -20, which the X check lacks.
            if ((y == 0 && paraFormat.FrameVerticalPosition != 0) || y == -4 || y == -8 || y == -12 || y == -16 || y == -20)
            {
                FrameVerticalAlign align = (FrameVerticalAlign)y;
                writer.WriteAttributeString(Const._prefix, Const._frameYAlign, namespaceMap[Const._ns], align.ToString().ToLower());
            }
            else
            {
                writer.WriteAttributeString(Const._prefix, Const._frameY, namespaceMap[Const._ns], ToRoundedString(y));
            }
        }

        if (paraFormat.Frame.HasValue(17) && paraFormat.FrameWidth != 0)
        {
            writer.WriteAttributeString(Const._prefix, Const._frameWidth, namespaceMap[Const._ns], ToRoundedString(paraFormat.FrameWidth));
        }

        if (paraFormat.Frame.HasValue(6) && paraFormat.FrameHeight != 0)
        {
            // The height is cast to ushort and the top bit is masked off before writing, so only
            // the low 15 bits are kept. For example, 33000 becomes 33000 & 32767 = 232.
            ushort h = (ushort)paraFormat.FrameHeight;
            float height = (h & 32767);
            writer.WriteAttributeString(Const._prefix, Const._frameHeight, namespaceMap[Const._ns], ToRoundedString(height));

            // The size-rule attribute is added only for Exact; other rules leave it out.
            if (paraFormat.Frame.GetSizeRule() == FrameSizeRule.Exact)
            {
                writer.WriteAttributeString(Const._prefix, Const._frameSizeRule, namespaceMap[Const._ns], Const._exact);
            }
        }

        // This uses HasKey instead of HasValue. If the wrap type matches none of the cases, wrap
        // stays empty and the check below skips the attribute.
        if (paraFormat.Frame.HasKey(18))
        {
            FrameTextWrap wrapType = paraFormat.FrameWrapType;
            switch (wrapType)
            {
                case FrameTextWrap.Auto:
                    wrap = Const._auto;
                    break;
                case FrameTextWrap.NotBeside:
                    wrap = Const._notBeside;
                    break;
                case FrameTextWrap.Around:
                    wrap = Const._around;
                    break;
                case FrameTextWrap.None:
                    wrap = Const._none;
                    break;
                case FrameTextWrap.Tight:
                    wrap = Const._tight;
                    break;
                case FrameTextWrap.Through:
                    wrap = Const._through;
                    break;
            }
        }

        if (!string.IsNullOrEmpty(wrap))
        {
            writer.WriteAttributeString(Const._wrap, namespaceMap[Const._ns], wrap);
        }

        if (paraFormat.Frame.HasValue(9))
        {
            writer.WriteAttributeString(Const._prefix, Const._horizontalDistance, namespaceMap[Const._ns], ToRoundedString(paraFormat.FrameHorizontalDistanceFromText));
        }

        if (paraFormat.Frame.HasValue(16))
        {
            writer.WriteAttributeString(Const._prefix, Const._verticalDistance, namespaceMap[Const._ns], ToRoundedString(paraFormat.FrameVerticalDistanceFromText));
        }

        if (paraFormat.Frame.HasValue(5))
        {
            string anchorLock = paraFormat.FrameAnchorLock ? Const._on : Const._off;
            writer.WriteAttributeString(Const._prefix, Const._anchorLock, namespaceMap[Const._ns], anchorLock);
        }

        writer.WriteEndElement();
    }


    /// <summary>
    /// Writes one border element named bordType. A Cleared border gets only a cleared val, and any
    /// other style gets its style, size, space, colour and optional shadow.
    /// </summary>
    private void WriteBorder(Border border, string bordType, int ratio)
    {
        BorderStyle t = border.BorderType;
        // The line width is scaled by ratio and truncated toward zero, so 0.75 × 8 gives 6 and 0.9
        // × 1 gives 0.
        int width = (int)(border.LineWidth * ratio);
        float space = border.Space;

        if (t != BorderStyle.Cleared)
        {
            writer.WriteStartElement(bordType, namespaceMap[Const._ns]);
            writer.WriteAttributeString(Const._prefix, Const._val, namespaceMap[Const._ns], GetBorderName(t));
            writer.WriteAttributeString(Const._size, namespaceMap[Const._ns], width.ToString());
            writer.WriteAttributeString(Const._space, namespaceMap[Const._ns], space.ToString());

            System.Drawing.Color c = border.Color;
            // An empty colour or pure black is written as Const._autoColor instead of a hex value.
            if (!c.IsEmpty && c != System.Drawing.Color.Black)
            {
                writer.WriteAttributeString(Const._color, namespaceMap[Const._ns], ColorToHex(c));
            }
            else
            {
                writer.WriteAttributeString(Const._color, namespaceMap[Const._ns], Const._autoColor);
            }

            if (border.Shadow)
            {
                writer.WriteAttributeString(Const._shadow, namespaceMap[Const._ns], Const._on);
            }

            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(bordType, namespaceMap[Const._ns]);
            writer.WriteAttributeString(Const._prefix, Const._val, namespaceMap[Const._ns], Const._cleared);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The locale element is always written, even with no attributes. Each of the three script
    /// locales is added only when its key holds a value.
    /// </summary>
    private void WriteLocale(CharacterFormat prop)
    {
        string englishLocale;
        string chineseLocale;
        string complexScriptLocale;
        writer.WriteStartElement(Const._locale, namespaceMap[Const._ns]);
        if (prop.HasValue(380))
        {
            englishLocale = GetLocaleName((int)prop.LocaleIdASCII);
            writer.WriteAttributeString(Const._prefix, Const._localeAscii, namespaceMap[Const._ns], englishLocale);
        }
        if (prop.HasValue(390))
        {
            chineseLocale = GetLocaleName((int)prop.LocaleIdFarEast);
            writer.WriteAttributeString(Const._prefix, Const._localeFarEast, namespaceMap[Const._ns], chineseLocale);
        }
        if (prop.HasValue(340))
        {
            complexScriptLocale = GetLocaleName((int)prop.LocaleIdBi);
            writer.WriteAttributeString(Const._prefix, Const._localeBi, namespaceMap[Const._ns], complexScriptLocale);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unlike WriteLocale, all three IDs are written without any presence check, each converted
    /// through GetLocaleName.
    /// </summary>
    private void WriteCellPadding(CellPadding info)
    {
        writer.WriteStartElement(Const._fontCharsetInfo, namespaceMap[Const._ns]);

        string fareast = GetLocaleName((int)info.GetFarEastId());
        writer.WriteAttributeString(Const._prefix, Const._farEast, namespaceMap[Const._ns], fareast);
        string ascii = GetLocaleName((int)info.GetAsciiId());
        writer.WriteAttributeString(Const._prefix, Const._ascii, namespaceMap[Const._ns], ascii);
        string highAnsi = GetLocaleName((int)info.GetHighAnsiId());
        writer.WriteAttributeString(Const._prefix, Const._highAnsi, namespaceMap[Const._ns], highAnsi);

        writer.WriteEndElement();
    }

    /// <summary>
    /// The ID 1034 is mapped directly to "en-US". Any other ID is cast to LocaleIDs and its enum
    /// name is used with underscores turned into hyphens, so a member named en_GB gives "en-GB". An
    /// ID with no matching member comes out as its number in text.
    /// </summary>
    private string GetLocaleName(int lcid)
    {
        if (lcid == 1034)
        {
            return "en-US";
        }
        else
            return ((LocaleIDs)lcid).ToString().Replace('_', '-');
    }

    /// <summary>
    /// Writes a toggle element in three states. A true value gives a bare element, a stored false
    /// value gives val set to Const._off, and an absent key writes nothing.
    /// </summary>
    private void WriteCharacterFlag(short key, string attrKeyword, CharacterFormat charFormat)
    {
        if (charFormat.GetBoolValue(key))
        {
            writer.WriteStartElement(attrKeyword, namespaceMap[Const._ns]);
            writer.WriteEndElement();
            return;
        }

        // This check is reached only when the bool is false, so a present value here means the
        // flag is explicitly off.
        if (charFormat.HasValue(key))
        {
            writer.WriteStartElement(attrKeyword, namespaceMap[Const._ns]);
            writer.WriteAttributeString(Const._val, namespaceMap[Const._ns], Const._off);
            writer.WriteEndElement();
        }
    }
    #endregion
}
