/*
 * Wraps an inner graphics state, obtained from pme() and cast to IChartSeries, and forwards each
 * stroke and text getter and setter to it. Each setter first updates the inner state and then
 * passes a name string to pmf, so pmf runs only after the new value is stored. Clone2 builds a new
 * wrapper around a clone of the inner state.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;


internal sealed class LayerGraphicsState : GraphicsStateBase, IChartSeries
{
	public LayerGraphicsState(LayerType layerType)
		: base(new LayerState(layerType))
	{
	}

	public LayerGraphicsState(IChartSeries state)
		: base(state)
	{
	}

	public double LineWidth()
	{
		return GetInnerState().LineWidth();
	}

	public void LineWidth(double value)
	{
		GetInnerState().LineWidth(value);
		pmf("LineWidth");
	}

	public double StrokeMiterLimit()
	{
		return GetInnerState().StrokeMiterLimit();
	}

	public void StrokeMiterLimit(double value)
	{
		GetInnerState().StrokeMiterLimit(value);
		pmf("StrokeMiterLimit");
	}

	public double MiterLimit()
	{
		return GetInnerState().MiterLimit();
	}

	public void MiterLimit(double value)
	{
		GetInnerState().MiterLimit(value);
		pmf("MiterLimit");
	}

	public FontDescriptor Transform()
	{
		return GetInnerState().Transform();
	}

	public void SetTransform(FontDescriptor value)
	{
		GetInnerState().SetTransform(value);
		pmf("Ctm");
	}

	public double WordSpacing()
	{
		return GetInnerState().WordSpacing();
	}

	public void WordSpacing(double value)
	{
		GetInnerState().WordSpacing(value);
		pmf("Flatness");
	}

	public TextRenderingMode TextRenderingModeValue()
	{
		return GetInnerState().TextRenderingModeValue();
	}

	public void SetRenderingMode(TextRenderingMode value)
	{
		GetInnerState().SetRenderingMode(value);
		pmf("TextRendering");
	}

	public double Scale()
	{
		return GetInnerState().Scale();
	}

	public void Scale(double value)
	{
		GetInnerState().Scale(value);
		pmf("CharSpacing");
	}

	public double Leading()
	{
		return GetInnerState().Leading();
	}

	public void TextRise(double value)
	{
		GetInnerState().TextRise(value);
		pmf("WordSpacing");
	}

	public FontSettings Font()
	{
		return GetInnerState().Font();
	}

	public FontSettings ActiveFont()
	{
		return GetInnerState().ActiveFont();
	}

	public object Tag()
	{
		return GetInnerState().Tag();
	}

	public void SetTag(object value)
	{
		GetInnerState().SetTag(value);
		pmf("Font");
	}

	/// <summary>
	/// Every forwarding member goes through this cast, which throws InvalidCastException if pme()
	/// returns an object that does not implement IChartSeries.
	/// </summary>
	private IChartSeries GetInnerState()
	{
		return (IChartSeries)pme();
	}

	/// <summary>
	/// The inner state's Clone result must implement IChartSeries or the cast throws; the second
	/// constructor then wraps it in a new LayerGraphicsState.
	/// </summary>
	public override object Clone2()
	{
		IChartSeries state = (IChartSeries)GetInnerState().Clone();
		return new LayerGraphicsState(state);
	}
}
