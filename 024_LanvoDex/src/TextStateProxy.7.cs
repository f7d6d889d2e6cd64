/// <summary>
/// Wraps an ITextState held by the base class and forwards each getter and setter to it. After each
/// setter stores its value in the inner state, the proxy calls oln with the result of
/// PdfNamedAction.b for an index that differs per property. Getters never call oln. InnerState
/// casts the base object, and Clone2 wraps the inner state's clone in a new proxy.
/// </summary>
internal sealed class TextStateProxy : TextStateBase, ITextState
{
	/// <summary>
	/// Builds a fresh LayerTextState for the layer type and wraps it.
	/// </summary>
	public TextStateProxy(LanvoDex.General.Render.ViewLayer.LayerType layerType)
		: base(new LayerTextState(layerType))
	{
	}

	/// <summary>
	/// Wraps an existing state object without copying it.
	/// </summary>
	public TextStateProxy(ITextState state)
		: base(state)
	{
	}

	public double WordSpacing()
	{
		return InnerState().WordSpacing();
	}

	public void WordSpacing(double value)
	{
		InnerState().WordSpacing(value);
		// The inner value is set before oln is called, so anything oln triggers sees the new
		// value.
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 5));
	}

	public double CharacterSpacing()
	{
		return InnerState().CharacterSpacing();
	}

	public void CharacterSpacing(double value)
	{
		InnerState().CharacterSpacing(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 0));
	}

	public double HorizontalScaling()
	{
		return InnerState().HorizontalScaling();
	}

	public void HorizontalScaling(double value)
	{
		InnerState().HorizontalScaling(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	public FontObject2 Font()
	{
		return InnerState().Font();
	}

	public void Font(FontObject2 value)
	{
		InnerState().Font(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 12));
	}

	public double TextRise()
	{
		return InnerState().TextRise();
	}

	/// <summary>
	/// Leading has only a setter here, while Matrix, InverseMatrix and Scale have only getters.
	/// </summary>
	public void Leading(double value)
	{
		InnerState().Leading(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 4));
	}

	public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderMode()
	{
		return InnerState().RenderMode();
	}

	public void RenderMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
	{
		InnerState().RenderMode(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 15));
	}

	public double FontSize()
	{
		return InnerState().FontSize();
	}

	public void TextRise(double value)
	{
		InnerState().TextRise(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	public double Scale()
	{
		return InnerState().Scale();
	}

	public void FontSize(double value)
	{
		InnerState().FontSize(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 11));
	}

	public Matrix2 Matrix()
	{
		return InnerState().Matrix();
	}

	public Matrix2 InverseMatrix()
	{
		return InnerState().InverseMatrix();
	}

	public object Tag()
	{
		return InnerState().Tag();
	}

	public void Tag(object value)
	{
		InnerState().Tag(value);
		base.oln(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	private ITextState InnerState()
	{
		// The cast throws InvalidCastException if the base object is not an ITextState.
		return (ITextState)olm();
	}

	public override object Clone2()
	{
		// The Clone result must also be an ITextState for this cast to succeed.
		ITextState state = (ITextState)InnerState().Clone();
		return new TextStateProxy(state);
	}
}
