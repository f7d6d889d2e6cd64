/*
 * Wraps an ITextState so every getter forwards to it unchanged, while each setter writes the value
 * through and then passes a fixed two-letter operator string to RecordOperator. The wrapped object
 * is either a new RenderLayer of a given layer type or an existing state, and every member reaches
 * it through GetInstance.
 */
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer;

internal sealed class TextStateProxy : TextStateBase, ITextState
{
	/// <summary>
	/// Builds a fresh RenderLayer for the layer type and hands it to the base as the wrapped
	/// object.
	/// </summary>
	public TextStateProxy(LanvoDex.General.Render.ViewLayer.LayerType type)
		: base(new RenderLayer(type))
	{
	}

	/// <summary>
	/// Wraps a state supplied by the caller instead of creating a layer.
	/// </summary>
	public TextStateProxy(ITextState instance)
		: base(instance)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetFontSize()
	{
		return GetInstance().GetFontSize();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFontSize(double value)
	{
		GetInstance().SetFontSize(value);
		RecordOperator("BT");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetCharacterSpacing()
	{
		return GetInstance().GetCharacterSpacing();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCharacterSpacing(double value)
	{
		GetInstance().SetCharacterSpacing(value);
		RecordOperator("ET");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetWordSpacing()
	{
		return GetInstance().GetWordSpacing();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWordSpacing(double value)
	{
		GetInstance().SetWordSpacing(value);
		// Records the same string that SetTag records.
		RecordOperator("Tf");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IFontFace GetTextMatrix()
	{
		return GetInstance().GetTextMatrix();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTextMatrix(IFontFace fontFace)
	{
		GetInstance().SetTextMatrix(fontFace);
		RecordOperator("Tm");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetHorizontalScale()
	{
		return GetInstance().GetHorizontalScale();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRise(double value)
	{
		GetInstance().SetRise(value);
		RecordOperator("TL");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextRenderingMode GetRenderingMode()
	{
		return GetInstance().GetRenderingMode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRenderingMode(TextRenderingMode renderingMode)
	{
		GetInstance().SetRenderingMode(renderingMode);
		RecordOperator("Tr");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetLeading()
	{
		return GetInstance().GetLeading();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHorizontalScale(double value)
	{
		GetInstance().SetHorizontalScale(value);
		RecordOperator("Tw");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetRise()
	{
		return GetInstance().GetRise();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLeading(double value)
	{
		GetInstance().SetLeading(value);
		RecordOperator("Ts");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FontEncoding GetPaint()
	{
		return GetInstance().GetPaint();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FontEncoding GetStroke()
	{
		return GetInstance().GetStroke();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object GetTag()
	{
		return GetInstance().GetTag();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTag(object tag)
	{
		GetInstance().SetTag(tag);
		RecordOperator("Tf");
	}

	/// <summary>
	/// Casts on every call, so if the wrapped object is not an ITextState each member throws
	/// InvalidCastException.
	/// </summary>
	private ITextState GetInstance()
	{
		return (ITextState)GetWrapped();
	}

	/// <summary>
	/// Wraps the wrapped state's Clone result in a new proxy rather than reusing this proxy's
	/// instance; the cast throws if Clone returns something that is not an ITextState.
	/// </summary>
	public override object Clone2()
	{
		return new TextStateProxy((ITextState)GetInstance().Clone());
	}
}
