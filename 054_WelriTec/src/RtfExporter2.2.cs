/*
 * Builds the run-property text for one CharacterFormat in a single RtfBuilder: revision marks,
 * locale and font entries, doubled font sizes, on/off properties, underline, vertical alignment,
 * spacing, three colours and the border, in that order. Underline, vertical alignment and colours
 * fall back to the format of the run's named character style when the run sets no value of its
 * own. Revision author names become list indexes through InternString, whose table lives in
 * outputLines and persists across calls on the same instance, so one author keeps one index.
 * AppendProperty renders each on/off property as either the bare separator or the separator
 * followed by "b".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
    /// <summary>
    /// Emits entries in a fixed order, so moving a block changes the output text even when the same
    /// properties are set.
    /// </summary>
    private RtfBuilder BuildRunProperties(CharacterFormat format)
    {
        CharacterFormat baseFormat = null;
        Style style = null;
        Color baseColor = default(Color);
        RtfBuilder builder = default(RtfBuilder);
        if (format == null)
        {
            // A null format still yields a non-null builder holding only empty text, so callers
            // can append the result unconditionally.
            return new RtfBuilder().AppendText(string.Empty);
        }
        builder = new RtfBuilder();
        // When the name matches no style, or the style has no CharacterFormat, baseFormat stays
        // null and every fallback below writes nothing.
        if (!string.IsNullOrEmpty(format.CharStyleName))
        {
            style = this.document.Styles.FindByName(format.CharStyleName);
            if (style != null && style.CharacterFormat != null)
            {
                baseFormat = style.CharacterFormat;
            }
        }
        // Revision marks are written only for formats owned by a TextRange, and an insert revision
        // takes priority, so a format flagged as both inserted and deleted emits only the insert
        // mark.
        if (format.OwnerBase is TextRange)
        {
            if (format.IsInsertRevision)
            {
                builder.AppendText(this.separator + "ins" + this.separator + "author" + this.InternString(format.InsertRevision.GetAuthor()));
                builder.AppendText(this.separator + "date" + ValueConverter2.PackDateTime(format.InsertRevision.GetDateTime()));
            }
            else
            {
                if (format.IsDeleteRevision)
                {
                    builder.AppendText(this.separator + "del" + this.separator + "author" + this.InternString(format.DeleteRevision.GetAuthor()));
                    builder.AppendText(this.separator + "date" + ValueConverter2.PackDateTime(format.DeleteRevision.GetDateTime()));
                }
            }
        }
        // The two branches write the same kinds of entries but swap their order: with Bidi set,
        // the ASCII locale, bidi font name and "sz" come first, followed by the Bi locale, font
        // name and "szCs"; without Bidi, the Bi locale, bidi font name and "szCs" come first.
        if (format.Bidi)
        {
            builder.AppendText(this.separator + "lang" + this.separator + "eastAsia" + this.separator + "bidi" + format.LocaleIdASCII.ToString());
            builder.AppendText(this.GetBidiFontName(format));
            if (format.OwnerBase is ParagraphStyle)
            {
                builder.AppendText(this.separator + "sz");
                // The point size is doubled before writing, so a 10.5 pt font is written as 21.
                builder.AppendFloat(format.FontSize * 2f);
            }
            else
            {
                // Outside paragraph styles, the first size is written only when key 190 holds an
                // explicit value.
                if (format.HasValue(190))
                {
                    builder.AppendText(this.separator + "sz");
                    builder.AppendFloat(format.FontSize * 2f);
                }
            }
            builder.AppendText(this.separator + "lang" + this.separator + "eastAsia" + this.separator + "bidi" + format.LocaleIdBi.ToString());
            builder.AppendText(this.GetFontName(format));
            if (format.OwnerBase is ParagraphStyle)
            {
                builder.AppendText(this.separator + "szCs");
                builder.AppendFloat(format.FontSizeBidi * 2f);
            }
            else
            {
                // The second size entry is also written whenever FontSize differs from 12, even
                // without key 190; this test reads FontSize, not FontSizeBidi.
                if (format.HasValue(190) || format.FontSize != 12f)
                {
                    builder.AppendText(this.separator + "szCs");
                    builder.AppendFloat(format.FontSizeBidi * 2f);
                }
            }
        }
        else
        {
            builder.AppendText(this.separator + "lang" + this.separator + "eastAsia" + this.separator + "bidi" + format.LocaleIdBi.ToString());
            builder.AppendText(this.GetBidiFontName(format));
            if (format.OwnerBase is ParagraphStyle)
            {
                builder.AppendText(this.separator + "szCs");
                builder.AppendFloat(format.FontSizeBidi * 2f);
            }
            else
            {
                if (format.HasValue(190))
                {
                    builder.AppendText(this.separator + "szCs");
                    builder.AppendFloat(format.FontSizeBidi * 2f);
                }
            }
            builder.AppendText(this.separator + "lang" + this.separator + "eastAsia" + this.separator + "bidi" + format.LocaleIdASCII.ToString());
            builder.AppendText(this.GetFontName(format));
            if (format.OwnerBase is ParagraphStyle)
            {
                builder.AppendText(this.separator + "sz");
                builder.AppendFloat(format.FontSize * 2f);
            }
            else
            {
                if (format.HasValue(190) || format.FontSize != 12f)
                {
                    builder.AppendText(this.separator + "sz");
                    builder.AppendFloat(format.FontSize * 2f);
                }
            }
        }
        // The style entry comes from the StyleNames map; a name missing from that map writes
        // nothing, even if the style lookup above succeeded.
        if (!string.IsNullOrEmpty(format.CharStyleName) && this.StyleNames().ContainsKey(format.CharStyleName))
        {
            builder.AppendText(this.StyleNames()[format.CharStyleName]);
        }
        this.AppendProperty(60, this.separator, format, builder);
        this.AppendProperty(70, this.separator, format, builder);
        this.AppendProperty(120, this.separator, format, builder);
        this.AppendProperty(110, this.separator, format, builder);
        // The run's own underline wins, then the style's, and with neither nothing is written.
        if (format.HasValue(140))
        {
            this.WriteUnderline(format.UnderlineStyle, builder);
        }
        else
        {
            if (baseFormat != null && baseFormat.HasValue(140))
            {
                this.WriteUnderline(baseFormat.UnderlineStyle, builder);
            }
        }
        this.AppendProperty(80, this.separator, format, builder);
        this.AppendProperty(300, this.separator, format, builder);
        this.AppendProperty(100, this.separator, format, builder);
        // Spacing is written twice, scaled by 2 and by 20 and truncated toward zero: 1.5 gives 3
        // and 30, and -0.75 gives -1 and -15.
        if (format.CharacterSpacing != 0f)
        {
            builder.AppendText(this.separator + "spacing" + (int)(format.CharacterSpacing * 2f));
            builder.AppendText(this.separator + "spacingTwips" + (int)(format.CharacterSpacing * 20f));
        }
        // Only the three listed SubSuperScript values produce an entry; any other value writes
        // nothing.
        if (format.HasValue(210))
        {
            if (format.SubSuperScript == SubSuperScript.SuperScript)
            {
                builder.AppendText(this.separator + "vertAlign" + "superscript");
            }
            else
            {
                if (format.SubSuperScript == SubSuperScript.SubScript)
                {
                    builder.AppendText(this.separator + "vertAlign" + "subscript");
                }
                else
                {
                    if (format.SubSuperScript == SubSuperScript.None)
                    {
                        builder.AppendText(this.separator + "vertAlign" + "baseline");
                    }
                }
            }
        }
        else
        {
            if (baseFormat != null && baseFormat.HasValue(210))
            {
                if (baseFormat.SubSuperScript == SubSuperScript.SuperScript)
                {
                    builder.AppendText(this.separator + "vertAlign" + "superscript");
                }
                else
                {
                    if (baseFormat.SubSuperScript == SubSuperScript.SubScript)
                    {
                        builder.AppendText(this.separator + "vertAlign" + "subscript");
                    }
                    else
                    {
                        if (baseFormat.SubSuperScript == SubSuperScript.None)
                        {
                            builder.AppendText(this.separator + "vertAlign" + "baseline");
                        }
                    }
                }
            }
        }
        // Without a base format, baseColor stays Color.Empty for all three colour calls below.
        baseColor = Color.Empty;
        if (baseFormat != null)
        {
            baseColor = baseFormat.TextColor;
        }
        builder.AppendText(this.ResolveFontColor(format, format.TextColor, baseFormat, baseColor, 160, this.separator));
        if (baseFormat != null)
        {
            baseColor = baseFormat.TextBackgroundColor;
        }
        builder.AppendText(this.ResolveFontColor(format, format.TextBackgroundColor, baseFormat, baseColor, 9, this.separator));
        if (baseFormat != null)
        {
            baseColor = baseFormat.HighlightColor;
        }
        builder.AppendText(this.ResolveFontColor(format, format.HighlightColor, baseFormat, baseColor, 20, this.separator));
        // The border is built separately and appended after the colours.
        builder.AppendBuilder(this.BuildBorder(format.Border));
        this.AppendProperty(110, this.separator, format, builder);
        this.AppendProperty(130, this.separator, format, builder);
        this.AppendProperty(90, this.separator, format, builder);
        this.AppendProperty(120, this.separator, format, builder);
        this.AppendProperty(170, this.separator, format, builder);
        this.AppendProperty(180, this.separator, format, builder);
        return builder;
    }
    /// <summary>
    /// Returns a stable index for a name, adding the name on first sight; a repeated name returns
    /// its existing index.
    /// </summary>
    private int InternString(string name)
    {
        // A missing or empty table is replaced by one seeded with "charUnderline", so index 0 is
        // taken and the first new name gets index 1.
        if ((this.outputLines == null || this.outputLines.Count == 0))
        {
            this.outputLines = new List<string>();
            this.outputLines.Add("charUnderline");
        }
        if (!this.outputLines.Contains(name))
        {
            this.outputLines.Add(name);
        }
        // Both Contains and IndexOf scan the list, so each call takes time proportional to the
        // number of names already stored.
        return this.outputLines.IndexOf(name);
    }
    /// <summary>
    /// Only the prefix, optionally followed by "b", is written; the key selects which state is read
    /// but never appears in the output.
    /// </summary>
    private void AppendProperty(short key, string prefix, CharacterFormat format, RtfBuilder builder)
    {
        // Explicit toggles are checked before any stored value, so a toggle overrides whatever the
        // format holds for the key.
        bool toggledOn = format.IsToggledOn(key);
        if (toggledOn)
        {
            builder.AppendText(prefix);
            return;
        }
        if (format.IsToggledOff(key))
        {
            builder.AppendText(prefix + "b");
            return;
        }
        // With no toggle and no stored value, nothing is written for the key.
        if (format.HasValue(key))
        {
            if (format.GetBoolValue(key))
            {
                builder.AppendText(prefix);
            }
            else
            {
                builder.AppendText(prefix + "b");
            }
        }
    }
}
