/*
 * Wraps a FontMetrics text state held by the base class. Getters forward to it directly, while
 * each setter forwards the value and then calls pmv with a string chosen by id. This way every
 * change is reported after it has been applied. Clone2 wraps a clone of the inner state in a new
 * proxy.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateProxy : GraphicsStateBase, FontMetrics
{
	#region Public Constructors
	/// <summary>
	/// Starts from a fresh ViewLayerState for the given layer type.
	/// </summary>
	public TextStateProxy(LayerType layerType)
		: base(new ViewLayerState(layerType))
	{
	}

	public TextStateProxy(FontMetrics state)
		: base(state)
	{
	}
	#endregion
	#region Public Accessors
	public double CharacterSpacing()
	{
		return InnerState().CharacterSpacing();
	}

	public void CharacterSpacing(double value)
	{
		// The order is fixed: the inner state is updated before pmv runs, so whatever pmv triggers
		// sees the new value.
		int stringId = 4;
		InnerState().CharacterSpacing(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public double WordSpacing()
	{
		return InnerState().WordSpacing();
	}

	public void WordSpacing(double value)
	{
		int stringId = 1;
		InnerState().WordSpacing(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public double HorizontalScaling()
	{
		return InnerState().HorizontalScaling();
	}

	public void HorizontalScaling(double value)
	{
		int stringId = 16;
		InnerState().HorizontalScaling(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public IFont Font()
	{
		return InnerState().Font();
	}

	public void Font(IFont value)
	{
		int stringId = 5;
		InnerState().Font(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public double Leading()
	{
		return InnerState().Leading();
	}

	public void FontSize(double value)
	{
		int stringId = 7;
		InnerState().FontSize(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public TextRenderingMode RenderingMode()
	{
		return InnerState().RenderingMode();
	}

	public void RenderingMode(TextRenderingMode value)
	{
		int stringId = 9;
		InnerState().RenderingMode(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public double Rise()
	{
		return InnerState().Rise();
	}

	public void Leading(double value)
	{
		int stringId = 0;
		InnerState().Leading(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public double TextScale()
	{
		return InnerState().TextScale();
	}

	public void Rise(double value)
	{
		// Leading and Rise both pass string id 0 to pmv.
		int stringId = 0;
		InnerState().Rise(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}

	public ColorValue5 FillColor()
	{
		return InnerState().FillColor();
	}

	public ColorValue5 StrokeColor()
	{
		return InnerState().StrokeColor();
	}

	public object UserData()
	{
		return InnerState().UserData();
	}

	public void UserData(object value)
	{
		int stringId = 17;
		InnerState().UserData(value);
		pmv(LanvoDex.Actions.PdfNamedAction.b("", stringId));
	}
	#endregion

	#region object
	public override object Clone2()
	{
		// The inner state's Clone result goes into a new proxy, so the copy does not wrap the same
		// instance this proxy holds.
		FontMetrics copy = (FontMetrics)InnerState().Clone();
		return new TextStateProxy(copy);
	}
	#endregion
	#region Private Methods
	private FontMetrics InnerState()
	{
		// The cast throws InvalidCastException if pmu() returns something that is not a
		// FontMetrics.
		return (FontMetrics)pmu();
	}
	#endregion
}
