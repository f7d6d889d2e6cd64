/*
 * Wraps an ITextState held by the base class as its inner object and forwards every text property
 * to it. Getters return the inner value without side effects. Each setter first writes the inner
 * state, then raises OnStateChanged with a value from PdfNamedAction.b and a per-property integer.
 * DeepClone clones the inner state and wraps it in a new proxy.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateProxy : GraphicsStateBase, ITextState
{
    /// <summary>
    /// Builds a fresh LayerState for the given layer type and wraps it.
    /// </summary>
    public TextStateProxy(ViewLayer.LayerType layerType)
      : base(new LayerState(layerType))
    {
    }

    /// <summary>
    /// Wraps an existing text state rather than a new one.
    /// </summary>
    public TextStateProxy(ITextState source)
      : base(source)
    {
    }

    [SpecialName]
    public double HorizontalScale()
    {
      return this.TextState().HorizontalScale();
    }

    [SpecialName]
    public void HorizontalScale(double value)
    {
      this.TextState().HorizontalScale(value);
      // The inner state is updated before the change is announced, so handlers read the new value.
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 17));
    }

    [SpecialName]
    public double CharacterSpacing()
    {
      return this.TextState().CharacterSpacing();
    }

    [SpecialName]
    public void CharacterSpacing(double value)
    {
      this.TextState().CharacterSpacing(value);
      // CharacterSpacing and FontSize both pass 2 to PdfNamedAction.b.
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 2));
    }

    [SpecialName]
    public double WordSpacing()
    {
      return this.TextState().WordSpacing();
    }

    [SpecialName]
    public void WordSpacing(double value)
    {
      this.TextState().WordSpacing(value);
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 11));
    }

    [SpecialName]
    public FontResource Font()
    {
      return this.TextState().Font();
    }

    [SpecialName]
    public void Font(FontResource value)
    {
      this.TextState().Font(value);
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 16));
    }

    [SpecialName]
    public double TextRise()
    {
      return this.TextState().TextRise();
    }

    [SpecialName]
    public void FontSize(double value)
    {
      this.TextState().FontSize(value);
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 2));
    }

    [SpecialName]
    public TextRenderingMode RenderingMode()
    {
      return this.TextState().RenderingMode();
    }

    [SpecialName]
    public void RenderingMode(TextRenderingMode value)
    {
      this.TextState().RenderingMode(value);
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 7));
    }

    [SpecialName]
    public double LineWidth()
    {
      return this.TextState().LineWidth();
    }

    [SpecialName]
    public void TextRise(double value)
    {
      this.TextState().TextRise(value);
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 4));
    }

    [SpecialName]
    public double Angle()
    {
      return this.TextState().Angle();
    }

    [SpecialName]
    public void Leading(double value)
    {
      this.TextState().Leading(value);
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 14));
    }

    [SpecialName]
    public BrushResource PrimaryBrush()
    {
      return this.TextState().PrimaryBrush();
    }

    [SpecialName]
    public BrushResource SecondaryBrush()
    {
      return this.TextState().SecondaryBrush();
    }

    [SpecialName]
    public object Tag()
    {
      return this.TextState().Tag();
    }

    [SpecialName]
    public void Tag(object value)
    {
      this.TextState().Tag(value);
      // Tag changes raise OnStateChanged like the other setters.
      base.OnStateChanged(PdfNamedAction.b(string.Empty, 0));
    }

    /// <summary>
    /// Casts the base's inner object to ITextState on each call; this throws if the inner object
    /// does not implement ITextState.
    /// </summary>
    [SpecialName]
    private ITextState TextState()
    {
      return (ITextState) this.Inner();
    }

    /// <summary>
    /// Wraps the inner state's Clone result in a new proxy, so the copy has its own proxy; the cast
    /// throws if Clone returns something that is not an ITextState.
    /// </summary>
    public override object DeepClone()
    {
      ITextState state = (ITextState) this.TextState().Clone();
      return new TextStateProxy(state);
    }
}
