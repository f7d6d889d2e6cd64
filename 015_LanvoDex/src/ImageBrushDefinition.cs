/*
 * Defines an image-filled brush and turns it into a render brush for a given context. Source,
 * Viewport, Tiling and Setup are created with defaults on first read, so callers may leave them
 * unset. CreateBrush fetches the image bytes, then runs setup, decoding with bounds clipping, the
 * optional center transform and the scale transform in that fixed order, appending each transform
 * after the previous one. Clone copies the plain settings and clones of the parts that exist.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ImageBrushDefinition : BrushDefinition
{
  public ImageSource Source
  {
    get
    {
      if (this.source == null)
        this.source = new ImageSource();
      return this.source;
    }
    set
    {
      this.source = value;
    }
  }

  public uint Resolution
  {
    get
    {
      return this.resolution;
    }
    set
    {
      this.resolution = value;
    }
  }

  public bool UseCenterTransform
  {
    get
    {
      return this.useCenterTransform;
    }
    set
    {
      this.useCenterTransform = value;
    }
  }

  public ViewportMapping Viewport
  {
    get
    {
      if (this.viewport == null)
        this.viewport = new ViewportMapping();
      return this.viewport;
    }
    set
    {
      this.viewport = value;
    }
  }

  public TileStrategy Tiling
  {
    get
    {
      if (this.tiling == null)
        this.tiling = new DefaultTileStrategy();
      return this.tiling;
    }
    set
    {
      this.tiling = value;
    }
  }

  internal BrushSetup Setup
  {
    get
    {
      if (this.setup == null)
        this.setup = new DefaultBrushSetup();
      return this.setup;
    }
    set
    {
      this.setup = value;
    }
  }

  /// <summary>
  /// A null byte array for the context's image key yields a solid brush of ColorValue.None instead
  /// of an image brush.
  /// </summary>
  public override RenderBrush CreateBrush(RenderContext context)
  {
    byte[] data = this.Source.GetData(context.ImageKey);
    if (data == null)
      return new SolidRenderBrush(ColorValue.None);
    ImageRenderBrush brush = new ImageRenderBrush(data);
    this.Setup.Apply(brush, context, this.Source.GetOptions());
    this.ApplyImage(brush, context, data);
    this.ApplyCenterTransform(brush, context);
    this.ApplyFlip(brush, context);
    return brush;
  }

  public override void Prepare(RenderState state)
  {
  }

  /// <summary>
  /// Only parts already created are cloned; absent ones are left for the copy's own lazy defaults.
  /// </summary>
  public override BrushDefinition Clone()
  {
    ImageBrushDefinition copy = new ImageBrushDefinition();
    copy.Resolution = this.Resolution;
    copy.UseCenterTransform = this.UseCenterTransform;
    if (this.viewport != null)
      copy.Viewport = this.viewport.Clone();
    if (this.tiling != null)
      copy.Tiling = this.tiling.Clone();
    if (this.source != null)
      copy.Source = this.source.Clone();
    return copy;
  }

  public override ColorValue GetColor(RenderContext context)
  {
    return ColorValue.Default;
  }

  /// <summary>
  /// Maps the full image rectangle through the viewport and keeps only the part that overlaps the
  /// image. Example: a 100×50 image with a mapped rectangle (50,0,100,100) gives (50,0,50,50); no
  /// overlap gives an empty rectangle.
  /// </summary>
  internal RectangleF ClipToViewport(float width, float height)
  {
    RectangleF area = new RectangleF(0.0f, 0.0f, width, height);
    RectangleF mapped = this.Viewport.Map(area);
    mapped = RectangleF.Intersect(mapped, area);
    return mapped;
  }

  /// <summary>
  /// Bounds use the Width and Height of the resampled image, not of the decoded one.
  /// </summary>
  private void ApplyImage(ImageRenderBrush brush, RenderContext context, byte[] data)
  {
    RasterImage image = ImageDecoder.Decode(data);
    image = this.Resample(image);
    brush.SetBounds(this.ClipToViewport((float) image.Width, (float) image.Height));
    this.Tiling.Apply(brush, context, image);
  }

  /// <summary>
  /// A Resolution of 0 keeps the decoded image. Any other value rebuilds it from the same pixel
  /// size, format and pixels, passing Resolution for both of the last two arguments.
  /// </summary>
  private RasterImage Resample(RasterImage image)
  {
    if (this.Resolution == 0U)
      return image;
    return RasterImage.Create(image.PixelWidth, image.PixelHeight, image.Format, image.Pixels, (double) this.Resolution, (double) this.Resolution);
  }

  /// <summary>
  /// The center is half the context's width and height, for example (100, 50) for bounds of
  /// 200×100.
  /// </summary>
  private void ApplyCenterTransform(ImageRenderBrush brush, RenderContext context)
  {
    if (!this.UseCenterTransform)
      return;
    RectangleF bounds = context.Bounds;
    PointF center = new PointF(bounds.Width / 2f, context.Bounds.Height / 2f);
    TransformMatrix matrix = TransformHelper.CreateCenterTransform(context, center);
    brush.Transform.Multiply(matrix, MatrixOrder.Append);
  }

  /// <summary>
  /// Always appends the context scale. A negative scale on an axis adds that axis's extent as an
  /// offset, so the mirrored image stays within the bounds. Example: ScaleX -1 with width 200 maps
  /// x=0 to 200 and x=200 to 0.
  /// </summary>
  private void ApplyFlip(ImageRenderBrush brush, RenderContext context)
  {
    float offsetX = context.ScaleX < 0.0 ? context.Bounds.Width : 0.0f;
    float offsetY = context.ScaleY < 0.0 ? context.Bounds.Height : 0.0f;
    TransformMatrix matrix = new TransformMatrix((float) context.ScaleX, 0.0f, 0.0f, (float) context.ScaleY, offsetX, offsetY);
    brush.Transform.Multiply(matrix, MatrixOrder.Append);
  }

  /// <summary>
  /// The viewport is created eagerly, so Clone finds it set unless a caller has assigned null.
  /// </summary>
  public ImageBrushDefinition()
  {
    this.viewport = new ViewportMapping();
  }
}
