/*
 * Fills a shape with an image. CreateBrush reads the image bytes from the document and builds an
 * ImageBrush, then passes it in turn through effects, source cropping with the fill mode, rotation
 * and flip. Unset properties create defaults when first read, so callers can use them without
 * setting them. The rotation and flip steps append to the brush matrix, so their order decides how
 * the transforms compose.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ImageFill : FillBase {
    private ImageReference image;
    private ImageFillMode fillMode;
    private ImageEffectProcessor effectProcessor;
    private RelativeRect sourceRect;
    /// <summary>
    /// Zero keeps the image's own resolution, and any other value replaces both the horizontal and
    /// the vertical DPI in ApplyDpi.
    /// </summary>
    private uint dpi;
    private bool rotateWithShape;

    public ImageReference Image {
        get {
            if (image == null) {
                image = new ImageReference();
            }
            return image;
        }
        set {
            image = value;
        }
    }
    public uint Dpi {
        get {
            return dpi;
        }
        set {
            dpi = value;
        }
    }
    public bool RotateWithShape {
        get {
            return rotateWithShape;
        }
        set {
            rotateWithShape = value;
        }
    }
    public RelativeRect SourceRect {
        get {
            if (sourceRect == null) {
                sourceRect = new RelativeRect();
            }
            return sourceRect;
        }
        set {
            sourceRect = value;
        }
    }
    public ImageFillMode FillMode {
        get {
            if (fillMode == null) {
                fillMode = new StretchFillMode();
            }
            return fillMode;
        }
        set {
            fillMode = value;
        }
    }
    internal ImageEffectProcessor EffectProcessor {
        get {
            if (effectProcessor == null) {
                effectProcessor = new DefaultImageEffectProcessor();
            }
            return effectProcessor;
        }
        set {
            effectProcessor = value;
        }
    }
    public override BrushBase CreateBrush(FillContext context) {
        byte[] data = Image.GetData(context.Document);
        // When the image has no data, the fill falls back to a fully transparent solid brush.
        if (data == null) {
            return new SolidFillBrush(ArgbColor.Transparent);
        }
        ImageBrush brush = new ImageBrush(data);
        // Effects run before the bounds and transforms are set.
        EffectProcessor.Apply(brush, context, Image.Effects);
        ApplyImageBounds(brush, context, data);
        ApplyRotation(brush, context);
        ApplyFlip(brush, context);
        return brush;
    }
    public override void ResolveColors(ColorScheme scheme) {
    }
    /// <summary>
    /// Only fields that are non-null are copied, so the clone rebuilds the others as defaults. The
    /// clone also starts with its own default effect processor.
    /// </summary>
    public override FillBase Clone() {
        ImageFill clone = new ImageFill();
        clone.Dpi = Dpi;
        clone.RotateWithShape = RotateWithShape;
        if (sourceRect != null) {
            clone.SourceRect = sourceRect.Clone();
        }
        if (fillMode != null) {
            clone.FillMode = fillMode.Clone();
        }
        if (image != null) {
            clone.Image = image.Clone();
        }
        return clone;
    }
    public override ArgbColor GetAverageColor(FillContext context) {
        return ArgbColor.Black;
    }
    /// <summary>
    /// Maps SourceRect onto the full image rectangle and intersects the result with it, so the
    /// bounds never reach past the image. For example, on a 100x50 image a mapped rectangle that
    /// runs past the right edge is cut off at x=100.
    /// </summary>
    internal RectangleF GetSourceBounds(float width, float height) {
        RectangleF full = new RectangleF(0f, 0f, width, height);
        RectangleF bounds = SourceRect.Apply(full);
        bounds = RectangleF.Intersect(bounds, full);
        return bounds;
    }
    private void ApplyImageBounds(ImageBrush brush, FillContext context, byte[] data) {
        ImageInfo info = ImageDecoder.ReadInfo(data);
        // The DPI override is applied before the size is read, so the source bounds and the fill
        // mode both see the adjusted info.
        info = ApplyDpi(info);
        brush.SourceBounds = GetSourceBounds((float)info.Width, (float)info.Height);
        FillMode.Apply(brush, context, info);
    }
    private ImageInfo ApplyDpi(ImageInfo info) {
        if (Dpi == 0u) {
            return info;
        }
        return ImageInfo.Create(info.Format, info.PixelWidth, info.PixelHeight, info.BitsPerPixel, (double)Dpi, (double)Dpi);
    }
    private void ApplyRotation(ImageBrush brush, FillContext context) {
        if (!RotateWithShape) {
            return;
        }
        PointF center;
        AffineMatrix rotation;
        RectangleF bounds = context.Bounds;
        // The center is the middle of the fill bounds in local coordinates, taken from width and
        // height only, without the bounds origin.
        center = new PointF(bounds.Width / 2f, context.Bounds.Height / 2f);
        rotation = FillTransforms.CreateRotation(context, center);
        brush.Transform.Multiply(rotation, MatrixOrder.Append);
    }
    private void ApplyFlip(ImageBrush brush, FillContext context) {
        // A negative scale mirrors that axis, and shifting by the full extent moves the mirrored
        // image back into the bounds. For example, with ScaleX=-1 and a width of 200, x=0 maps to
        // 200 and x=200 maps to 0.
        float offsetX = context.ScaleX < 0d ? context.Bounds.Width : 0f;
        float offsetY = context.ScaleY < 0d ? context.Bounds.Height : 0f;
        AffineMatrix flip = new AffineMatrix((float)context.ScaleX, 0f, 0f, (float)context.ScaleY, offsetX, offsetY);
        brush.Transform.Multiply(flip, MatrixOrder.Append);
    }
    public ImageFill() {
        sourceRect = new RelativeRect();
    }
}
