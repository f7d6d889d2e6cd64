/*
 * Writes parts of a Word document model as XML elements through the shared writer and namespace
 * map: paragraph frame and drop-cap settings, borders, character locales, a group of locale
 * settings and on/off character properties. Each method opens one element, adds attributes mostly
 * only for properties the format object reports as set through HasKey or HasValue, and then closes
 * that element. Callers must therefore invoke them while the writer is positioned inside the
 * intended parent element. Locale numbers all pass through LocaleName, which turns 1034 into an
 * empty string and hands every other number to AlignmentConverter.abil.
 */
using System;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec;

/// <summary>
/// Exports Word model to WML.
/// </summary>
internal partial class DocumentFieldWriter : IDisposable
{
    #region Methods

    /// <summary>
    /// Writes the paragraph frame related contents into the writer.
    /// </summary>
    /// <param name="format">An instance of <see cref="ParagraphFormat"/>.</param>
    private void WriteParagraphFrame(ParagraphFormat format, bool isFirstParagraph)
    {
        string tag;
        writer.StartElementInNamespace("", namespaceMap[""]);

        // The drop-cap attribute needs both key 1440 and a nonzero position; Normal selects one
        // value and any other nonzero position selects the other.
        if (format.HasKey(1440))
        {
            if (format.DropCapPosition != 0)
            {
                if (format.DropCapPosition == RowHeightRule.Normal)
                    tag = "";
                else
                    tag = "";
                writer.WriteFullAttribute("", "", namespaceMap[""], tag);
            }
        }

        // Lines-to-drop is written only when key 1450 is present and the count is positive, so a
        // zero or negative count produces no attribute.
        if (format.HasKey(1450) && format.DropCapLinesToDrop > 0)
            writer.WriteFullAttribute("", "", namespaceMap[""], format.DropCapLinesToDrop.ToString());

        string hAnchor;

        // Each frame property below is gated by its own key in format.Frame, so an unset property
        // adds no attribute at all rather than a default value.
        if (format.Frame.HasKey(11))
        {
            // An anchor of 0 is written as a fixed literal instead of the converter's lower-cased
            // text.
            if (format.FrameHorizontalAnchor == 0)
                hAnchor = "";
            else
                hAnchor = AlignmentConverter.abil(format.FrameHorizontalAnchor).ToLower();

            writer.WriteFullAttribute("", "", namespaceMap[""], hAnchor);
        }

        if (format.Frame.HasKey(12))
            writer.WriteFullAttribute("", "", namespaceMap[""], AlignmentConverter.abil(format.FrameVerticalAnchor).ToLower());

        // Positions, sizes and distances go through FormatRoundedNumber before being written.
        if (format.Frame.HasKey(3))
            writer.WriteFullAttribute("", "", namespaceMap[""], FormatRoundedNumber(format.FrameX));

        if (format.Frame.HasKey(8))
            writer.WriteFullAttribute("", "", namespaceMap[""], AlignmentConverter.abil(format.FrameHorizontalPosition).ToLower());

        if (format.Frame.HasKey(4))
            writer.WriteFullAttribute("", "", namespaceMap[""], FormatRoundedNumber(format.FrameY));

        if (format.Frame.HasKey(15))
            writer.WriteFullAttribute("", "", namespaceMap[""], AlignmentConverter.abil(format.FrameVerticalPosition).ToLower());

        if (format.Frame.HasKey(17))
            writer.WriteFullAttribute("", "", namespaceMap[""], FormatRoundedNumber(format.FrameWidth));

        if (format.Frame.HasKey(6))
            writer.WriteFullAttribute("", "", namespaceMap[""], FormatRoundedNumber(format.FrameHeight));

        // Only Auto, Exact and AtLeast write an attribute; any other value from the frame writes
        // nothing.
        if (format.Frame.HasKey(7))
            switch (format.Frame.ndb())
            {
                case ScanMode.Auto:
                    writer.WriteFullAttribute("", "", namespaceMap[""], "");
                    break;
                case ScanMode.Exact:
                    writer.WriteFullAttribute("", "", namespaceMap[""], "");
                    break;
                case ScanMode.AtLeast:
                    writer.WriteFullAttribute("", "", namespaceMap[""], "");
                    break;
            }

        // wrap starts empty so that a missing key 18, or a wrap type matching no case, leaves it
        // empty and skips the attribute after the switch.
        string wrap = string.Empty;

        if (format.Frame.HasKey(18))
            switch (format.FrameWrapType)
            {
                case Repeat.Auto:
                    wrap = "";
                    break;
                case Repeat.NotBeside:
                    wrap = "";
                    break;
                case Repeat.Around:
                    wrap = "";
                    break;
                case Repeat.Tight:
                    wrap = "";
                    break;
                case Repeat.Through:
                    wrap = "";
                    break;
                case Repeat.None:
                    wrap = "";
                    break;
            }

        // The wrap attribute is written with WriteEncodedAttribute rather than WriteFullAttribute.
        if (!string.IsNullOrEmpty(wrap))
            writer.WriteEncodedAttribute("", namespaceMap[""], wrap);

        if (format.Frame.HasKey(9))
            writer.WriteFullAttribute("", "", namespaceMap[""], FormatRoundedNumber(format.FrameHorizontalDistanceFromText));

        if (format.Frame.HasKey(16))
            writer.WriteFullAttribute("", "", namespaceMap[""], FormatRoundedNumber(format.FrameVerticalDistanceFromText));

        // Anchor lock is written as one of two literals chosen by FrameAnchorLock.
        if (format.Frame.HasKey(5))
            writer.WriteFullAttribute("", "AnchorLock", namespaceMap[""], format.FrameAnchorLock ? "" : "");

        // Every path reaches this close, so the frame element opened at the start is balanced even
        // when no attributes were written.
        writer.EndElement();
    }

    /// <summary>
    /// Writes the border format related contents into the writer.
    /// </summary>
    /// <param name="border">The border.</param>
    /// <param name="type">The type.</param>
    /// <param name="factor">The factor.</param>
    private void WriteBorder(Border border, string type, int factor)
    {
        BorderStyle borderType;
        int lineWidth;
        float space;
        Color borderColor;
        // A default border returns before any output, so not even an empty element is written for
        // it.
        if (border.IsDefault)
            return;

        borderType = border.BorderType;
        // The product is truncated toward zero by the int cast; for example a LineWidth of 0.75
        // with factor 8 gives 6, and 0.5 with factor 3 gives 1.5, written as 1.
        lineWidth = (int)(border.LineWidth * factor);
        space = border.Space;
        // A cleared border writes its element with a single fixed attribute and returns, skipping
        // style, width, space, color and shadow.
        if (borderType == BorderStyle.Cleared)
        {
            writer.StartElementInNamespace(type, namespaceMap[""]);
            writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
            return;
        }

        writer.StartElementInNamespace(type, namespaceMap[""]);
        writer.WriteFullAttribute("", "", namespaceMap[""], GetBorderStyleName(borderType));
        writer.WriteEncodedAttribute("", namespaceMap[""], lineWidth.ToString());
        writer.WriteEncodedAttribute("", namespaceMap[""], space.ToString());
        borderColor = border.Color;
        // An empty or black color writes a fixed literal; any other color is converted with
        // ColorToHex.
        if (!borderColor.IsEmpty && border.Color != Color.Black)
            writer.WriteEncodedAttribute("", namespaceMap[""], ColorToHex(border.Color));
        else
            writer.WriteEncodedAttribute("", namespaceMap[""], "");

        // The shadow attribute is added only when Shadow is true; false writes nothing.
        if (border.Shadow)
            writer.WriteEncodedAttribute("", namespaceMap[""], "");

        writer.EndElement();
    }

    /// <summary>
    /// Writes the Character Format related contents into the writer.
    /// </summary>
    /// <param name="format">An instance of <see cref="CharacterFormat"/>.</param>
    private void WriteCharacterLocales(CharacterFormat format)
    {
        string a, b, c;
        // Each of the three locale attributes depends on its own key, so an element with no
        // attributes is written when none of them has a value.
        writer.StartElementInNamespace("", namespaceMap[""]);
        if (format.HasValue(380))
        {
            a = LocaleName(format.LocaleIdASCII);
            writer.WriteFullAttribute("", "", namespaceMap[""], a);
        }
        if (format.HasValue(390))
        {
            b = LocaleName(format.LocaleIdFarEast);
            writer.WriteFullAttribute("", "", namespaceMap[""], b);
        }
        if (format.HasValue(340))
        {
            c = LocaleName(format.LocaleIdBi);
            writer.WriteFullAttribute("", "", namespaceMap[""], c);
        }
        writer.EndElement();
    }

    private void WriteLanguage(LocaleSettings toc)
    {
        string web, hyphen, underline;
        // Unlike the character locales, all three attributes here are written unconditionally,
        // each value cast to int and passed through LocaleName.
        writer.StartElementInNamespace("TableOfContents", namespaceMap[""]);

        web = LocaleName((int)toc.lor());
        writer.WriteFullAttribute("", "WebOption", namespaceMap[""], web);

        hyphen = LocaleName((int)toc.los());
        writer.WriteFullAttribute("", "Hyphens", namespaceMap[""], hyphen);

        underline = LocaleName((int)toc.loq());
        writer.WriteFullAttribute("", "Underline", namespaceMap[""], underline);

        writer.EndElement();
    }

    /// <summary>
    /// Gets the string value of <see cref="LocaleIDs"/>.
    /// </summary>
    /// <param name="localeID">An instance of <see cref="LocaleIDs"/></param>
    /// <returns>String value of a locale.</returns>
    private string LocaleName(int localeID)
    {
        // ID 1034 returns an empty string instead of the converter result; any other ID is cast to
        // LocaleIDs and converted.
        if (localeID == 1034)
            return string.Empty;

        return AlignmentConverter.abil((LocaleIDs)localeID);
    }

    /// <summary>
    /// Writes the Boolean value of the key into the writer.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="attribute"></param>
    /// <param name="format"></param>
    private void WriteCharacterProperty(short key, string attribute, CharacterFormat format)
    {
        bool flag;

        // A true result from format.ajpd writes a bare element; otherwise an element with a
        // "false" attribute is written only when the key has a stored value, and a key with no
        // value writes nothing.
        flag = format.ajpd(key);
        if (flag)
        {
            writer.StartElementInNamespace(attribute, namespaceMap[""]);
            writer.EndElement();
        }
        else if (format.HasValue(key))
        {
            writer.StartElementInNamespace(attribute, namespaceMap[""]);
            writer.WriteEncodedAttribute("", namespaceMap[""], "false");
            writer.EndElement();
        }
    }

    #endregion
}
