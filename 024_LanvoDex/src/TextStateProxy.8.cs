/// <summary>
/// Wraps an ITextState and forwards every property read and write to it. Each setter first updates
/// the wrapped state and then calls omr with a value from PdfNamedAction.b, whose numeric argument
/// differs per property. Getters only forward the call. The wrapped state reaches the base class
/// either as a new LayerTextState for a layer type or as a supplied state, and it is read back
/// through omq. Clone2 clones the wrapped state and wraps the copy in a new proxy.
/// </summary>
internal sealed class TextStateProxy : TextStateBase, ITextState
{
	[System.Runtime.CompilerServices.SpecialName]
	public double HorizontalScale()
	{
		return this.InnerState().HorizontalScale();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void HorizontalScale(double value)
	{
		this.InnerState().HorizontalScale(value);
		// The wrapped state already holds the new value when omr runs, because the write comes
		// first.
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 4));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double CharacterSpacing()
	{
		return this.InnerState().CharacterSpacing();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void CharacterSpacing(double value)
	{
		this.InnerState().CharacterSpacing(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double WordSpacing()
	{
		return this.InnerState().WordSpacing();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WordSpacing(double value)
	{
		this.InnerState().WordSpacing(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextFont Font()
	{
		return this.InnerState().Font();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Font(TextFont value)
	{
		this.InnerState().Font(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Leading()
	{
		return this.InnerState().Leading();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Rise(double value)
	{
		this.InnerState().Rise(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 0));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderMode()
	{
		return this.InnerState().RenderMode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RenderMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
	{
		this.InnerState().RenderMode(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double HorizontalOffset()
	{
		return this.InnerState().HorizontalOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Leading(double value)
	{
		this.InnerState().Leading(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 12));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double ScaleFactor()
	{
		return this.InnerState().ScaleFactor();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Kerning(double value)
	{
		this.InnerState().Kerning(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 6));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextBrush2 Brush()
	{
		return this.InnerState().Brush();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextBrush2 FillBrush()
	{
		return this.InnerState().FillBrush();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object Tag()
	{
		return this.InnerState().Tag();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Tag(object value)
	{
		this.InnerState().Tag(value);
		this.omr(LanvoDex.Actions.PdfNamedAction.b("", 5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private ITextState InnerState()
	{
		// The cast throws InvalidCastException if omq returns something other than an ITextState.
		// A null result passes through, and the forwarding members then throw
		// NullReferenceException.
		return (ITextState)this.omq();
	}

	/// <summary>
	/// Builds a fresh LayerTextState for the layer type and hands it to the base class as the
	/// wrapped state.
	/// </summary>
	public TextStateProxy(LanvoDex.General.Render.ViewLayer.LayerType layerType)
		: base(new LayerTextState(layerType))
	{
	}

	/// <summary>
	/// Wraps a supplied state, which is how Clone2 wraps its copy.
	/// </summary>
	public TextStateProxy(ITextState state)
		: base(state)
	{
	}

	public override object Clone2()
	{
		// How deep the copy goes depends on the wrapped state's own Clone. Its result is cast back
		// to ITextState, so it must implement that interface.
		ITextState state = (ITextState)this.InnerState().Clone();
		return new TextStateProxy(state);
	}
}
