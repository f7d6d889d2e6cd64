internal partial class FontResolver : DocumentPaginator, System.IDisposable
{
    /// <summary>
    /// Draws a line number left of each qualifying line of a body paragraph, advancing the running
    /// line number held by the layout calculator once per child line so numbering carries across
    /// paragraphs and sections.
    /// </summary>
    internal void DrawLineNumbers(WelriTec.Documents.Paragraph paragraph, LayoutBlock node)
    {
        System.Drawing.RectangleF nodeBounds = node.GetBounds();
        // Zero-height blocks take up no space, so nothing is drawn and the running number is left
        // unchanged.
        if (nodeBounds.Height <= 0f)
        {
            return;
        }
        if (paragraph.Format.SuppressLineNumbers || paragraph.IsInCell || paragraph.Format.IsFrame)
        {
            return;
        }

        PageLayoutCalculator calculator = node.Section;
        // Only text drawn in the page body is numbered; other page areas return before any
        // numbering state changes.
        if (calculator == null || calculator.GetTextAnchor() != WelriTec.Documents.Rendering.DrawPageState.DrawBody)
        {
            return;
        }

        WelriTec.Section section = paragraph.GetOwnerSection();
        if (section == null)
        {
            return;
        }
        WelriTec.PageSetup pageSetup = section.PageSetup;
        // A step of zero turns line numbering off for the section.
        if (pageSetup.LineNumberingStep == 0)
        {
            return;
        }

        WelriTec.Formatting.CharacterFormat charFormat = GetDefaultCharFormat(section.Document);
        // With no distance set, the gap defaults to twice the default font size, e.g. 12pt gives
        // 24.
        float distance = pageSetup.LineNumberingDistanceFromText == 0f
            ? charFormat.FontSize * 2f
            : pageSetup.LineNumberingDistanceFromText;

        int startValue = pageSetup.LineNumberingStartValue;
        startValue = startValue == 0 ? 1 : startValue;
        int step = pageSetup.LineNumberingStep;
        step = step == 0 ? 1 : step;

        WelriTec.LineNumberingRestartMode restartMode = pageSetup.LineNumberingRestartMode;
        // Numbering restarts only when a previous section was recorded and it differs from this
        // paragraph's section, so the first paragraph ever drawn keeps the existing count.
        if (restartMode == WelriTec.LineNumberingRestartMode.RestartSection
            && calculator.GetCurrentSection() != null
            && !object.ReferenceEquals(calculator.GetCurrentSection(), section))
        {
            calculator.SetLineNumber(startValue);
        }

        string text = calculator.GetLineNumber().ToString();
        ResolvedFont resolvedFont = null;
        System.Drawing.Font font = null;
        // The font and metrics come from one of two rendering paths, and every later measure and
        // draw call uses the same path.
        if (!GetUsePsConversion())
        {
            font = GetFont(charFormat);
        }
        else
        {
            resolvedFont = ResolveFontForScript(charFormat, WelriTec.CharacterCategory.Ascii);
        }

        System.Drawing.StringFormat format = CreateDefaultStringFormat();
        System.Drawing.Color color = System.Drawing.Color.Black;
        System.Drawing.RectangleF bounds = node.GetBounds();
        WelriTec.Formatting.ParagraphFormat paragraphFormat = paragraph.GetEffectiveFormat();
        if (paragraphFormat.LeftIndent != 0f)
        {
            float left = bounds.X - paragraphFormat.LeftIndent;
            // The numbers sit at the left edge of the indent unless that would cross the page
            // margin, e.g. X=90, indent 36, margin 72 gives 54, which is below 72, so X stays 90.
            left = left < pageSetup.Margins.Left ? bounds.X : left;
            bounds = new System.Drawing.RectangleF(new System.Drawing.PointF(left, bounds.Y), bounds.Size);
        }

        FontMetrics numberMetrics = !GetUsePsConversion()
            ? GetFontMetrics(font)
            : GetRunFontMetrics(resolvedFont);

        int count = node.GetChildren().Count;
        for (int i = 0; i < count; i++)
        {
            if (calculator.GetLineNumber() % step == 0)
            {
                LayoutBlock line = node.GetChildren().GetItem(i);
                System.Drawing.RectangleF lineBounds = line.GetBounds();
                System.Drawing.SizeF size = default(System.Drawing.SizeF);
                FontMetrics lineMetrics = line.Spacing;
                if (!GetUsePsConversion())
                {
                    size = MeasureFormattedText(text, font, format);
                }
                else
                {
                    size = MeasureText(text, resolvedFont, format);
                }

                float spacing = 0f;
                if (lineMetrics.IsActive() && lineMetrics.GetLineSpacingFactor() != 0d)
                {
                    spacing = (float)(lineMetrics.GetLineSpacingFactor() * lineMetrics.GetLineHeight());
                }

                // The number's right edge sits the distance left of the text, e.g. X=100, distance
                // 24 and width 10 give 66; vertically it drops by the ascent difference plus
                // spacing to share the line's baseline.
                System.Drawing.PointF location = new System.Drawing.PointF(
                    bounds.X - distance - size.Width,
                    lineBounds.Y + (lineMetrics.GetAscent() > numberMetrics.GetAscent()
                        ? (float)(lineMetrics.GetAscent() + spacing - numberMetrics.GetAscent())
                        : 0f));

                if (!GetUsePsConversion())
                {
                    GetGraphics().DrawString(text, font, new System.Drawing.SolidBrush(color), location.X, location.Y, format);
                }
                else
                {
                    GetPsRenderer().DrawString(text, resolvedFont, color, location.X, location.Y, format);
                }
            }

            // The count advances for every line, drawn or not, and the text is refreshed for the
            // next line.
            calculator.SetLineNumber(calculator.GetLineNumber() + 1);
            text = calculator.GetLineNumber().ToString();
        }

        // Recording this section lets the next paragraph in it continue numbering without a
        // restart.
        if (!object.ReferenceEquals(calculator.GetCurrentSection(), section))
        {
            calculator.SetCurrentSection(section);
        }
    }

    /// <summary>
    /// Uses the document's default character format, otherwise the character format of a paragraph
    /// style found by name.
    /// </summary>
    private WelriTec.Formatting.CharacterFormat GetDefaultCharFormat(WelriTec.Document document)
    {
        if (document.DefCharFormat != null)
        {
            return document.DefCharFormat;
        }
        return (document.Styles.FindByName(WelriTec.BookmarkStart.b("", 4), WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Documents.ParagraphStyle).CharacterFormat;
    }
}
