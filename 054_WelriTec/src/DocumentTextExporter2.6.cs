/*
 * Numbers the document's styles, caches a reference string for each, and writes each style once
 * into a shared style buffer; it also turns borders and frame settings into strings.
 * AssignStyleIds must run before any writing, because GetStyleReference and the base, next and
 * link lookups in WriteStyle only emit anything for style ids already in StyleNameMap. WriteStyle
 * treats ColorNameMap as a cache of reference strings and FontNameMap as the record of styles
 * already written, so WriteAllStyles and WriteStyleByName can both call it without writing a style
 * twice. The headerPending field is shared state that the first style written while it is set
 * clears.
 */
using System;
using System.Collections;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    /// <summary>
    /// Two passes over document.Styles: the first gives each style id a number, the second builds
    /// reference strings from those numbers. The second pass needs the first to be complete, since
    /// an unnumbered id yields an empty reference.
    /// </summary>
    private void AssignStyleIds()
    {
        // Numbers start at 1 and only advance when a new id is added, so three styles where the
        // second repeats the first's id get "1", "2" and no third number.
        int num = 1;
        IEnumerator enumerator = document.Styles.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                WelriTec.Documents.Style style = (WelriTec.Documents.Style)enumerator.Current;
                // Duplicate ids keep the number of their first occurrence.
                if (!StyleNameMap().ContainsKey(style.StyleId))
                {
                    StyleNameMap().Add(style.StyleId, num.ToString());
                    num++;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        IEnumerator styleEnumerator = document.Styles.GetEnumerator();
        try
        {
            while (styleEnumerator.MoveNext())
            {
                WelriTec.Documents.Style style = (WelriTec.Documents.Style)styleEnumerator.Current;
                string style2 = GetStyleReference(style);
                // Empty references are not cached here; WriteStyle may still cache them later when
                // it meets the style.
                if (string.IsNullOrEmpty(style2) || ColorNameMap().ContainsKey(style.StyleId))
                {
                    continue;
                }

                ColorNameMap().Add(style.StyleId, style2);
            }
        }
        finally
        {
            IDisposable disposable2 = styleEnumerator as IDisposable;
            if (disposable2 != null)
            {
                disposable2.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds newLine, a type-specific token and the style's number, e.g. a paragraph style
    /// numbered "3" gives newLine + token + "3". Paragraph and table styles share one token, while
    /// character styles use a token built from a different input. Null styles, other style types
    /// and ids missing from StyleNameMap all give an empty string.
    /// </summary>
    private string GetStyleReference(WelriTec.Documents.Style style)
    {
        if (style != null)
        {
            string text = string.Empty;
            if (style.StyleType == StyleType.ParagraphStyle)
            {
                if (StyleNameMap().ContainsKey(style.StyleId))
                {
                    text = newLine + ClipboardData.b("", 15) + StyleNameMap()[style.StyleId];
                }
            }
            else if (style.StyleType == StyleType.CharacterStyle)
            {
                if (StyleNameMap().ContainsKey(style.StyleId))
                {
                    text = newLine + ClipboardData.b("\t", 15) + StyleNameMap()[style.StyleId];
                }
            }
            else if (style.StyleType == StyleType.TableStyle)
            {
                if (StyleNameMap().ContainsKey(style.StyleId))
                {
                    text = newLine + ClipboardData.b("", 15) + StyleNameMap()[style.StyleId];
                }
            }
            return text;
        }

        return string.Empty;
    }

    /// <summary>
    /// Writes every style in collection order; styles already written, for example through
    /// WriteStyleByName, are skipped inside WriteStyle.
    /// </summary>
    private void WriteAllStyles()
    {
        IEnumerator enumerator = document.Styles.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                WelriTec.Documents.Style value = (WelriTec.Documents.Style)enumerator.Current;
                WriteStyle(value);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Appends one style's full entry to the style buffer, at most once per style id.
    /// </summary>
    private void WriteStyle(WelriTec.Documents.Style style)
    {
        // The check is on the field, not the accessor, so the opening sequence is written only
        // before the first style entry.
        if (styleBuffer == null)
        {
            StyleBuffer().Append(ClipboardData.b("", 5) + newLine + ClipboardData.b("", 5));
        }

        // FontNameMap is filled at the end of this method, so an id found here has already been
        // written and nothing is appended.
        if (FontNameMap().ContainsKey(style.StyleId))
        {
            return;
        }

        string reference = string.Empty;
        // The reference is computed and cached even when empty, so the same value is reused on any
        // later call for this id.
        if (!ColorNameMap().ContainsKey(style.StyleId))
        {
            reference = GetStyleReference(style);
            ColorNameMap().Add(style.StyleId, reference);
        }
        else
        {
            reference = ColorNameMap()[style.StyleId];
        }

        StyleBuffer().Append(ClipboardData.b("\u0006", 5));
        // Character and table styles get an extra token before the reference, and character styles
        // get another after it, which paragraph styles do not.
        if (style.StyleType == StyleType.CharacterStyle || style.StyleType == StyleType.TableStyle)
        {
            StyleBuffer().Append(newLine + ClipboardData.b("", 5));
        }

        StyleBuffer().Append(reference);
        if (style.StyleType == StyleType.ParagraphStyle)
        {
            // Paragraph styles also carry their paragraph format, exported with a null second
            // argument.
            ParagraphStyle paragraphStyle = style as ParagraphStyle;
            StyleBuffer().Append(ExportParagraph(paragraphStyle.ParagraphFormat, null));
        }

        if (style.StyleType == StyleType.CharacterStyle)
        {
            StyleBuffer().Append(newLine + ClipboardData.b("", 5));
        }

        StyleBuffer().Append(CharacterFormatToRtf(style.CharacterFormat));

        // Base, next and link references are written only when the target id has a number; links
        // to unnumbered styles are dropped instead of failing.
        if (style.BaseStyle != null && !string.IsNullOrEmpty(style.BaseStyle.StyleId) && StyleNameMap().ContainsKey(style.BaseStyle.StyleId))
        {
            string text = StyleNameMap()[style.BaseStyle.StyleId];
            StyleBuffer().Append(newLine + ClipboardData.b("\t", 5) + text + ClipboardData.b("\u0018", 5));
        }

        if (!string.IsNullOrEmpty(style.NextStyle) && StyleNameMap().ContainsKey(style.NextStyle))
        {
            string text2 = StyleNameMap()[style.NextStyle];
            StyleBuffer().Append(newLine + ClipboardData.b("\b", 5) + text2 + ClipboardData.b("\u000f", 5));
        }

        if (!string.IsNullOrEmpty(style.LinkStyle) && StyleNameMap().ContainsKey(style.LinkStyle))
        {
            string text3 = StyleNameMap()[style.LinkStyle];
            StyleBuffer().Append(newLine + ClipboardData.b("\u0011", 5) + text3 + ClipboardData.b("\u0018", 5));
        }

        StyleBuffer().Append(newLine + ClipboardData.b("\b", 5));
        string v = EscapeText(style.Name);
        // While headerPending is set, the name is wrapped in extra tokens and the flag is cleared,
        // so only the first style written in that state gets them.
        if (!headerPending)
        {
            StyleBuffer().Append(ClipboardData.b("", 5) + v);
        }
        else
        {
            StyleBuffer().Append(ClipboardData.b("", 5) + newLine + ClipboardData.b("", 5) + newLine + ClipboardData.b("", 5) + v + ClipboardData.b("", 5));
            headerPending = false;
        }

        StyleBuffer().Append(ClipboardData.b("\u0007", 5));
        // Marks the id as written, storing the same reference that was used above.
        FontNameMap().Add(style.StyleId, reference);
    }

    /// <summary>
    /// Names not found in the collection are ignored without error.
    /// </summary>
    private void WriteStyleByName(string name)
    {
        WelriTec.Documents.Style style = document.Styles.FindByName(name);
        if (style != null)
        {
            WriteStyle(style);
        }
    }

    /// <summary>
    /// A border whose type is None is still written when HasNoneStyle is set; a null border or a
    /// plain None returns an empty string.
    /// </summary>
    private string BorderToString(WelriTec.Formatting.Border border)
    {
        if (border == null || (border.BorderType == BorderStyle.None && !border.HasNoneStyle))
        {
            return string.Empty;
        }

        // ToString is called inside the using block, before the buffer is disposed.
        using (TextBuffer doc = new TextBuffer())
        {
            doc.Append(newLine + ClipboardData.b("\t", 18));
            doc.Append(WriteBorder(border, false));
            return doc.ToString();
        }
    }

    /// <summary>
    /// Returns an empty string unless the format is a frame; otherwise each frame property becomes
    /// newLine plus a token, some followed by a number.
    /// </summary>
    private string FrameFormatToString(WelriTec.Formatting.ParagraphFormat format)
    {
        if (!format.IsFrame)
        {
            return string.Empty;
        }

        using (TextBuffer doc = new TextBuffer())
        {
            // Only positions 0, 1 and 2 produce output; any other value writes nothing for that
            // axis.
            switch (format.FrameHorizontalPos)
            {
                case 0:
                    doc.Append(newLine + ClipboardData.b("\u0011", 0));
                    break;
                case 1:
                    doc.Append(newLine + ClipboardData.b("9", 0));
                    break;
                case 2:
                    doc.Append(newLine + ClipboardData.b("\u0012", 0));
                    break;
            }

            switch (format.FrameVerticalPos)
            {
                case 0:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case 1:
                    doc.Append(newLine + ClipboardData.b("\u0011", 0));
                    break;
                case 2:
                    doc.Append(newLine + ClipboardData.b("9", 0));
                    break;
            }

            // The listed values each map to a fixed token with no number; any other value appends
            // a token plus the number, e.g. FrameX 1440 gives token + "1440".
            switch (format.FrameX)
            {
                case -16:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case -12:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case -8:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case -4:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case 0:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                default:
                    doc.Append(newLine + ClipboardData.b("", 0) + format.FrameX.ToString());
                    break;
            }

            // Same scheme as FrameX, with -20 as an extra fixed case.
            switch (format.FrameY)
            {
                case -20:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case -16:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case -12:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case -8:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case -4:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                case 0:
                    doc.Append(newLine + ClipboardData.b("", 0));
                    break;
                default:
                    doc.Append(newLine + ClipboardData.b("", 0) + format.FrameY.ToString());
                    break;
            }

            // A height is written only when nonzero and the rule is Exact or AtLeast; any other
            // rule writes nothing even with a nonzero height.
            if (format.FrameHeight != 0)
            {
                switch (format.FrameHeightRule)
                {
                    case WelriTec.FrameSizeRule.Exact:
                        {
                            doc.Append(newLine + ClipboardData.b("\u000e", 0) + format.FrameHeight.ToString());
                            break;
                        }
                    case WelriTec.FrameSizeRule.AtLeast:
                        {
                            doc.Append(newLine + ClipboardData.b("4", 0) + format.FrameHeight.ToString());
                            break;
                        }
                }
            }

            // Unlike height, width must be positive, so zero and negative widths are both omitted.
            if (format.FrameWidth > 0)
            {
                doc.Append(newLine + ClipboardData.b(">", 0) + format.FrameWidth.ToString());
            }

            if (format.FrameAnchorLock)
            {
                doc.Append(newLine + ClipboardData.b("\u0011", 0));
            }

            // Distances from text are written only when nonzero, so a negative value is still
            // written with its sign.
            if (format.FrameHorizontalDistanceFromText != 0)
            {
                doc.Append(newLine + ClipboardData.b("!", 0) + format.FrameHorizontalDistanceFromText.ToString());
            }

            if (format.FrameVerticalDistanceFromText != 0)
            {
                doc.Append(newLine + ClipboardData.b("2", 0) + format.FrameVerticalDistanceFromText.ToString());
            }

            // Only the Around wrap type adds a token; every other wrap type writes nothing.
            if (format.FrameWrapType == WelriTec.FrameTextWrap.Around)
            {
                doc.Append(newLine + ClipboardData.b("", 0));
            }

            return doc.ToString();
        }
    }
}
