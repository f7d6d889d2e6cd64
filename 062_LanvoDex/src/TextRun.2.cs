/*
 * Wraps an sprᦉ source as an sprᯟ element. Point and string members forward to the source, while
 * the bounds and a font style are cached once at construction. Append and Clear change the source
 * and the cached bounds together, and the width and center are computed from those bounds. The
 * enumeration overrides throw InvalidOperationException, and two static ratios, 0.3 and 1, are
 * shared by every run.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRun : sprᯟ, IEnumerable, IEnumerator
{
  private sprᦉ source;
  private RectangleF bounds;
  private PageFontStyle fontStyle;
  private static float spaceRatio;
  private static float lineScale;

  internal TextRun(sprᦉ source)
  {
    this.source = source;
    this.bounds = this.source.ᜄ();
    this.InitializeFontStyle();
  }

  internal override void ᜀ(sprỎ item)
  {
  }

  private void InitializeFontStyle()
  {
    // fontStyle starts at its default; Regular is set only when the source style is zero, and Bold
    // and Italic are OR'ed in separately, so Bold|Italic yields both while other flags alone leave
    // the default.
    if ((int) this.source.ᜑ().ᜂ() == 0)
      this.fontStyle = PageFontStyle.Regular;
    if ((this.source.ᜑ().ᜂ() & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
      this.fontStyle = this.fontStyle | PageFontStyle.Bold;
    if ((this.source.ᜑ().ᜂ() & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
      this.fontStyle = this.fontStyle | PageFontStyle.Italic;
  }

  internal override PointF ᜂ()
  {
    return this.source.ᜀ();
  }

  internal override void ᜀ(PointF location)
  {
    this.source.ᜀ(location);
  }

  internal override string ᜋ()
  {
    return this.source.__ndaa8f60f065c43639695d66b();
  }

  internal void Append(TextRun other)
  {
    // The source takes the other run's string and width first, then the bounds grow to cover both:
    // (0,0,10,5) and (10,0,8,6) give (0,0,18,6).
    this.source.ᜀ(other.ᜋ(), other.ᜆ().Width);
    this.bounds = RectangleF.Union(this.ᜆ(), other.ᜆ());
  }

  internal void Clear()
  {
    this.source.ᜏ();
    // An empty rectangle makes the width and center report zero until Append sets the bounds
    // again.
    this.bounds = new RectangleF();
  }

  internal override float ᜍ()
  {
    return this.source.ᜑ().ᜐ();
  }

  internal kd TextFont
  {
    get
    {
      return this.source.ᜑ();
    }
  }

  internal kd Font
  {
    get
    {
      return this.source.ᜑ();
    }
  }

  internal override PageFontStyle ᜈ()
  {
    return this.fontStyle;
  }

  internal ArgbColor TextColor
  {
    get
    {
      return this.source.dfw();
    }
  }

  internal override RectangleF ᜆ()
  {
    return this.bounds;
  }

  internal override PointF ᜑ()
  {
    RectangleF rectangleF = this.ᜆ();
    // This is the center of the cached bounds: X 10, Y 20, width 40 and height 8 give (30, 24).
    return new PointF((float) ((double) rectangleF.Width / 2.0) + this.ᜆ().X, (float) ((double) this.ᜆ().Height / 2.0) + this.ᜆ().Y);
  }

  internal override float ᜐ()
  {
    return TextRun.lineScale;
  }

  internal override float ᜅ()
  {
    return TextRun.spaceRatio;
  }

  public override IEnumerator __ndaa8f60f065c43639695d66b()
  {
    throw new InvalidOperationException(PdfNamedAction.b("", 17) + this.ToString());
  }

  public override bool MoveNext()
  {
    throw new InvalidOperationException(PdfNamedAction.b("", 12) + this.ToString());
  }

  bool IEnumerator.MoveNext()
  {
    return ((sprᯟ) this).MoveNext();
  }

  public override void Reset()
  {
    throw new InvalidOperationException(PdfNamedAction.b("", 17) + this.ToString());
  }

  void IEnumerator.Reset()
  {
    ((sprᯟ) this).Reset();
  }

  internal override bool ᜎ()
  {
    return false;
  }

  public override object ᜄ()
  {
    throw new InvalidOperationException(PdfNamedAction.b("", 8) + this.ToString());
  }

  internal override float ᜉ()
  {
    return this.ᜆ().Width;
  }

  internal override string ᜏ()
  {
    return this.source.ᜑ().ᜀ();
  }

  internal override bool ᜊ()
  {
    return true;
  }

  static TextRun()
  {
    TextRun.spaceRatio = 0.3f;
    TextRun.lineScale = 1;
  }
}
