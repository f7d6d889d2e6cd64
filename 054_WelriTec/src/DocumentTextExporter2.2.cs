/*
 * Builds a string of formatting codes for a character format by joining decoded tokens with the
 * format's values. The main method first falls back to the document's default character format
 * when the given one sets no properties. It then looks up the named character style so that
 * underline, sub/superscript and the three colors can fall back to it. Next it writes two
 * locale/font/size groups in an order set by the Bidi flag, then the mapped style entry, the flag
 * properties through AppendProperty, the colors through ResolveColor and the border.
 */
using System;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using System.Drawing;
using Spire.CompoundFile.Doc;
using Spire.License;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    /// <summary>
    /// Returns an empty string for a null format, otherwise the concatenated codes; the method may
    /// call itself once with the document's default format.
    /// </summary>
    private string CharacterFormatToRtf(CharacterFormat format)
    {
        // Every token decoded in this method uses this key, while AppendProperty decodes its
        // suffix with key 12.
        int textKey = 6;
        if (format == null)
        {
            return string.Empty;
        }
        else
        {
            CharacterFormat charformat = (CharacterFormat)null;
            // An empty property list counts as "nothing set", so the default format is written
            // instead; the ReferenceEquals check stops endless recursion when the default format
            // itself is empty.
            if (format.Sprms != null && format.Sprms.GetCount() == 0 &&
                document.DefCharFormat != null && !ReferenceEquals(format, document.DefCharFormat))
            {
                return CharacterFormatToRtf(document.DefCharFormat);
            }
            if (!string.IsNullOrEmpty(format.CharStyleName))
            {
                // If no style with that name exists, charformat stays null and every style
                // fallback below is skipped.
                Style charStyle = document.Styles.FindByName(format.CharStyleName);
                if (charStyle != null)
                {
                    charformat = charStyle.CharacterFormat;
                }
            }
            // The buffer is disposed when this block ends, so the result is taken with ToString
            // before leaving it.
            using (TextBuffer sb = new TextBuffer())
            {
                // With Bidi set, the first group pairs the ASCII locale with the bidi font name
                // and FontSize, and the second pairs the bidi locale with the regular font name
                // and FontSizeBidi.
                if (format.Bidi)
                {
                    sb.Append(newLine + ClipboardData.DecodeString("", textKey) + newLine + ClipboardData.DecodeString("", textKey) +
                        newLine + ClipboardData.DecodeString("", textKey) + format.LocaleIdASCII);
                    sb.Append(WriteBidiFontName(format));
                    // The size is written only for formats owned by a paragraph style or when
                    // property key 3 is set, so other formats inherit the size.
                    if (format.OwnerBase is ParagraphStyle || format.HasValue(3))
                    {
                        sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                        // The size is doubled before writing, so a FontSize of 10.5 is written as
                        // 21.
                        sb.Append(format.FontSize * 2f);
                    }
                    sb.Append(newLine + ClipboardData.DecodeString("", textKey) + newLine + ClipboardData.DecodeString("", textKey) +
                        newLine + ClipboardData.DecodeString("", textKey) + format.LocaleIdBi);
                    sb.Append(WriteFontName(format));
                    if (format.OwnerBase is ParagraphStyle || format.HasValue(3))
                    {
                        sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                        sb.Append(format.FontSizeBidi * 2f);
                    }
                }
                else
                {
                    // Without Bidi, the first group pairs the bidi locale with the bidi font name
                    // and FontSizeBidi, and the second pairs the ASCII locale with the regular
                    // font name and FontSize.
                    sb.Append(newLine + ClipboardData.DecodeString("", textKey) + newLine + ClipboardData.DecodeString("", textKey) +
                        newLine + ClipboardData.DecodeString("", textKey) + format.LocaleIdBi);
                    sb.Append(WriteBidiFontName(format));
                    if (format.OwnerBase is ParagraphStyle || format.HasValue(3))
                    {
                        sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                        sb.Append(format.FontSizeBidi * 2f);
                    }
                    sb.Append(newLine + ClipboardData.DecodeString("", textKey) + newLine + ClipboardData.DecodeString("", textKey) +
                        newLine + ClipboardData.DecodeString("", textKey) + format.LocaleIdASCII);
                    sb.Append(WriteFontName(format));
                    if (format.OwnerBase is ParagraphStyle || format.HasValue(3))
                    {
                        sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                        sb.Append(format.FontSize * 2f);
                    }
                }
                if (!string.IsNullOrEmpty(format.CharStyleName))
                {
                    // A style name missing from FontNameMap adds nothing; FontNameMap is called
                    // twice, once to test the key and once to read the value.
                    if (FontNameMap().ContainsKey(format.CharStyleName))
                    {
                        sb.Append(FontNameMap()[format.CharStyleName]);
                    }
                }
                // These flag properties read only from the format itself, with no style fallback,
                // unlike underline and sub/superscript.
                this.AppendProperty((short)4, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)5, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                // The format's own underline wins; the style's underline is used only when the
                // format leaves key 7 unset.
                if (format.HasValue(7))
                {
                    this.WriteUnderline(format.UnderlineStyle, sb);
                }
                else if (charformat != null && charformat.HasValue(7))
                {
                    this.WriteUnderline(charformat.UnderlineStyle, sb);
                }
                this.AppendProperty((short)6, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)14, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)50, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                if (format.HasValue(10))
                {
                    // Any SubSuperScript value other than the three listed cases appends nothing.
                    switch (format.SubSuperScript)
                    {
                        case SubSuperScript.SuperScript:
                            sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                            break;
                        case SubSuperScript.SubScript:
                            sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                            break;
                        case SubSuperScript.None:
                            sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                            break;
                        default:
                            break;
                    }
                }
                else if (charformat != null && charformat.HasValue(10))
                {
                    switch (charformat.SubSuperScript)
                    {
                        case SubSuperScript.SuperScript:
                            sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                            break;
                        case SubSuperScript.SubScript:
                            sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                            break;
                        case SubSuperScript.None:
                            sb.Append(newLine + ClipboardData.DecodeString("", textKey));
                            break;
                        default:
                            break;
                    }
                }
                // cc holds the style's color for each ResolveColor call and stays Color.Empty when
                // there is no style.
                Color cc = Color.Empty;
                if (charformat != null)
                {
                    cc = charformat.TextColor;
                }
                // ResolveColor receives both the format's color and the style's color along with a
                // property key (1, 9 or 63) and a prefix, and returns the text to append.
                sb.Append(this.ResolveColor(format, format.TextColor, charformat, cc, 1, newLine + ClipboardData.DecodeString("", textKey)));
                if (charformat != null)
                {
                    cc = charformat.TextBackgroundColor;
                }
                sb.Append(this.ResolveColor(format, format.TextBackgroundColor, charformat, cc, 9, newLine + ClipboardData.DecodeString("", textKey)));
                if (charformat != null)
                {
                    cc = charformat.HighlightColor;
                }
                sb.Append(this.ResolveColor(format, format.HighlightColor, charformat, cc, 63, newLine + ClipboardData.DecodeString("", textKey)));
                sb.Append(this.BorderToString(format.Border));
                this.AppendProperty((short)55, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)53, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)71, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)54, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)51, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                this.AppendProperty((short)52, newLine + ClipboardData.DecodeString("", textKey), format, sb);
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// Writes the prefix alone when the key's value is true, the prefix plus a decoded suffix when
    /// the key is present but false, and nothing when the key is absent.
    /// </summary>
    private void AppendProperty(short key, string prefix, CharacterFormat charformat, TextBuffer sb)
    {
        if (charformat.GetBoolean(key))
        {
            sb.Append(prefix);
        }
        else if (charformat.ContainsKey(key))
        {
            sb.Append(prefix + ClipboardData.DecodeString("", 12));
        }
    }
}
