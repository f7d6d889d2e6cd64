/*
 * Turns one formatted text run into a drawable element. The constructor resolves the run's font
 * through GetFont, measures the run with MeasureSegment and stores the result in OffsetX and
 * OffsetY. The public Draw later builds a colored text element at the given location and adds it
 * to the shape group.
 */
using System;
using System.Drawing;

internal class TextRunRenderer : DrawableElement
{
  private Segment2 segment;

  public TextRunRenderer(Segment2 run)
  {
    segment = run;
    if (run.Text != "")
    {
      System.Drawing.SizeF size = MeasureSegment(run);
      OffsetX = size.Height;
      OffsetY = size.Width;
      return;
    }
    // For empty text the measured width is forced to zero, so an empty run keeps the height of one
    // line but takes no width.
    run.Text = "";
    System.Drawing.SizeF sRText = MeasureSegment(run);
    run.Text = "";
    sRText.Width = 0;
    OffsetX = sRText.Height; 
    OffsetY = sRText.Width;
  }

  public override void Draw
  (ref ShapeGroup group, System.Drawing.PointF location)
  {
    float x = location.X;
    float y = location.Y;
    Draw(ref group, segment, new System.Drawing.PointF(x, y));
  }

  private System.Drawing.SizeF MeasureSegment(Segment2 run)
  {
    FontCache font = GetFont(run);
    TextElement2 element = new TextElement2(font.ToDescriptor(), System.Drawing.Color.Black, new PointF(0, 0), run.Text, run.Token.IsSuperscript(), run.Token.IsSubscript());
    System.Drawing.SizeF measured = element.MeasureSize();

    // The height comes from measuring a single space in the run's font, so all runs in the same
    // font and size share one height; only the width depends on the text.
    System.Drawing.SizeF size = new System.Drawing.SizeF(measured.Width, TextMeasurer.MeasureString(font.Name, (int)font.Size, " ", font.Style).Height);

    return size;
  }

  private void Draw
  (ref ShapeGroup group, Segment2 run, System.Drawing.PointF location)
  {
    // Empty runs add nothing to the group.
    if (run.Text.Length > 0)
    {
      FontCache font = this.GetFont(run);

      System.Drawing.Color color = System.Drawing.Color.FromArgb(255, run.Token.Color().R, run.Token.Color().G, run.Token.Color().B);
      // Carriage returns become spaces, and this also changes the stored run's text.
      run.Text = run.Text.Replace('\r', ' ');
      // The y coordinate has the font's Descent2 subtracted before the element is placed.
      TextElement2 element = new TextElement2(font.ToDescriptor(), color, new System.Drawing.PointF(location.X, location.Y - font.Descent2), run.Text, run.Token.IsSuperscript(), run.Token.IsSubscript());
      element.Underline = (int)run.Token.UnderlineKind();
      ((PaintTarget)group).Add((ChartPageData)element);
    }
  }

  private FontCache GetFont
  (Segment2 run)
  {
    // The size is clamped to at least 1, so a token size of 0 gives a 1-point font.
    float size = System.Math.Max(1, run.Token.IntegerSize());
    // Regular is zero, so each flag that is not set adds nothing, and any nonzero underline kind
    // adds the Underline bit.
    System.Drawing.FontStyle style = (((run.Token.IsBold() ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular) | (run.Token.IsItalic() ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular)) | (run.Token.IsStrikeout() ? System.Drawing.FontStyle.Strikeout : System.Drawing.FontStyle.Regular)) | (run.Token.UnderlineKind() != 0 ? System.Drawing.FontStyle.Underline : System.Drawing.FontStyle.Regular);

    return FontCache.GetCached(run.Token.FontName(), size, style);
  }
}
