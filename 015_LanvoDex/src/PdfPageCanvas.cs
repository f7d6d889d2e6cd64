/*
 * Turns drawing calls into a tree of ContentStream objects for a PDF page. The constructor creates
 * a root stream, wraps it in an element and adds that to the page's collection. Three stacks track
 * nesting: oke holds one stream per open layer, okj holds streams opened by clip calls, and okd
 * holds earlier okj stacks saved on save, layer or clip entry. CurrentStream is the top of okj
 * when it has entries and the top of oke otherwise. Every drawing method appends its element
 * there, so clips and layers must be opened and closed in matching pairs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;

internal partial class PdfPageCanvas : ViewCanvas, IDisposable
{
  public bool UseGlyphRenderer
  {
    get => this.oki;
    set => this.oki = value;
  }

  public bool ComposeGlyphRuns
  {
    get => this.okh;
    set => this.okh = value;
  }

  public PdfPageCanvas(PdfPage page)
    : this(page, bmz.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    => this.oke.Push((object) new ContentStream());

  public PdfPageCanvas(PdfPage page, spr᷾ matrix)
    : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, page, matrix)
  {
    this.okd = new Stack();
    this.oke = new Stack();
    this.okj = new Stack();
    this.okk = (ContentCollection) (object) page;
    this.oke.Push((object) new ContentStream());
    sprṖ element = new sprṖ((float) this.ᜥ(), (float) this.ᜤ());
    element.ᜁ((ContentElement) this.CurrentStream);
    this.okk.ᜀ().Add((object) element);
    // Each call gets its own ColorValue2 with all three components zero.
    this.ᜩ().ᜀ((sprỹ)new ColorValue2((byte) 0, (byte) 0, (byte) 0));
    this.ᜩ().ᜁ((sprỹ)new ColorValue2((byte) 0, (byte) 0, (byte) 0));
  }

  /// <summary>
  /// Starts a layer with its own stream and an empty clip stack, so clips opened outside the layer
  /// do not capture the layer's content.
  /// </summary>
  public override void ᜁ(ILayerOptions layer)
  {
    this.oke.Push((object) new ContentStream());
    this.PushClipStack();
  }

  public override void ᜀ(ILayerOptions layer)
  {
    // The clip stack is restored before the layer stream is popped, so CurrentStream then resolves
    // to the enclosing clip or layer stream that receives the finished layer.
    this.PopClipStack();
    ContentStream stream = this.oke.Pop() as ContentStream;
    this.CurrentStream.ᜁ((ContentElement) stream);
  }

  public override void ᜂ(ILayerOptions layer)
  {
    this.oke.Push((object) new ContentStream());
    this.PushClipStack();
  }

  /// <summary>
  /// Unlike the method above, this pops the layer stream and drops it without attaching it to
  /// anything, then passes the layer to this.ᜩ().ᜀ.
  /// </summary>
  public override void ᜃ(ILayerOptions layer)
  {
    this.oke.Pop();
    this.ᜩ().ᜀ(layer);
    this.PopClipStack();
  }

  public override void ᜀ(
    float A_0,
    float A_1,
    float A_2,
    float A_3,
    float A_4,
    float A_5)
  {
    // Prepends the given matrix to the current six values, because Matrix.Multiply defaults to
    // MatrixOrder.Prepend. For example, current [1,0,0,1,10,0] with a scale of 2 gives
    // [2,0,0,2,10,0]: points are scaled first, then shifted by 10.
    spr᷾ current = this.ᜩ().ᜀ();
    Matrix matrix = new Matrix(current.ᜉ(), current.ᜊ(), current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ());
    matrix.Multiply(new Matrix(A_0, A_1, A_2, A_3, A_4, A_5));
    float[] elements = matrix.Elements;
    this.ᜩ().ᜀ().ᜁ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
  }

  [SpecialName]
  public override PdfPage ᜉ() => this.okk;

  [SpecialName]
  public override bool ᜀ() => true;

  /// <summary>
  /// Content lands in the innermost open clip stream when one exists, otherwise in the innermost
  /// layer stream.
  /// </summary>
  public ContentStream CurrentStream => this.okj.Count <= 0 ? this.oke.Peek() as ContentStream : this.okj.Peek() as ContentStream;

  public override void ᜀ(Stream stream, ImageOptions options)
  {
  }

  internal static LineCap ToLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
  {
    switch (lineCap)
    {
      case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
        return LineCap.Flat;
      case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
        return LineCap.Round;
      case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
        return LineCap.Square;
      default:
        // Unknown caps fall back to Square.
        return LineCap.Square;
    }
  }

  internal static DashCap ToDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
  {
    switch (lineCap)
    {
      case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
        return DashCap.Flat;
      case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
        return DashCap.Round;
      case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
        // DashCap has no square member, so square caps are dashed with flat ends.
        return DashCap.Flat;
      default:
        return DashCap.Flat;
    }
  }

  internal static LineJoin ToLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
  {
    switch (lineJoin)
    {
      case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
        return LineJoin.Miter;
      case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
        return LineJoin.Round;
      case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
        return LineJoin.Bevel;
      default:
        return LineJoin.Miter;
    }
  }

  protected override void ᜀ(IPaintable paint, spr᭳ path)
  {
    // When okc is set and the previous fill left its shape in okl, the pen goes onto that shape
    // instead of adding a second element, so one shape carries both fill and stroke. okl is then
    // cleared.
    if (this.okc && this.okl != null)
    {
      this.okl.Owner = paint.ᜋ() as PenSettings;
      if (this.okl.Owner != null)
        this.okl.Owner.ᜂ((float) base.ᜀ((double) this.ᜩ().ᜈ()));
      this.okl = (ShapePath) null;
      return;
    }
    paint.ᜀ((float) base.ᜀ((double) this.ᜩ().ᜈ()));
    // A zero result is replaced by 1, because the dash loop below divides by this value.
    if (paint.__n7e6de8310002e8a3b1672ab1() == 0f)
      paint.ᜀ(1f);
    PenSettings style = paint.ᜋ() as PenSettings;
    LineCap lineCap = PdfPageCanvas.ToLineCap(this.ᜩ().ᜄ());
    if (this.ᜩ().ᜆ() != null)
    {
      int length = this.ᜩ().ᜆ().Length;
      // A dash array is used only when it has at least two entries and its second entry is not
      // near zero.
      if (length > 1 && Math.Abs(this.ᜩ().ᜆ()[1]) > 0.01f)
      {
        style.ᜁ(1f);
        float[] pattern = new float[length];
        Array.Copy((Array) this.ᜩ().ᜆ(), 0, (Array) pattern, 0, length);
        // Scales each entry through base.ᜀ, then divides by the value checked above, so the
        // pattern is counted in those units.
        for (int index = 0; index < pattern.Length; ++index)
          pattern[index] = (float) base.ᜀ((double) pattern[index]) / paint.__n7e6de8310002e8a3b1672ab1();
        // For caps other than Flat, one unit moves from the gap to the dash, and entries below 1
        // are then raised to 1. For example, if base.ᜀ leaves the values unchanged, width 2 and
        // [2,2] give [1,1], then [2,0], then [2,1].
        if (lineCap != LineCap.Flat)
        {
          ++pattern[0];
          if (pattern.Length > 1)
            --pattern[1];
        }
        for (int index = 0; index < pattern.Length; ++index)
        {
          if ((double) pattern[index] < 1.0)
            pattern[index] = 1f;
        }
        style.ᜁ(pattern);
        style.ᜀ(PdfPageCanvas.ToDashCap(this.ᜩ().ᜄ()));
      }
    }
    style.ᜁ(lineCap);
    style.ᜀ(PdfPageCanvas.ToLineJoin(this.ᜩ().ᜅ()));
    style.ᜀ(this.ᜩ().ᜇ());
    style.ᜀ(lineCap);
    ShapePath shape = path.ᜋ() as ShapePath;
    shape.Owner = paint.ᜋ() as PenSettings;
    // The stroke alpha is lowered to the smallest alpha of the enclosing layers. When it is below
    // 1, it goes into a brush or into the segment colour's alpha byte. For example, 0.5 gives
    // (int)127.5, which is 127.
    float alpha = this.ᜩ().ᜊ();
    this.ApplyLayerStrokeAlpha(ref alpha);
    if (alpha != 1f)
    {
      BrushSource brush = (object) shape.Owner.ᜌ() as BrushSource;
      if (brush != null)
      {
        brush.ᜀ(alpha);
      }
      else
      {
        BorderSegment segment = (object) shape.Owner.ᜌ() as BorderSegment;
        if (segment != null)
        {
          Color2 color = segment.ᜀ();
          segment.ᜀ(Color2.ᜀ((int) (alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
        }
      }
    }
    this.CurrentStream.ᜁ((ContentElement) shape);
  }

  public void PushClip(spr᭳ clipPath)
  {
    this.PushClipStack();
    this.ᜩ().ᜀ(clipPath);
  }

  public void PopClip() => this.PopClipStack();

  /// <summary>
  /// Saves the clip stack and continues with a shallow clone of it. Clips opened after the save are
  /// dropped on restore, while the clip streams already open still receive content.
  /// </summary>
  public override void ᜁ()
  {
    base.ᜬ();
    this.okd.Push((object) this.okj);
    this.okj = this.okj.Clone() as Stack;
  }

  private void PushClipStack()
  {
    this.okd.Push((object) this.okj);
    this.okj = new Stack();
  }

  private void PopClipStack()
  {
    // An unmatched pop leaves the current clip stack unchanged.
    if (this.okd.Count > 0)
      this.okj = this.okd.Pop() as Stack;
  }

  public override void ᜂ()
  {
    base.ᜭ();
    // The clip stack is popped only when this.ᜩ() is non-null after base.ᜭ().
    if (this.ᜩ() != null)
      this.PopClipStack();
  }

  protected override void ᜀ(IDrawingSurface surface, spr᭳ path)
  {
    float alpha = this.ᜩ().ᜋ();
    // Unlike the stroke path, a brush always receives the alpha, even when it is 1. A segment
    // colour changes only when the alpha is below 1.
    this.ApplyLayerFillAlpha(ref alpha);
    ShapePath shape = path.ᜋ() as ShapePath;
    shape.Outline = surface.ᜋ() as sprᾪ;
    BrushSource brush = (object) shape.Outline as BrushSource;
    if (brush != null)
    {
      brush.ᜀ(alpha);
    }
    else
    {
      BorderSegment segment = (object) shape.Outline as BorderSegment;
      if (segment != null && alpha != 1f)
      {
        Color2 color = segment.ᜀ();
        segment.ᜀ(Color2.ᜀ((int) (alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
      }
    }
    // Keeps the shape so that a following stroke call can attach its pen to it.
    if (this.okc)
      this.okl = shape;
    this.CurrentStream.ᜁ((ContentElement) shape);
  }

  private void ApplyLayerFillAlpha(ref float alpha)
  {
    // Starts at the node from this.ᜩ() and reads only its ancestors, keeping the minimum. For
    // example, a fill alpha of 0.8 under a layer with 0.5 becomes 0.5.
    LayerNode node = (LayerNode) (object) ((CanvasWrapper) (object) this.ᜩ()).jcb();
    while (node.HasPrevious)
    {
      node = (LayerNode) (object) node.Previous;
      alpha = Math.Min(alpha, ((sprᴒ) (object) node).ᜋ());
    }
  }

  private void ApplyLayerStrokeAlpha(ref float alpha)
  {
    LayerNode node = (LayerNode) (object) ((CanvasWrapper) (object) this.ᜩ()).jcb();
    while (node.HasPrevious)
    {
      node = (LayerNode) (object) node.Previous;
      alpha = Math.Min(alpha, ((sprᴒ) (object) node).ᜊ());
    }
  }

  protected override void ᜀ(Fragment fragment, out spr᭳ path)
  {
    EntityWrapper entity = (object) fragment as EntityWrapper;
    entity.ᜋ();
    this.AddTextFragment(fragment, out path);
  }

  public override void ᜀ(float A_0, float A_1)
  {
  }

  public override void ᜀ(PageSize2 image)
  {
    // Places the bitmap at the origin and sizes it from the image's two dimensions. It is wrapped
    // in a stream that carries the current transform.
    BitmapElement bitmap = new BitmapElement(new PointF(0f, 0f), new SizeF((float) image.__nb90eea43b1018d208bd0d121(), (float) image.__ne22aa5195d3e052c35b9387e()), ((BitmapElement) image.ᜋ()).ᜉ());
    ContentStream stream = new ContentStream();
    stream.ᜀ((TransformMatrix2) this.ᜩ().ᜀ().ᜋ());
    stream.ᜁ((ContentElement) bitmap);
    this.CurrentStream.ᜁ((ContentElement) stream);
  }

  public override void ᜀ(GlyphRenderer renderer)
  {
    // Glyph rendering happens only when UseGlyphRenderer is enabled.
    if (!this.oki)
      return;
    float alpha = this.ᜩ().ᜋ();
    this.ApplyLayerFillAlpha(ref alpha);
    renderer.ᜀ((sprᮤ) this.CurrentStream, alpha, this.ᜤ());
  }

  protected override void ᜀ(spr᭳ path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
  {
    if (path == null)
      return;
    // The clip stream is attached to the current stream first and then pushed on okj, so later
    // content nests inside it until that clip stack is popped.
    ContentStream stream = new ContentStream();
    this.CurrentStream.ᜁ((ContentElement) stream);
    this.okj.Push((object) stream);
    path = path.ᜂ();
    path.ᜀ(this.ᜩ().ᜀ());
    // Read as an affine matrix, the values 1, 0, 0, -1, 0, h map (x, y) to (x, h − y), where h is
    // this.ᜤ().
    path.ᜀ(bmz.ᜀ(1f, 0f, 0f, -1f, 0f, (float) this.ᜤ(), this.ᜫ()));
    ShapePath shape = path.ᜋ() as ShapePath;
    stream.ᜀ(shape.Clone());
    switch (fillMode)
    {
      case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
        stream.ᜃ().FillRule = FillMode.Alternate;
        break;
      case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
        stream.ᜃ().FillRule = FillMode.Winding;
        break;
      default:
        // Any fill mode other than Alternate or Winding throws, after the clip stream has already
        // been pushed.
        throw new ArgumentOutOfRangeException();
    }
  }

  private void AddTextFragment(Fragment fragment, out spr᭳ path)
  {
    path = (spr᭳) null;
    EntityWrapper entity = (object) fragment as EntityWrapper;
    FloatingElement element = entity.ᜋ() as FloatingElement;
    // Fragments without a FloatingElement add nothing and leave path null.
    if (element == null)
      return;
    // With ComposeGlyphRuns enabled, offset first sums each glyph's ᜂ().ᜁ. At the next glyph, if
    // that sum is positive, the previous glyph's ᜃ() is added, plus ᜄ() when its ᜅ() is 32, and
    // one spacing entry is emitted. For example, ᜁ=3 and ᜃ=0.5 give an entry of 3.5.
    if (this.okh)
    {
      GlyphBuilder builder = new GlyphBuilder();
      double offset = 0.0;
      Glyph previous = (Glyph) null;
      IEnumerator enumerator = fragment.ᜐ().GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          Glyph current = (Glyph) enumerator.Current;
          if (offset > 0.0)
          {
            if (previous.ᜅ() != 32)
              offset += previous.ᜃ();
            else
              offset += previous.ᜄ() + previous.ᜃ();
            builder.gkt((GlyphSpacing) null, (float) offset, (float) previous.ᜂ().ᜃ, -(float) previous.ᜂ().ᜄ);
            offset = 0.0;
          }
          offset += current.ᜂ().ᜁ;
          previous = current;
        }
      }
      finally
      {
        IDisposable disposable = enumerator as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }
      // The last glyph always emits an entry, even when offset is zero. When its ᜅ() is 32, only
      // ᜄ() is added, not ᜃ().
      if (previous != null)
      {
        if (previous.ᜅ() != 32)
          offset += previous.ᜃ();
        else
          offset += previous.ᜄ();
        builder.gkt((GlyphSpacing) null, (float) offset, (float) previous.ᜂ().ᜃ, -(float) previous.ᜂ().ᜄ);
        offset = 0.0;
      }
      element.ᜀ(builder.ᜃ());
    }
    this.CurrentStream.ᜁ((ContentElement) element);
  }

  internal void AddContentStream(ContentStream stream)
  {
    // Gives the caller's stream the current transform before attaching it.
    stream.ᜀ((TransformMatrix2) this.ᜩ().ᜀ().ᜋ());
    this.CurrentStream.ᜁ((ContentElement) stream);
  }

  internal void AddBitmap(BitmapElement bitmap)
  {
    ContentStream stream = new ContentStream();
    stream.ᜀ((TransformMatrix2) this.ᜩ().ᜀ().ᜋ());
    stream.ᜁ((ContentElement) bitmap);
    this.CurrentStream.ᜁ((ContentElement) stream);
  }

  internal void AddFloatingElement(FloatingElement element)
  {
    ContentStream stream = new ContentStream();
    stream.ᜀ((TransformMatrix2) this.ᜩ().ᜀ().ᜋ());
    // Besides the transform, the wrapper stream also receives the shape from this.ᜩ().ᜍ().
    stream.ᜀ((ShapePath) this.ᜩ().ᜍ().ᜋ());
    stream.ᜁ((ContentElement) element);
    this.CurrentStream.ᜁ((ContentElement) stream);
  }

  internal void AddShape(PenSettings style, ShapePath shape)
  {
    // Assigns the style directly and bypasses the alpha and dash handling of the stroke method.
    shape.Owner = style;
    this.CurrentStream.ᜁ((ContentElement) shape);
  }

  public override void Dispose()
  {
  }

  /// <summary>
  /// Forwards the interface call to the public override, which does nothing.
  /// </summary>
  void IDisposable.Dispose() => ((ViewCanvas) this).Dispose();
}
