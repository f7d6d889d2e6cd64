/*
 * Renders an image as a fill. Render looks up image bytes for the context's resource through
 * Matrix and applies the Mask with the matrix's mask data. It then decodes the image, clips it to
 * the viewport and draws it through Effect. Last, it appends a rotation about the centre of the
 * bounds and a flip-and-scale transform to the surface. Matrix, Viewport, Effect and Mask create
 * default objects on their first read, and CreateCopy clones only the ones already set.
 */
using System.Drawing;

internal partial class ImageBrush : EffectBase, IBrushFactory {
  public Matrix Matrix {
    get {
      if (matrix == null) {
        matrix = new Matrix();
      }
      return matrix;
    }
    set {
      matrix = value;
    }
  }

  public uint Color {
    get {
      return color;
    }
    set {
      color = value;
    }
  }

  public bool Visible {
    get {
      return visible;
    }
    set {
      visible = value;
    }
  }

  public Clipper Viewport {
    get {
      if (viewport == null) {
        viewport = new Clipper();
      }
      return viewport;
    }
    set {
      viewport = value;
    }
  }

  public ImageEffect Effect {
    get {
      if (effect == null) {
        effect = new FillEffect();
      }
      return effect;
    }
    set {
      effect = value;
    }
  }

  internal Mask Mask {
    get {
      if (mask == null) {
        mask = new DefaultMask();
      }
      return mask;
    }
    set {
      mask = value;
    }
  }

  /// <summary>
  /// With no image data the result is transparent. The rotation is appended before the flip, so the
  /// flip-and-scale is applied after the rotation.
  /// </summary>
  public override FillOperation Render(RenderContext context) {
    byte[] imageData = Matrix.GetImageData(context.Resource());
    if (imageData == null) {
      return new Result(GraphicsState.Transparent);
    }
    Surface surface = new Surface(imageData);
    Mask.Apply(surface, context, Matrix.GetMaskData());
    DrawImage(surface, context, imageData);
    ApplyCenterTransform(surface, context);
    ApplyFlip(surface, context);
    return surface;
  }

  public override void Apply(BrushState state) {
  }

  /// <summary>
  /// Reads the backing fields rather than the properties, so copying does not create default
  /// objects. The mask is not copied, so the copy builds its own DefaultMask when first read.
  /// </summary>
  public override EffectBase CreateCopy() {
    ImageBrush copy = new ImageBrush();
    copy.Color = Color;
    copy.Visible = Visible;
    if (viewport != null) {
      copy.Viewport = viewport.Clone();
    }
    if (effect != null) {
      copy.Effect = effect.Clone();
    }
    if (matrix != null) {
      copy.Matrix = matrix.Clone();
    }
    return copy;
  }

  public override GraphicsState ComputeColor(RenderContext context) {
    return GraphicsState.Empty;
  }

  /// <summary>
  /// Intersecting with the page again keeps the result inside 0..width by 0..height, even if the
  /// viewport returns something larger.
  /// </summary>
  internal RectangleF GetClipBounds(float width, float height) {
    RectangleF pageBounds = new RectangleF(0, 0, width, height);
    RectangleF clipBounds = Viewport.Clip(pageBounds);
    clipBounds = RectangleF.Intersect(clipBounds, pageBounds);
    return clipBounds;
  }

  private void DrawImage(Surface surface, RenderContext context, byte[] imageData) {
    RasterImage image = ImageDecoder.Decode(imageData);
    image = ApplyResolution(image);
    surface.SetClip(GetClipBounds((float)image.DisplayWidth(), (float)image.DisplayHeight()));
    Effect.Apply(surface, context, image);
  }

  /// <summary>
  /// A Color of zero keeps the decoded image as it is. Any other value is passed as both of the
  /// last two Create arguments.
  /// </summary>
  private RasterImage ApplyResolution(RasterImage image) {
    if (Color == 0) {
      return image;
    }
    return RasterImage.Create(image.Pixels(), image.Width, image.Height, image.Format(), Color, Color);
  }

  /// <summary>
  /// Does nothing when Visible is false. For example, bounds of 200x100 rotate about (100, 50).
  /// </summary>
  private void ApplyCenterTransform(Surface surface, RenderContext context) {
    if (!Visible) {
      return;
    }
    PointF center = new PointF(context.Bounds().Width / 2, context.Bounds().Height / 2);
    AffineTransform transform = TransformFactory.CreateRotation(context, center);
    surface.Transform().Multiply(transform, System.Drawing.Drawing2D.MatrixOrder.Append);
  }

  /// <summary>
  /// A negative scale would move points into negative coordinates, so the full width or height is
  /// added back. For example, ScaleX -1 with width 200 maps x to 200 - x.
  /// </summary>
  private void ApplyFlip(Surface surface, RenderContext context) {
    float offsetX = 0;
    if (context.ScaleX() < 0) {
      offsetX = context.Bounds().Width;
    }
    float offsetY = 0;
    if (context.ScaleY() < 0) {
      offsetY = context.Bounds().Height;
    }
    AffineTransform transform = new AffineTransform((float)context.ScaleX(), 0, 0, (float)context.ScaleY(), offsetX, offsetY);
    surface.Transform().Multiply(transform, System.Drawing.Drawing2D.MatrixOrder.Append);
  }

  /// <summary>
  /// The viewport is created here, so Viewport is set on every new brush before its first read.
  /// </summary>
  public ImageBrush() {
    viewport = new Clipper();
  }
}
