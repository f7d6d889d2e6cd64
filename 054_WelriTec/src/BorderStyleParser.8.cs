/*
 * Copies formatting gathered in an element context onto the document's character and paragraph
 * format objects. ApplyCharacterFormat copies character properties, each guarded by a presence
 * flag, and ApplyListFormatFromXml picks a list pattern from an XML node and its parent's
 * attributes and hands it to ApplyListFormat. ApplyParagraphBorders, ApplySourceFormat and
 * ApplySecondaryFormat share one border scheme: when a combined border style is set, all four
 * sides get a style, a colour (Silver when no combined colour is given) and a width (1 when the
 * combined width is the -1 sentinel), and then per-side values are applied over that.
 * ApplySourceFormat reads CurrentElement into currentParagraph and clears the SkipWhitespace flag
 * once it has used it, while ApplySecondaryFormat reads utf and falls back to GetCurrentParagraph
 * when currentParagraph is null.
 */
using System.Drawing;
using System.Xml;

internal partial class BorderStyleParser : ConverterBase, System.IDisposable
{
    /// <summary>
    /// Each property is written only when the context reports a value at the index checked for it,
    /// so anything the source never set keeps the value already in the format. Colour properties
    /// also skip Color.Empty, and the font name must be non-empty before it is copied.
    /// </summary>
    private void ApplyCharacterFormat(ElementContext context, WelriTec.Formatting.CharacterFormat format)
    {
        if (context.HasValue(2))
        {
            format.Bold = context.Bold();
        }
        if (context.HasValue(4))
        {
            format.Italic = context.Hidden();
        }
        if (context.HasValue(3) && context.Italic())
        {
            format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
        }
        if (context.HasValue(5) && context.Strikethrough())
        {
            format.IsStrikeout = true;
        }
        if (context.HasValue(6) && Color.Empty != context.Color())
        {
            format.TextColor = context.Color();
        }
        if (context.HasValue(1) && context.FontName().Length > 0)
        {
            // Trim strips single quotes only from the ends, so 'Times New Roman' becomes Times New
            // Roman, while a quote inside the name is kept.
            format.FontName = context.FontName().Trim(new char[] { '\'' });
        }
        if (context.HasValue(0))
        {
            format.FontSize = context.FontSize();
        }
        if (context.HasValue(7) && Color.Empty != context.HighlightColor())
        {
            format.TextBackgroundColor = context.HighlightColor();
        }
        // This property has no presence check; a None value simply leaves the existing setting
        // untouched.
        if (context.VerticalAlignment() != WelriTec.Documents.SubSuperScript.None)
        {
            format.SubSuperScript = context.VerticalAlignment();
        }
    }

    /// <summary>
    /// Tries three cases in order and stops at the first that applies: a numbered list whose
    /// pattern comes from a parent attribute (needs IsDirty plus name tests on the node and its
    /// parent), a bullet list (needs IsDirty2 plus a parent-name test), and otherwise a fixed left
    /// indent when the node name matches.
    /// </summary>
    private void ApplyListFormatFromXml(WelriTec.Formatting.ParagraphFormat format, ElementContext context, XmlNode node)
    {
        // Records whether any parent attribute matched, so the Arabic fallback after the loop runs
        // only when none did.
        bool applied;

        if (context.IsDirty && node.Name.ToUpper() != Spire.CompoundFile.Doc.ClipboardData.b(@"", 5)
            && node.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5)
            && node.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
        {
            applied = false;
            // The enumerator is walked by hand inside try/finally, which behaves like foreach: it
            // is disposed afterwards only if it implements IDisposable.
            System.Collections.IEnumerator enumerator = node.ParentNode.Attributes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    System.Xml.XmlAttribute attribute = (System.Xml.XmlAttribute) enumerator.Current;
                    // The comparison uses the lowercased attribute name, so every attribute whose
                    // name matches in any casing triggers its own ApplyListFormat call.
                    if (attribute.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
                    {
                        string value = attribute.Value;
                        // A null value is treated the same as an unrecognised one and gives Arabic
                        // numbering.
                        if (value == null)
                        {
                            ApplyListFormat(WelriTec.Documents.ListPatternType.Arabic, node);
                        }
                        else if (value == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
                        {
                            ApplyListFormat(WelriTec.Documents.ListPatternType.LowLetter, node);
                        }
                        else if (value == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
                        {
                            ApplyListFormat(WelriTec.Documents.ListPatternType.UpLetter, node);
                        }
                        else if (value == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
                        {
                            ApplyListFormat(WelriTec.Documents.ListPatternType.LowRoman, node);
                        }
                        else if (value == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
                        {
                            ApplyListFormat(WelriTec.Documents.ListPatternType.UpRoman, node);
                        }
                        else
                        {
                            // Any value that matches none of the known strings falls back to
                            // Arabic.
                            ApplyListFormat(WelriTec.Documents.ListPatternType.Arabic, node);
                        }
                        applied = true;
                    }
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) disposable.Dispose();
            }

            // The parent had no matching attribute, so the list still gets Arabic numbering rather
            // than no pattern at all.
            if (!applied)
            {
                ApplyListFormat(WelriTec.Documents.ListPatternType.Arabic, node);
            }

            // Returning here keeps the bullet and indent checks below from running after a
            // numbered list has been applied.
            return;
        }

        if (node.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5) && context.IsDirty2
            && node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5)
            && node.LocalName.ToLower() != Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
        {
            // Returning skips the left-indent case, so a bullet paragraph never gets the fixed
            // indent from this method.
            ApplyListFormat(WelriTec.Documents.ListPatternType.Bullet, node);
            return;
        }

        if (node.Name.ToUpper() == Spire.CompoundFile.Doc.ClipboardData.b(@"", 5))
        {
            // Reached only when neither list case returned, and it changes only the indent, never
            // the list pattern.
            format.LeftIndent = 35;
        }
    }

    /// <summary>
    /// Runs in two phases. The first runs only when the context has a combined border style other
    /// than None and sets colour, width and style on all four sides. The second runs every time and
    /// copies each side's colour and style unconditionally, but its width only when that width is
    /// zero or more.
    /// </summary>
    private void ApplyParagraphBorders(WelriTec.Formatting.ParagraphFormat format, ElementContext context)
    {
        if (context.Borders.AllBorderStyle != WelriTec.Documents.BorderStyle.None)
        {
            if (context.Borders.AllColor != Color.Empty)
            {
                format.Borders.Bottom.Color = context.Borders.BottomColor;
                format.Borders.Top.Color = context.Borders.TopColor;
                format.Borders.Left.Color = context.Borders.LeftColor;
                format.Borders.Right.Color = context.Borders.RightColor;
            }
            else
            {
                WelriTec.Formatting.Border bottomBorder = format.Borders.Bottom;
                WelriTec.Formatting.Border topBorder = format.Borders.Top;
                WelriTec.Formatting.Border leftBorder = format.Borders.Left;
                // The chained assignment sets the right border to Silver and yields the same
                // colour for the other three sides.
                Color defaultColor = format.Borders.Right.Color = Color.Silver;
                leftBorder.Color = defaultColor;
                topBorder.Color = defaultColor;
                bottomBorder.Color = defaultColor;
            }

            // -1 marks a combined width that was never given; any other value, including 0, copies
            // the per-side widths as they are.
            if (context.Borders.AllWidth != -1f)
            {
                format.Borders.Bottom.LineWidth = context.Borders.BottomWidth;
                format.Borders.Top.LineWidth = context.Borders.TopWidth;
                format.Borders.Left.LineWidth = context.Borders.LeftWidth;
                format.Borders.Right.LineWidth = context.Borders.RightWidth;
            }
            else
            {
                format.Borders.Bottom.LineWidth = 1f;
                format.Borders.Top.LineWidth = 1f;
                format.Borders.Left.LineWidth = 1f;
                format.Borders.Right.LineWidth = 1f;
            }

            format.Borders.Bottom.BorderType = context.Borders.BottomStyle;
            format.Borders.Top.BorderType = context.Borders.TopStyle;
            format.Borders.Left.BorderType = context.Borders.LeftStyle;
            format.Borders.Right.BorderType = context.Borders.RightStyle;
        }

        // A negative side width leaves in place the width from the first phase, or the existing
        // width when the first phase did not run. For example, with AllWidth -1 and BottomWidth
        // -1, the bottom keeps the 1 set above.
        if (context.Borders.BottomWidth >= 0f)
        {
            format.Borders.Bottom.LineWidth = context.Borders.BottomWidth;
        }
        format.Borders.Bottom.Color = context.Borders.BottomColor;
        format.Borders.Bottom.BorderType = context.Borders.BottomStyle;

        if (context.Borders.TopWidth >= 0f)
        {
            format.Borders.Top.LineWidth = context.Borders.TopWidth;
        }
        format.Borders.Top.Color = context.Borders.TopColor;
        format.Borders.Top.BorderType = context.Borders.TopStyle;

        if (context.Borders.LeftWidth >= 0f)
        {
            format.Borders.Left.LineWidth = context.Borders.LeftWidth;
        }
        format.Borders.Left.Color = context.Borders.LeftColor;
        format.Borders.Left.BorderType = context.Borders.LeftStyle;

        if (context.Borders.RightWidth >= 0f)
        {
            format.Borders.Right.LineWidth = context.Borders.RightWidth;
        }
        format.Borders.Right.Color = context.Borders.RightColor;
        format.Borders.Right.BorderType = context.Borders.RightStyle;
    }

    /// <summary>
    /// Does nothing when CurrentElement is null. Background, left indent and alignment are each
    /// copied only when their presence flag is set. Border styles are written before colours and
    /// widths, and the per-side overrides after that cover only bottom and top.
    /// </summary>
    private void ApplySourceFormat()
    {
        if (CurrentElement != null)
        {
            WelriTec.Formatting.ParagraphFormat format = currentParagraph.Format;
            if (CurrentElement.HasValue(7))
            {
                format.BackColor = CurrentElement.HighlightColor();
            }

            if (CurrentElement.HasValue(12))
            {
                // The indent from the element overwrites any indent set earlier for the same
                // paragraph format.
                format.LeftIndent = CurrentElement.GetLeftIndent();
            }

            if (CurrentElement.HasValue(10))
            {
                format.HorizontalAlignment = CurrentElement.GetAlignment();
            }

            if (CurrentElement.Borders.AllBorderStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = CurrentElement.Borders.BottomStyle;
                format.Borders.Top.BorderType = CurrentElement.Borders.TopStyle;
                format.Borders.Left.BorderType = CurrentElement.Borders.LeftStyle;
                format.Borders.Right.BorderType = CurrentElement.Borders.RightStyle;

                if (CurrentElement.Borders.AllColor != Color.Empty)
                {
                    format.Borders.Bottom.Color = CurrentElement.Borders.BottomColor;
                    format.Borders.Top.Color = CurrentElement.Borders.TopColor;
                    format.Borders.Left.Color = CurrentElement.Borders.LeftColor;
                    format.Borders.Right.Color = CurrentElement.Borders.RightColor;
                }
                else
                {
                    WelriTec.Formatting.Border bottomBorder = format.Borders.Bottom;
                    WelriTec.Formatting.Border topBorder = format.Borders.Top;
                    WelriTec.Formatting.Border leftBorder = format.Borders.Left;
                    Color defaultColor = format.Borders.Right.Color = Color.Silver;
                    leftBorder.Color = defaultColor;
                    topBorder.Color = defaultColor;
                    bottomBorder.Color = defaultColor;
                }

                if (CurrentElement.Borders.AllWidth != -1f)
                {
                    format.Borders.Bottom.LineWidth = CurrentElement.Borders.BottomWidth;
                    format.Borders.Top.LineWidth = CurrentElement.Borders.TopWidth;
                    format.Borders.Left.LineWidth = CurrentElement.Borders.LeftWidth;
                    format.Borders.Right.LineWidth = CurrentElement.Borders.RightWidth;
                }
                else
                {
                    format.Borders.Bottom.LineWidth = 1f;
                    format.Borders.Top.LineWidth = 1f;
                    format.Borders.Left.LineWidth = 1f;
                    format.Borders.Right.LineWidth = 1f;
                }
            }

            // A side gets its own style, width and colour only when its own style is not None.
            // Here the width is copied without the non-negative check used in
            // ApplyParagraphBorders.
            if (CurrentElement.Borders.BottomStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = CurrentElement.Borders.BottomStyle;
                format.Borders.Bottom.LineWidth = CurrentElement.Borders.BottomWidth;
                format.Borders.Bottom.Color = CurrentElement.Borders.BottomColor;
            }

            if (CurrentElement.Borders.TopStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Top.BorderType = CurrentElement.Borders.TopStyle;
                format.Borders.Top.LineWidth = CurrentElement.Borders.TopWidth;
                format.Borders.Top.Color = CurrentElement.Borders.TopColor;
            }

            // The flag is cleared as soon as it is used, so only this paragraph gets the page
            // break unless the flag is set again before the next call.
            if (SkipWhitespace)
            {
                format.PageBreakBefore = true;
                SkipWhitespace = false;
            }
        }
    }

    /// <summary>
    /// Unlike ApplySourceFormat, background, left indent and alignment are copied with no presence
    /// checks, so utf always overwrites them. The method does nothing when utf is null and never
    /// touches the page-break flag.
    /// </summary>
    private void ApplySecondaryFormat()
    {
        if (utf != null)
        {
            WelriTec.Formatting.ParagraphFormat format;
            if (currentParagraph == null)
            {
                // With no current paragraph, the format comes from the paragraph returned by
                // GetCurrentParagraph.
                format = GetCurrentParagraph().Format;
            }
            else
            {
                format = currentParagraph.Format;
            }

            format.BackColor = utf.HighlightColor();
            format.LeftIndent = utf.GetLeftIndent();
            format.HorizontalAlignment = utf.GetAlignment();

            // Same combined-border step as in ApplySourceFormat: styles first, then colours with
            // the Silver fallback, then widths with the 1 fallback.
            if (utf.Borders.AllBorderStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = utf.Borders.BottomStyle;
                format.Borders.Top.BorderType = utf.Borders.TopStyle;
                format.Borders.Left.BorderType = utf.Borders.LeftStyle;
                format.Borders.Right.BorderType = utf.Borders.RightStyle;

                if (utf.Borders.AllColor != Color.Empty)
                {
                    format.Borders.Bottom.Color = utf.Borders.BottomColor;
                    format.Borders.Top.Color = utf.Borders.TopColor;
                    format.Borders.Left.Color = utf.Borders.LeftColor;
                    format.Borders.Right.Color = utf.Borders.RightColor;
                }
                else
                {
                    WelriTec.Formatting.Border bottomBorder = format.Borders.Bottom;
                    WelriTec.Formatting.Border topBorder = format.Borders.Top;
                    WelriTec.Formatting.Border leftBorder = format.Borders.Left;
                    Color defaultColor = format.Borders.Right.Color = Color.Silver;
                    leftBorder.Color = defaultColor;
                    topBorder.Color = defaultColor;
                    bottomBorder.Color = defaultColor;
                }

                if (utf.Borders.AllWidth != -1f)
                {
                    format.Borders.Bottom.LineWidth = utf.Borders.BottomWidth;
                    format.Borders.Top.LineWidth = utf.Borders.TopWidth;
                    format.Borders.Left.LineWidth = utf.Borders.LeftWidth;
                    format.Borders.Right.LineWidth = utf.Borders.RightWidth;
                }
                else
                {
                    format.Borders.Bottom.LineWidth = 1f;
                    format.Borders.Top.LineWidth = 1f;
                    format.Borders.Left.LineWidth = 1f;
                    format.Borders.Right.LineWidth = 1f;
                }
            }

            // As in ApplySourceFormat, only bottom and top have per-side overrides; left and right
            // keep whatever the combined step, or the existing format, gave them.
            if (utf.Borders.BottomStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Bottom.BorderType = utf.Borders.BottomStyle;
                format.Borders.Bottom.LineWidth = utf.Borders.BottomWidth;
                format.Borders.Bottom.Color = utf.Borders.BottomColor;
            }

            if (utf.Borders.TopStyle != WelriTec.Documents.BorderStyle.None)
            {
                format.Borders.Top.BorderType = utf.Borders.TopStyle;
                format.Borders.Top.LineWidth = utf.Borders.TopWidth;
                format.Borders.Top.Color = utf.Borders.TopColor;
            }
        }
    }
}
