/*
 * Blurs a shape's rendered layer. The layer is rendered to a bitmap, m_blurStyle writes that
 * bitmap through an ImageProcessor as PNG, and the result is returned as a single image element
 * centred on the layer's bounds. Layers with no width or height pass through unchanged. The Blur
 * properties read and write members of m_blurStyle.
 */
using System.Drawing;

using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class BlurShapeEffect : ShapeEffect {
  private ShapeStyle m_blurStyle;

  internal BlurShapeEffect(ParseContext document) : this(document, PsUnits.Emu)
  {
  }

  internal BlurShapeEffect(ParseContext document, PsUnits units)
    : base(document, units)
  {
    m_blurStyle = new ShapeStyle(document.GetDocument());
    m_blurStyle.Hidden = false;
  }

  public override VisualElement Apply(VisualElement layerBitmap)
  {
    if ((int)Geometry.Width().Value() == 0)
    {
      return layerBitmap;
    }

    return SetBlurEffect(layerBitmap);
  }

  private VisualElement SetBlurEffect(VisualElement layerBitmap)
  {
    RectangleF bounds = Layout().GetBounds(layerBitmap);

    if (ByteConverter.NearlyEquals(bounds.Width))
    {
      return layerBitmap;
    }

    if (ByteConverter.NearlyEquals(bounds.Height))
    {
      return layerBitmap;
    }

    byte[] background;
    // The bitmap is disposed once the PNG bytes are taken; only the byte array is used afterwards.
    using (var bitmap = new BitmapImage2(RenderLayer(layerBitmap)))
    {
      var processor = new ImageProcessor(bitmap);
      m_blurStyle.Write(processor, FileFormat.Png, null);
      background = processor.ToPngBytes();
    }
    var im = BitmapFactory.Load(background);

    // The image's pixel size is converted to points, and the image is centred on the original
    // bounds, which it may exceed. For example, width 100 with a 120-point image gives x1 = X -
    // 10.
    var size = new SizeF((float)im.PixelWidth() / PixelsPerPoint(), (float)im.PixelHeight() / PixelsPerPoint());
    var x1 = bounds.X - (size.Width - bounds.Width) / 2;
    var y1 = bounds.Y - (size.Height - bounds.Height) / 2;

    var result = new VisualElement();
    result.Add(new ImageElement(new PointF(x1, y1), size, background));
    return result;
  }

  public override bool RotatesWithShape
  {
    get { return true; }
  }

  public override DmlShapeEffectType EffectType
  {
    get { return DmlShapeEffectType.Blur; }
  }

  internal bool BlurEnabled
  {
    get { return m_blurStyle.Enabled; }
    set { m_blurStyle.Enabled = value; }
  }

  internal double BlurRadius
  {
    get { return m_blurStyle.Rotation; }
    set { m_blurStyle.Rotation = value; }
  }

  internal ColorValue2 BlurColor
  {
    get { return m_blurStyle.Transform; }
    set { m_blurStyle.Transform = value; }
  }
}
