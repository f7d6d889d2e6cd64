/*
 * Draws line numbers in the left margin beside each line of a body paragraph, following the owning
 * section's page-setup numbering settings. DrawLineNumbers keeps a running count in the page
 * calculator's PageCount. It draws that count beside each line whose count is a multiple of the
 * step and advances it once per child line, so paragraphs must be drawn in document order for
 * numbering to stay continuous. The section recorded on the page lets a section change restart the
 * count.
 */
using System;
using System.Drawing;
using WelriTec;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    internal void DrawLineNumbers(WelriTec.Documents.Paragraph paragraph, LayoutBlock block)
    {
      // Blocks with zero height draw nothing.
      if (0 < block.Bounds().Height)
      {
        if (paragraph.Format.SuppressLineNumbers || paragraph.IsInCell || paragraph.Format.IsFrame)
          return;
        PageLayoutCalculator page = block.Section;
        if (page == null || page.DrawState != WelriTec.Documents.Rendering.DrawPageState.DrawBody)
          return;
        WelriTec.Section section = paragraph.GetOwnerSection();
        if (section == null)
          return;
        PageSetup pageSetup = section.PageSetup;
        if (pageSetup.LineNumberingStep == (short) 0)
          return;
        WelriTec.Formatting.CharacterFormat defaultFormat = this.GetDefaultCharacterFormat(section.Document);
        // With no distance set and a 10-point default font, numbers sit 20 units left of the text.
        float distance = pageSetup.LineNumberingDistanceFromText == 0.0 ? (float) ((double) defaultFormat.FontSize * 2.0) : pageSetup.LineNumberingDistanceFromText;
        int p = pageSetup.LineNumberingStartValue;
        if (p == 0)
          p = 1;
        int s = pageSetup.LineNumberingStep;
        if (s == 0)
          s = 1;
        WelriTec.LineNumberingRestartMode lineNumberingRestartMode = pageSetup.LineNumberingRestartMode;
        // The count restarts only when this paragraph's section differs from the one recorded by
        // an earlier call; on the first call CurrentSection is null, so the count carries on.
        if (lineNumberingRestartMode == WelriTec.LineNumberingRestartMode.RestartSection && page.CurrentSection != null && !object.ReferenceEquals((object) page.CurrentSection, (object) section))
          page.PageCount = p;
        string text = page.PageCount.ToString();
        RunFont runFont;
        Font font;
        if (this.UseFontEngine())
        {
          runFont = this.ResolveFormat(defaultFormat, WelriTec.CharacterCategory.Ascii);
          font = (Font) null;
        }
        else
        {
          font = this.GetFontForCategory(defaultFormat, WelriTec.CharacterCategory.Ascii);
          runFont = (RunFont) null;
        }
        StringFormat format = this.GetDefaultStringFormat();
        Color black = Color.Black;
        RectangleF area = block.Bounds();
        WelriTec.Formatting.ParagraphFormat paragraphFormat = paragraph.GetActiveFormat();
        // Numbers are placed from the unindented edge: with area.X 100 and indent 30 they start
        // from 70, unless 70 falls left of the page's left margin, in which case 100 is kept.
        if ((double) paragraphFormat.LeftIndent != 0.0)
        {
          float x = area.X - paragraphFormat.LeftIndent;
          if ((double) x < pageSetup.Margins.Left)
            x = area.X;
          area = new RectangleF(new PointF(x, area.Y), area.Size);
        }
        FontMetrics numberMetrics;
        if (this.UseFontEngine())
          numberMetrics = this.GetRunMetrics(runFont);
        else
          numberMetrics = this.GetFontMetrics(font);
        int index = 0;
        int count = block.Children().Count;
        while (index < count)
        {
          if (page.PageCount % s == 0)
          {
            LayoutBlock line = block.Children().ItemAt(index);
            RectangleF lineBounds = line.Bounds();
            SizeF size = SizeF.Empty;
            FontMetrics lineMetrics = line.Spacing;
            if (this.UseFontEngine())
              size = this.MeasureString7(text, runFont, format);
            else
              size = this.MeasureStringWithFont(text, font, format);
            float spacing;
            if (lineMetrics.HasExtraSpacing() && lineMetrics.SpacingFactor() != 0.0)
              spacing = (float) (lineMetrics.SpacingFactor() * lineMetrics.SpacingUnit());
            else
              spacing = 0.0f;
            // Aligns baselines: with a line ascent of 12, a number ascent of 9 and no extra
            // spacing, the number is drawn 3 below the line top; if the number's ascent is not
            // smaller, no offset is added.
            PointF point = new PointF(area.X - distance - size.Width, lineBounds.Y + ((double) lineMetrics.Ascent() > (double) numberMetrics.Ascent() ? (float) ((double) lineMetrics.Ascent() + (double) spacing - (double) numberMetrics.Ascent()) : 0.0f));
            if (this.UseFontEngine())
              this.GetTextCanvas().DrawString(text, runFont, black, point.X, point.Y, format);
            else
              this.GetDrawingGraphics().DrawString(text, font, (Brush) new SolidBrush(black), point.X, point.Y, format);
          }
          page.PageCount = page.PageCount + 1;
          text = page.PageCount.ToString();
          index++;
        }
        // Recording the section lets the next call detect a section change for RestartSection.
        if (object.ReferenceEquals((object) page.CurrentSection, (object) section))
          return;
        page.CurrentSection = section;
      }
      else
        return;
    }

    /// <summary>
    /// Prefers the document's default character format, otherwise taking the character format of a
    /// paragraph style looked up by name.
    /// </summary>
    private WelriTec.Formatting.CharacterFormat GetDefaultCharacterFormat(WelriTec.Document document)
    {
      if (document.DefCharFormat != null)
        return document.DefCharFormat;
      return (document.Styles.FindByName("ͳӺѷմӽԟБӷһͳӫҪҟͿ˅\u0379ʵʟǯǟž˛̛̍˕ȿ\u0382\u0349\u034D\u035F\u0397Η\u03F5϶Я", WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Documents.ParagraphStyle).CharacterFormat;
    }
}
