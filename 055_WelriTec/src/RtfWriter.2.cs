/*
 * Turns paragraphs and character formats into text appended to the shared HeaderBuilder().
 * WriteParagraph emits the list text first, then the paragraph style, then each item through
 * WriteParagraphObject, and finally, if ShouldKeepParagraph allows, a paragraph break. The break
 * carries the markup from BuildCharacterStyle. That method assembles a string from the format's
 * locale, font and size values. It falls back to the format's named character style for underline,
 * sub/superscript and colours. Boolean properties go through AppendStyleProperty, which writes one
 * marker when a key is on and a longer marker when the key is stored but off.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfWriter : DocumentWriterBase
{
    /// <summary>
    /// All parts go to the same HeaderBuilder(), so order is what places the list and paragraph
    /// formatting ahead of the paragraph's items and the break after them.
    /// </summary>
    private void WriteParagraph(Paragraph para)
    {
        string listStr = BuildListFormatText(para.ListFormat);
        HeaderBuilder().Append(listStr);
        string format = BuildParagraphStyle(para.Format, para);
        HeaderBuilder().Append(format);
        //child object
        ParagraphBase childObj = null;
        // Items are written in index order. With no items, only the formatting text and the
        // optional break are written.
        for (int i = 0; i < para.Items.Count; i++)
        {
            childObj = para.Items[i];
            WriteParagraphObject(childObj);
        }
        // When ShouldKeepParagraph returns false, no break is written and the next content follows
        // directly in the builder.
        if (ShouldKeepParagraph(para))
        {
            WriteParagraphBreak(para);
        }
    }

    /// <summary>
    /// Builds the break in a local TextBuilder and appends it in one piece, followed by a newline.
    /// The break's character format sits between a leading marker and the separator-marker pair,
    /// and a trailing marker closes it.
    /// </summary>
    private void WriteParagraphBreak(Paragraph para)
    {
        int key = 5;
        TextBuilder builder = new TextBuilder();
        builder.Append(BookmarkStart.b("", key));
        builder.Append(BuildCharacterStyle(para.BreakCharacterFormat));
        builder.Append(Separator + BookmarkStart.b("", key));
        builder.Append(BookmarkStart.b("", key));
        HeaderBuilder().Append(builder.ToString());
        HeaderBuilder().Append(Environment.NewLine);
    }

    /// <summary>
    /// Returns the markup rather than writing it. A null format gives an empty string, so callers
    /// can append the result unconditionally.
    /// </summary>
    private string BuildCharacterStyle(CharacterFormat charFormat)
    {
        int key = 6;
        if (charFormat == null)
            return string.Empty;

        // A format whose Sprms collection exists but is empty is replaced by the document default.
        // The ReferenceEquals check keeps the default from recursing into itself, so this recurses
        // at most once. A null Sprms collection does not trigger the fallback.
        if (charFormat.Sprms != null && charFormat.Sprms.GetCount() == 0
            && document.DefCharFormat != null && !ReferenceEquals(charFormat, document.DefCharFormat))
        {
            return BuildCharacterStyle(document.DefCharFormat);
        }

        CharacterFormat chrStyle = null;
        Style style = null;
        //Character style
        if (!string.IsNullOrEmpty(charFormat.CharStyleName))
        {
            style = this.document.Styles.FindByName(charFormat.CharStyleName);
            if (style != null && style.CharacterFormat != null)
            {
                chrStyle = style.CharacterFormat;
            }
        }

        TextBuilder builder = new TextBuilder();
        // Bidi only decides which group comes first. With Bidi set, the ASCII locale goes with the
        // bidi font name and FontSize, and then the Bi locale goes with GetFontName and
        // FontSizeBidi. Otherwise the Bi locale, bidi font and FontSizeBidi come first.
        if (charFormat.Bidi)
        {
            builder.Append(Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + charFormat.LocaleIdASCII.ToString());
            builder.Append(GetFontNameBidi(charFormat));
            if (charFormat.OwnerBase is ParagraphStyle)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                // Sizes are written doubled, so 10.5 becomes 21. A size is written only when the
                // owner is a ParagraphStyle or HasValue(3) is true.
                builder.Append(charFormat.FontSize * 2f);
            }
            else if (charFormat.HasValue(3))
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                builder.Append(charFormat.FontSize * 2f);
            }

            builder.Append(Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + charFormat.LocaleIdBi.ToString());
            builder.Append(GetFontName(charFormat));
            if (charFormat.OwnerBase is ParagraphStyle)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                builder.Append(charFormat.FontSizeBidi * 2f);
            }
            else if (charFormat.HasValue(3))
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                builder.Append(charFormat.FontSizeBidi * 2f);
            }
        }
        else
        {
            builder.Append(Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + charFormat.LocaleIdBi.ToString());
            builder.Append(GetFontNameBidi(charFormat));
            if (charFormat.OwnerBase is ParagraphStyle)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                builder.Append(charFormat.FontSizeBidi * 2f);
            }
            else if (charFormat.HasValue(3))
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                builder.Append(charFormat.FontSizeBidi * 2f);
            }

            builder.Append(Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + Separator + BookmarkStart.b("", key) + charFormat.LocaleIdASCII.ToString());
            builder.Append(GetFontName(charFormat));
            if (charFormat.OwnerBase is ParagraphStyle)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                builder.Append(charFormat.FontSize * 2f);
            }
            else if (charFormat.HasValue(3))
            {
                builder.Append(Separator + BookmarkStart.b("", key));
                builder.Append(charFormat.FontSize * 2f);
            }
        }

        // Text stored under the character style's name in Replacements() is appended as it stands.
        if (!string.IsNullOrEmpty(charFormat.CharStyleName) && Replacements().ContainsKey(charFormat.CharStyleName))
        {
            builder.Append(Replacements()[charFormat.CharStyleName]);
        }

        // Each AppendStyleProperty call adds nothing when its key is neither true nor stored, so
        // unset properties leave no trace.
        AppendStyleProperty((short)4, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)5, Separator + BookmarkStart.b("", key), charFormat, builder);

        // A value on the format itself takes precedence over the character style's value. When
        // neither has one, no underline markup is written.
        if (charFormat.HasValue(7))
        {
            WriteUnderline(charFormat.UnderlineStyle, builder);
        }
        else if (chrStyle != null && chrStyle.HasValue(7))
        {
            WriteUnderline(chrStyle.UnderlineStyle, builder);
        }

        AppendStyleProperty((short)6, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)14, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)50, Separator + BookmarkStart.b("", key), charFormat, builder);

        // Same precedence as underline. A SubSuperScript value other than the three tested ones
        // adds nothing.
        if (charFormat.HasValue(10))
        {
            if (charFormat.SubSuperScript == SubSuperScript.SuperScript)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
            }
            else if (charFormat.SubSuperScript == SubSuperScript.SubScript)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
            }
            else if (charFormat.SubSuperScript == SubSuperScript.None)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
            }
        }
        else if (chrStyle != null && chrStyle.HasValue(10))
        {
            if (chrStyle.SubSuperScript == SubSuperScript.SuperScript)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
            }
            else if (chrStyle.SubSuperScript == SubSuperScript.SubScript)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
            }
            else if (chrStyle.SubSuperScript == SubSuperScript.None)
            {
                builder.Append(Separator + BookmarkStart.b("", key));
            }
        }

        // styleColor is reassigned before each colour only when a style exists. Without a style,
        // Color.Empty is passed for text, background and highlight alike.
        Color styleColor = Color.Empty;
        if (chrStyle != null)
        {
            styleColor = chrStyle.TextColor;
        }
        // ResolveColorValue receives both the format's colour and the style's colour, so the
        // choice between them is made there.
        builder.Append(ResolveColorValue(charFormat, charFormat.TextColor, chrStyle, styleColor, 1, Separator + BookmarkStart.b("", key)));

        if (chrStyle != null)
        {
            styleColor = chrStyle.TextBackgroundColor;
        }
        builder.Append(ResolveColorValue(charFormat, charFormat.TextBackgroundColor, chrStyle, styleColor, 9, Separator + BookmarkStart.b("", key)));

        if (chrStyle != null)
        {
            styleColor = chrStyle.HighlightColor;
        }
        builder.Append(ResolveColorValue(charFormat, charFormat.HighlightColor, chrStyle, styleColor, 63, Separator + BookmarkStart.b("", key)));

        // The border is written after the colours. The remaining boolean properties follow it.
        builder.Append(FormatBorder(charFormat.Border));
        AppendStyleProperty((short)55, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)53, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)71, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)54, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)51, Separator + BookmarkStart.b("", key), charFormat, builder);
        AppendStyleProperty((short)52, Separator + BookmarkStart.b("", key), charFormat, builder);
        return builder.ToString();
    }

    /// <summary>
    /// If the key is true, only the prefix is appended. If it is false but present in the format,
    /// the prefix plus one more marker is appended. For example, a stored false value gives
    /// prefix+marker, and an absent key gives nothing.
    /// </summary>
    private void AppendStyleProperty(short propertyKey, string booPrefix, CharacterFormat charFormat, TextBuilder builder)
    {
        int key = 14;
        bool enabled = charFormat.GetBoolValue(propertyKey);
        if (enabled)
        {
            builder.Append(booPrefix);
            return;
        }
        else if (charFormat.HasKey(propertyKey))
        {
            builder.Append(booPrefix + BookmarkStart.b("", key));
        }
    }
}
