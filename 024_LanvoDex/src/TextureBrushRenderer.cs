/*
 * Renders a chart shape as an exported group that holds either an embedded metafile image or a
 * filled path. EMF and WMF images become image elements, and other shapes become a path with a
 * brush made by the canvas. A path with a clamped texture brush is turned into an image bounded by
 * that path. Image content sits two annotations deep: the outer one carries the appearance path
 * and the inner one the image and its matrix, and Paint relies on this nesting when it appends the
 * target transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;

internal partial class TextureBrushRenderer : ElementRenderer {
  public ScaleCalculator Canvas() { return canvas; }
  public void UpdateCanvas(ScaleCalculator A_0) { canvas = A_0; }

  public override PdfElement2 Render(ChartArea A_0) {
    PdfElement2 d;
    // The pushed state is popped in the finally block, so the stack stays balanced even when
    // layout or export throws.
    A_0.States().Push(CurrentResult());
    try {
      AxisLayout a = CreateLayout(A_0);
      a.Opacity(true);
      PdfAnnotation b = Factory().CreateGroup(a);
      PdfElement2 c = CreateContent(a);
      if (c is GraphicsPath3) {
        c = ConvertTextureBrush(a, (GraphicsPath3)c);
      }
      // CreatePathContent can return null, and the group is then exported with no content child.
      if (c != null) {
        b.AddChild(0, c);
      }
      Apply(A_0.States(), b);
      d = Output().Export(b, A_0.Context());
    } finally {
      A_0.States().Pop();
    }
    return d;
  }

  protected override void Paint(PdfElement2 A_0, PaintTarget A_1) {
    if (A_0 is PdfAnnotation) {
      PdfAnnotation outer = (PdfAnnotation)A_0;
      // Only the two-level wrapper built by WrapImage is handled; a tree of any other shape is
      // left untouched.
      if (outer.ChildCount() != 1 || !(outer.ChildAt(0) is PdfAnnotation)) {
        return;
      }
      if (outer.Clip() != null) {
        Apply(outer.Clip(), A_1);
      }
      PdfAnnotation inner = (PdfAnnotation)outer.ChildAt(0);
      if (inner.ChildCount() == 1 && inner.ChildAt(0) is ImageElement) {
        inner.Root().Multiply(A_1.Transform(), MatrixOrder.Append);
      }
    }
  }

  private PdfElement2 CreateContent(AxisLayout A_0) {
    switch (Canvas().Images().GetFormat(A_0.Shape().ImageName())) {
      case FileFormat.Emf:
      case FileFormat.Wmf:
        return CreateMetafileContent(A_0);
      default:
        return CreatePathContent(A_0);
    }
  }

  private PdfElement2 CreateMetafileContent(AxisLayout A_0) {
    Shape2 shape = A_0.Shape();
    byte[] data = Canvas().Images().GetData(shape.ImageName());
    IReversedResult result = CurrentResult();
    RectangleF bounds = result.Bounds();
    ImageElement image = new ImageElement(new PointF(0.0f, 0.0f), bounds.Size,
                                                 data);
    ImageSetup.Apply(image, Canvas().Images().Options(),
                                                A_0.Shape());
    return WrapImage(image, bounds,
                                              GraphicsPath3.FromRectangle(image.GetRectangle()));
  }

  private PdfAnnotation WrapImage(ImageElement A_0, RectangleF A_1, GraphicsPath3 A_2) {
    PdfAnnotation inner = new PdfAnnotation();
    inner.AddChild(A_0);
    inner.SetDictionary(new AffineMatrix3());
    PdfAnnotation outer = new PdfAnnotation();
    outer.SetAppearance(A_2);
    outer.AddChild(inner);
    RectangleF source = Canvas().GetImageBounds(
        A_0.GetSize().Width, A_0.GetSize().Height);
    // When the canvas reports zero image bounds, no mapping matrix is appended to the inner
    // annotation.
    if (source.Width != 0.0 || source.Height != 0.0) {
      AffineMatrix3 matrix = AffineMatrix3.MapRectangle(source, new RectangleF(
                                                new PointF(0.0f, 0.0f),
                                                A_1.Size));
      inner.Root().Multiply(matrix, MatrixOrder.Append);
    }
    return outer;
  }

  private PdfElement2 ConvertTextureBrush(AxisLayout A_0, GraphicsPath3 A_1) {
    if (A_1.Brush() == null) {
      return A_1;
    }
    if (A_1.Brush().BrushType() == PsBrushType.Texture) {
      // Texture-type brushes are cast to EmfTextureBrush here. Only the clamp wrap mode is
      // converted, and other modes keep the path fill.
      EmfTextureBrush brush = (EmfTextureBrush)A_1.Brush();
      if (brush.GetWrapMode() == WrapMode.Clamp) {
        RectangleF bounds = A_0.Shape().Bounds();
        ImageElement image = new ImageElement(new PointF(0.0f, 0.0f),
                                                     bounds.Size, brush.ImageData(), null);
        // With the brush cleared, the path is left as a bare outline, which WrapImage sets as the
        // outer appearance.
        A_1.SetBrush(null);
        return WrapImage(image, bounds, A_1);
      }
    }
    return A_1;
  }

  private GraphicsPath3 CreatePathContent(AxisLayout A_0) {
    Shape2 shape = A_0.Shape();
    GraphicsPath3 path = Factory().
        CreatePath(A_0);
    if (path != null) {
      // Clipping is forced on only while the brush is created, and the previous setting comes back
      // even if creation throws.
      bool flag = Canvas().IsClipping();
      try {
        Canvas().SetClipping(true);
        path.SetBrush(Canvas().CreateBrush(
            shape));
        return path;
      } finally {
        Canvas().SetClipping(flag);
      }
    }
    return null;
  }
}
