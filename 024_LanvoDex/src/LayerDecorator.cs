/*
 * Wraps an ITextState as a chain node and forwards every getter and setter to the next node. Each
 * setter updates the inner state first and then calls OnChanged with a key, so the call comes
 * after the new value is stored. One constructor starts a chain over a new TextState for a layer
 * type; the other wraps an existing state. Clone4 clones the inner state and wraps the copy in a
 * new decorator.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class LayerDecorator : ChainNodeBase, ITextState
{
	/// <summary>
	/// Builds a new TextState for the layer type and makes it the next node.
	/// </summary>
	public LayerDecorator(LayerType A_0) : base(new TextState(A_0))
	{
	}

	public LayerDecorator(ITextState A_0) : base(A_0)
	{
	}

	public double CharacterSpacing()
	{
		return InnerState.CharacterSpacing();
	}

	public void CharacterSpacing(double A_0)
	{
		InnerState.CharacterSpacing(A_0);
		OnChanged(PdfNamedAction.b("", 2));
	}

	public double WordSpacing()
	{
		return InnerState.WordSpacing();
	}

	public void HorizontalScaling(double A_0)
	{
		InnerState.HorizontalScaling(A_0);
		OnChanged(PdfNamedAction.b("", 5));
	}

	public double HorizontalScaling()
	{
		return InnerState.HorizontalScaling();
	}

	public void WordSpacing(double A_0)
	{
		InnerState.WordSpacing(A_0);
		OnChanged(PdfNamedAction.b("", 8));
	}

	public FontProgram3 Font()
	{
		return InnerState.Font();
	}

	public void Fill(FontProgram3 A_0)
	{
		InnerState.Fill(A_0);
		OnChanged(PdfNamedAction.b("", 8));
	}

	public double Leading()
	{
		return InnerState.Leading();
	}

	public void FontSize(double A_0)
	{
		InnerState.FontSize(A_0);
		OnChanged(PdfNamedAction.b("", 15));
	}

	public TextRenderingMode RenderingMode()
	{
		return InnerState.RenderingMode();
	}

	public void RenderMode(TextRenderingMode A_0)
	{
		InnerState.RenderMode(A_0);
		OnChanged(PdfNamedAction.b("", 18));
	}

	public double FontSize()
	{
		return InnerState.FontSize();
	}

	public void FontSize2(double A_0)
	{
		InnerState.FontSize2(A_0);
		OnChanged(PdfNamedAction.b("", 18));
	}

	public double Rise()
	{
		return InnerState.Rise();
	}

	public void Leading(double A_0)
	{
		InnerState.Leading(A_0);
		OnChanged(PdfNamedAction.b("", 1));
	}

	public IMatrix TextMatrix()
	{
		return InnerState.TextMatrix();
	}

	public IMatrix LineMatrix()
	{
		return InnerState.LineMatrix();
	}

	public object Tag()
	{
		return InnerState.Tag();
	}

	public void Tag(object A_0)
	{
		InnerState.Tag(A_0);
		OnChanged(PdfNamedAction.b("", 10));
	}

	/// <summary>
	/// Next is cast on every access, so a next node that is not an ITextState throws
	/// InvalidCastException.
	/// </summary>
	private ITextState InnerState
	{
		get { return (ITextState)Next; }
	}

	/// <summary>
	/// The clone keeps the decorator layer because it wraps the inner state's Clone result in a new
	/// LayerDecorator.
	/// </summary>
	public override object Clone4()
	{
		ITextState layer = (ITextState)this.InnerState.Clone();
		return new LayerDecorator(layer);
	}
}
