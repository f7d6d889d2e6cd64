/*
 * Turns a character format into formatting tokens for text export, appending each token to one
 * OutputBuffer. WriteCharacterFormat walks the format in a fixed order: revision marks,
 * locale/font/size groups, on/off properties, underline, spacing, script position, colors, border,
 * then more on/off properties. WriteProperty writes either the plain token or its negated form for
 * a single property id. GetStyleIndex maps revision authors to their positions in the
 * stringEntries list, which is kept on the exporter and grows across calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Builds the token run for format. A character style named by CharStyleName, when the document
    /// has one, supplies fallback underline, script-position and color values that format does not
    /// set itself.
    /// </summary>
    private OutputBuffer WriteCharacterFormat(CharacterFormat format)
    {
        OutputBuffer sb = new OutputBuffer();

        CharacterFormat baseFormat = null;
        Style style = null;

        Color baseColor = Color.Empty;

        // A null format gives an empty buffer, so callers can append the result without checking.
        if (format == null)
        {
            return sb.Append(string.Empty);
        }

        if (!String.IsNullOrEmpty(format.CharStyleName))
        {
            style = document.Styles.FindByName(format.CharStyleName);
            if (style != null && style.CharacterFormat != null)
                baseFormat = style.CharacterFormat;
        }

        // Revision data is written only when the format belongs to a TextRange. Insert is checked
        // before delete, so a format that has both writes only the insert author and date.
        if (format.OwnerBase is TextRange)
        {
            if (format.IsInsertRevision)
            {
                // The author becomes an index into stringEntries, so every run by the same author
                // writes the same number. The revision time is written as the integer from
                // ValueConverter.EncodeDateTime.
                sb.Append(separator + BookmarkStart.DecodeString("", 3) + separator + BookmarkStart.DecodeString("", 3) +
                    GetStyleIndex(format.InsertRevision.GetAuthor()));
                int revisionDate = ValueConverter.EncodeDateTime(format.InsertRevision.GetDateTime());
                sb.Append(separator + BookmarkStart.DecodeString("", 3) + revisionDate.ToString());
            }
            else if (format.IsDeleteRevision)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3) + separator + BookmarkStart.DecodeString("", 3) +
                    GetStyleIndex(format.DeleteRevision.GetAuthor()));
                int revisionDate = ValueConverter.EncodeDateTime(format.DeleteRevision.GetDateTime());
                sb.Append(separator + BookmarkStart.DecodeString("", 3) + revisionDate.ToString());
            }
        }

        // Both branches write two locale/font/size groups, in opposite order. The bidi branch
        // writes LocaleIdASCII with FontSize first and then LocaleIdBi with FontSizeBidi. The
        // other branch writes the Bi pair first.
        if (format.Bidi)
        {
            sb.Append(separator + BookmarkStart.DecodeString("", 3) + separator + BookmarkStart.DecodeString("", 3)
                + separator + BookmarkStart.DecodeString("", 3) + format.LocaleIdASCII.ToString());
            sb.Append(GetFontName(format));

            if (format.OwnerBase is ParagraphStyle || format.HasValue(190))
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
                // Sizes are written doubled, so 10.5 is written as 21.
                sb.Append(format.FontSize * 2f);
            }

            sb.Append(separator + BookmarkStart.DecodeString("", 3) + separator + BookmarkStart.DecodeString("", 3)
                + separator + BookmarkStart.DecodeString("", 3) + format.LocaleIdBi.ToString());
            sb.Append(GetFontStyleName(format));

            // The second size group is also written when FontSize differs from 12, even if the
            // first group was skipped.
            if (format.OwnerBase is ParagraphStyle || format.HasValue(190) || format.FontSize != 12f)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
                sb.Append(format.FontSizeBidi * 2f);
            }
        }
        else
        {
            sb.Append(separator + BookmarkStart.DecodeString("", 3) + separator + BookmarkStart.DecodeString("", 3)
                + separator + BookmarkStart.DecodeString("", 3) + format.LocaleIdBi.ToString());
            sb.Append(GetFontName(format));

            if (format.OwnerBase is ParagraphStyle || format.HasValue(190))
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
                sb.Append(format.FontSizeBidi * 2f);
            }

            sb.Append(separator + BookmarkStart.DecodeString("", 3) + separator + BookmarkStart.DecodeString("", 3)
                + separator + BookmarkStart.DecodeString("", 3) + format.LocaleIdASCII.ToString());
            sb.Append(GetFontStyleName(format));

            if (format.OwnerBase is ParagraphStyle || format.HasValue(190) || format.FontSize != 12f)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
                sb.Append(format.FontSize * 2f);
            }
        }

        // Only style names found in EscapeMap add text here. Any other name adds nothing.
        if (!String.IsNullOrEmpty(format.CharStyleName) && EscapeMap().ContainsKey(format.CharStyleName))
        {
            sb.Append(EscapeMap()[format.CharStyleName]);
        }

        WriteProperty(60, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(70, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(120, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(110, separator + BookmarkStart.DecodeString("", 3), format, sb);

        // The format's own underline takes precedence. The style's underline is used only when the
        // format has none.
        if (format.HasValue(140))
        {
            WriteUnderline(format.UnderlineStyle, sb);
        }
        else if (baseFormat != null && baseFormat.HasValue(140))
        {
            WriteUnderline(baseFormat.UnderlineStyle, sb);
        }

        WriteProperty(80, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(300, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(100, separator + BookmarkStart.DecodeString("", 3), format, sb);

        // Spacing is scaled twice and truncated toward zero. For 1.5 this gives 3 and 30. For 0.3
        // it gives 0 and 6.
        if (format.CharacterSpacing != 0f)
        {
            sb.Append(separator + BookmarkStart.DecodeString("", 3) + ((int)(format.CharacterSpacing * 2f)));
            sb.Append(separator + BookmarkStart.DecodeString("", 3) + ((int)(format.CharacterSpacing * 20f)));
        }

        // Script position uses the same precedence as underline: the format's own value first,
        // then the style's.
        if (format.HasValue(210))
        {
            if (format.SubSuperScript == SubSuperScript.SuperScript)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
            }
            else if (format.SubSuperScript == SubSuperScript.SubScript)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
            }
            else if (format.SubSuperScript == SubSuperScript.None)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
            }
        }
        else if (baseFormat != null && baseFormat.HasValue(210))
        {
            if (baseFormat.SubSuperScript == SubSuperScript.SuperScript)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
            }
            else if (baseFormat.SubSuperScript == SubSuperScript.SubScript)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
            }
            else if (baseFormat.SubSuperScript == SubSuperScript.None)
            {
                sb.Append(separator + BookmarkStart.DecodeString("", 3));
            }
        }

        // baseColor stays Color.Empty when no style format was found. Otherwise it is reloaded
        // from the style before each of the three color tokens.
        if (baseFormat != null)
        {
            baseColor = baseFormat.TextColor;
        }
        sb.Append(BuildColorStyle(format, format.TextColor, baseFormat, baseColor, 160, separator + BookmarkStart.DecodeString("", 3)));

        if (baseFormat != null)
        {
            baseColor = baseFormat.TextBackgroundColor;
        }
        sb.Append(BuildColorStyle(format, format.TextBackgroundColor, baseFormat, baseColor, 9, separator + BookmarkStart.DecodeString("", 3)));

        if (baseFormat != null)
        {
            baseColor = baseFormat.HighlightColor;
        }
        sb.Append(BuildColorStyle(format, format.HighlightColor, baseFormat, baseColor, 20, separator + BookmarkStart.DecodeString("", 3)));

        sb.Append(BuildBorder(format.Border));

        WriteProperty(110, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(130, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(90, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(120, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(170, separator + BookmarkStart.DecodeString("", 3), format, sb);
        WriteProperty(180, separator + BookmarkStart.DecodeString("", 3), format, sb);
        return sb;
    }

    /// <summary>
    /// Returns the position of nun in stringEntries, adding nun on first sight. Positions never
    /// change once assigned, because entries are only appended.
    /// </summary>
    private int GetStyleIndex(string nun)
    {
        int step = 7;
        // A new or emptied list is seeded with one decoded entry at index 0. This makes the first
        // new name index 1.
        if (stringEntries == null || stringEntries.Count == 0)
        {
            stringEntries = new List<string>();
            stringEntries.Add(BookmarkStart.DecodeString("", step));
        }

        // Duplicates are not added again, so IndexOf returns the position from the first time nun
        // was added.
        if (!stringEntries.Contains(nun))
            stringEntries.Add(nun);

        return stringEntries.IndexOf(nun);
    }

    /// <summary>
    /// Writes one on/off property. An explicit true writes tagOpen alone, an explicit false writes
    /// tagOpen with a decoded suffix, and these two checks are made before any stored value is
    /// read.
    /// </summary>
    private void WriteProperty(short id, string tagOpen, CharacterFormat oFormat, OutputBuffer sb)
    {
        bool isOn = oFormat.IsPropertyTrue(id);

        if (isOn)
        {
            sb.Append(tagOpen);
            return;
        }

        if (oFormat.IsPropertyFalse(id))
        {
            sb.Append(tagOpen + BookmarkStart.DecodeString("", 12));
            return;
        }

        // If neither explicit check applies, the stored bool picks between the same two outputs. A
        // property with no value writes nothing.
        if (oFormat.HasValue(id))
        {
            if (oFormat.GetBoolValue(id))
            {
                sb.Append(tagOpen);
            }
            else
            {
                sb.Append(tagOpen + BookmarkStart.DecodeString("", 12));
            }
        }
    }
}
