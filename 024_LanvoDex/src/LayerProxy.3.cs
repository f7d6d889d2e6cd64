/*
 * Presents an ILayer through LayerBase, forwarding each text-state getter and setter to the inner
 * layer. Every setter first writes the value to the inner layer and then calls NotifyChanged with
 * the result of PdfNamedAction.b, so the new value is already stored when the notification runs.
 * Cloning produces a new proxy around a clone of the inner layer.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render;

internal sealed class LayerProxy : LayerBase, ILayer
{
  /// <summary>
  /// Builds a new ViewLayerImpl of the given type and makes it the inner layer.
  /// </summary>
  public LayerProxy(ViewLayer.LayerType layerType)
    : base(new ViewLayerImpl(layerType))
  {
  }

  /// <summary>
  /// Wraps an existing layer, which the proxy then reads from and writes to.
  /// </summary>
  public LayerProxy(ILayer layer)
    : base(layer)
  {
  }

  public double TextSize()
  {
    return this.Target().TextSize();
  }

  public void TextSize(double value)
  {
    this.Target().TextSize(value);
    this.NotifyChanged(PdfNamedAction.b("", 13));
  }

  public double WordSpacing()
  {
    return this.Target().WordSpacing();
  }

  public void WordSpacing(double value)
  {
    this.Target().WordSpacing(value);
    this.NotifyChanged(PdfNamedAction.b("", 0));
  }

  public double CharacterSpacing()
  {
    return this.Target().CharacterSpacing();
  }

  public void CharacterSpacing(double value)
  {
    this.Target().CharacterSpacing(value);
    this.NotifyChanged(PdfNamedAction.b("", 6));
  }

  public TextMatrix Matrix()
  {
    return this.Target().Matrix();
  }

  public void Target(TextMatrix value)
  {
    this.Target().Matrix(value);
    this.NotifyChanged(PdfNamedAction.b("", 14));
  }

  public double HorizontalScale()
  {
    return this.Target().HorizontalScale();
  }

  public void Leading(double value)
  {
    this.Target().Leading(value);
    this.NotifyChanged(PdfNamedAction.b("", 2));
  }

  public ViewLayer.Entities.TextRenderingMode RenderingMode()
  {
    return this.Target().RenderingMode();
  }

  public void Target(ViewLayer.Entities.TextRenderingMode value)
  {
    this.Target().RenderingMode(value);
    this.NotifyChanged(PdfNamedAction.b("", 14));
  }

  public double TextRise()
  {
    return this.Target().TextRise();
  }

  public void HorizontalScale(double value)
  {
    this.Target().HorizontalScale(value);
    this.NotifyChanged(PdfNamedAction.b("", 8));
  }

  public double RenderScale()
  {
    return this.Target().RenderScale();
  }

  public void RenderingModeOffset(double value)
  {
    this.Target().RenderingModeOffset(value);
    this.NotifyChanged(PdfNamedAction.b("", 11));
  }

  public PaintSource FillSource()
  {
    return this.Target().FillSource();
  }

  public PaintSource StrokeSource()
  {
    return this.Target().StrokeSource();
  }

  public object Tag()
  {
    return this.Target().Tag();
  }

  public void Target(object value)
  {
    this.Target().Tag(value);
    this.NotifyChanged(PdfNamedAction.b("", 15));
  }

  /// <summary>
  /// Every forwarding member goes through here, and the cast throws InvalidCastException if
  /// InnerLayer() returns something that is not an ILayer.
  /// </summary>
  private ILayer Target()
  {
    return (ILayer) this.InnerLayer();
  }

  /// <summary>
  /// The object returned by the inner layer's Clone must also be an ILayer, or the cast throws.
  /// </summary>
  public override object Clone2()
  {
    ILayer layer = (ILayer) this.Target().Clone();
    return new LayerProxy(layer);
  }
}
