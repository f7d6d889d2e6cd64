/*
 * Wraps an ILayerState, forwarding every getter and setter to the state held as the base source.
 * Each setter updates the inner state first and then raises OnPropertyChanged with a name from
 * PdfNamedAction.b, so listeners already see the new value. CreateCopy clones the inner state and
 * wraps the clone.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class LayerWrapper : LayerWrapperBase, ILayerState
{
  /// <summary>
  /// Builds a fresh LayerSource for the given layer type and uses it as the inner state.
  /// </summary>
  public LayerWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType)
    : base(new LayerSource(layerType))
  {
  }

  /// <summary>
  /// Wraps an existing state; Inner() later casts the base source back to ILayerState.
  /// </summary>
  public LayerWrapper(ILayerState inner) : base(inner)
  {
  }

  [SpecialName]
  public double GetWordSpacing()
  {
    return Inner().GetWordSpacing();
  }

  /// <summary>
  /// The same key value, 15, is passed here and in SetRise.
  /// </summary>
  [SpecialName]
  public void SetWordSpacing(double value)
  {
    int num = 15;
    Inner().SetWordSpacing(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  [SpecialName]
  public double GetCharSpacing()
  {
    return Inner().GetCharSpacing();
  }

  [SpecialName]
  public void SetCharSpacing(double value)
  {
    int num = 9;
    Inner().SetCharSpacing(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  [SpecialName]
  public double GetLeading()
  {
    return Inner().GetLeading();
  }

  [SpecialName]
  public void SetLeading(double value)
  {
    int num = 2;
    Inner().SetLeading(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  [SpecialName]
  public IContentBlock GetRenderState()
  {
    return Inner().GetRenderState();
  }

  [SpecialName]
  public void SetRenderState(IContentBlock value)
  {
    int num = 13;
    Inner().SetRenderState(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  [SpecialName]
  public double GetRise()
  {
    return Inner().GetRise();
  }

  [SpecialName]
  public void SetRise(double value)
  {
    int num = 15;
    Inner().SetRise(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  [SpecialName]
  public TextRenderingMode GetRenderingMode()
  {
    return Inner().GetRenderingMode();
  }

  [SpecialName]
  public void SetRenderingMode(TextRenderingMode value)
  {
    int num = 11;
    Inner().SetRenderingMode(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  [SpecialName]
  public double GetHorizontalScale()
  {
    return Inner().GetHorizontalScale();
  }

  [SpecialName]
  public void SetHorizontalScale(double value)
  {
    int num = 12;
    Inner().SetHorizontalScale(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  [SpecialName]
  public double GetFontSize()
  {
    return Inner().GetFontSize();
  }

  [SpecialName]
  public void SetFontSize(double value)
  {
    int num = 4;
    Inner().SetFontSize(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  /// <summary>
  /// Both font accessors are read-only here; no setter forwards a font.
  /// </summary>
  [SpecialName]
  public FontHandle GetFont()
  {
    return Inner().GetFont();
  }

  [SpecialName]
  public FontHandle GetTextFont()
  {
    return Inner().GetTextFont();
  }

  [SpecialName]
  public object GetTag()
  {
    return Inner().GetTag();
  }

  [SpecialName]
  public void SetTag(object value)
  {
    int num = 14;
    Inner().SetTag(value);
    OnPropertyChanged(PdfNamedAction.b("", num));
  }

  /// <summary>
  /// Throws InvalidCastException if the base source is not an ILayerState.
  /// </summary>
  [SpecialName]
  private ILayerState Inner()
  {
    return (ILayerState) GetSource();
  }

  /// <summary>
  /// The new wrapper holds the result of Inner().Clone() and does not share this wrapper's source.
  /// </summary>
  public override object CreateCopy()
  {
    ILayerState copy = (ILayerState) Inner().Clone();
    return new LayerWrapper(copy);
  }
}
