/*
 * Wraps another graphics state and forwards every getter and setter to it, adding one thing: after
 * each setter updates the wrapped state, it raises a state-changed notification carrying a key
 * from PdfNamedAction.b. Several setters are overloads named WrappedState, told apart only by
 * their parameter type, and some forward to an inner setter with a different name. Clone wraps the
 * result of cloning the inner state in a new decorator.
 */
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Actions;

internal sealed class LayerRenderState : DecoratorBase, IGraphicsState
{
	/// <summary>
	/// Builds its own inner state from the layer type, so the decorator and a new GraphicsState4
	/// are created together.
	/// </summary>
	public LayerRenderState(LayerType layerType)
		: base(new GraphicsState4(layerType))
	{
	}

	/// <summary>
	/// Wraps an existing state, which becomes the inner object that every call below reaches.
	/// </summary>
	public LayerRenderState(IGraphicsState state)
		: base(state)
	{
	}

	public ITransformMatrix CtmMatrix()
	{
		return WrappedState().CtmMatrix();
	}

	public RenderingIntents RenderingIntent()
	{
		return WrappedState().RenderingIntent();
	}

	public void RenderingIntent(RenderingIntents value)
	{
		// The inner state is updated before the notification, so handlers that read the value back
		// see the new one.
		WrappedState().RenderingIntent(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 1));
	}

	public BlendModes BlendMode()
	{
		return WrappedState().BlendMode();
	}

	public void WrappedState(BlendModes value)
	{
		WrappedState().BlendMode(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 10));
	}

	public double LineWidth()
	{
		return WrappedState().LineWidth();
	}

	public void WrappedState(double value)
	{
		WrappedState().LineWidth(value);
		// The line width, line cap and line join setters all raise the same key.
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 18));
	}

	public LineCap LineCap()
	{
		return WrappedState().LineCap();
	}

	public void WrappedState(LineCap value)
	{
		WrappedState().LineCap(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 18));
	}

	public LineJoin LineJoin()
	{
		return WrappedState().LineJoin();
	}

	public void WrappedState(LineJoin value)
	{
		WrappedState().LineJoin(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 18));
	}

	public float[] DashArray()
	{
		return WrappedState().DashArray();
	}

	public void WrappedState(float[] value)
	{
		WrappedState().DashArray(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 4));
	}

	public float MiterLimit()
	{
		return WrappedState().MiterLimit();
	}

	public void MiterLimit(float value)
	{
		WrappedState().MiterLimit(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 5));
	}

	public float DashPhase()
	{
		return WrappedState().DashPhase();
	}

	public void StrokeAlpha(float value)
	{
		WrappedState().StrokeAlpha(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 13));
	}

	public bool IsStrokeAdjusted()
	{
		return WrappedState().IsStrokeAdjusted();
	}

	public void WrappedState(bool value)
	{
		WrappedState().StrokeAdjust(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 7));
	}

	public float FlatnessTolerance()
	{
		return WrappedState().FlatnessTolerance();
	}

	public void FillAlpha(float value)
	{
		WrappedState().FillAlpha(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 16));
	}

	public float SmoothnessTolerance()
	{
		return WrappedState().SmoothnessTolerance();
	}

	public void Flatness(float value)
	{
		WrappedState().Flatness(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 19));
	}

	public IChainable StrokePaint()
	{
		return WrappedState().StrokePaint();
	}

	public Graphics2 FillPaint()
	{
		return WrappedState().FillPaint();
	}

	public void WrappedState(Graphics2 value)
	{
		// This overload takes a Graphics2 and sets the inner clip path, not the fill paint that
		// the getter above returns.
		WrappedState().ClipPath(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 11));
	}

	public Canvas3 ClipPath4()
	{
		return WrappedState().ClipPath();
	}

	public void WrappedState(Canvas3 value)
	{
		WrappedState().SoftMask(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 1));
	}

	public Canvas3 SoftMask()
	{
		return WrappedState().SoftMask();
	}

	public void ClipPath(Canvas3 value)
	{
		// Although it is named ClipPath, this setter sets the inner transfer function.
		WrappedState().TransferFunction(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 16));
	}

	public IColorSpace StrokeColorSpace()
	{
		return WrappedState().StrokeColorSpace();
	}

	public void FillColorSpace(IColorSpace value)
	{
		WrappedState().FillColorSpace(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 16));
	}

	public IColorSpace FillColorSpace()
	{
		return WrappedState().FillColorSpace();
	}

	public void WrappedState(IColorSpace value)
	{
		WrappedState().StrokeColorSpace(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 0));
	}

	public IColorSpaceProvider Font()
	{
		return WrappedState().Font();
	}

	public void WrappedState(IColorSpaceProvider value)
	{
		WrappedState().PatternState(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 17));
	}

	public TextureBrush Texture()
	{
		return WrappedState().Texture();
	}

	public void WrappedState(TextureBrush value)
	{
		WrappedState().TexturePattern(value);
		RaiseStateChanged(PdfNamedAction.b(string.Empty, 17));
	}

	/// <summary>
	/// Every member goes through here, and the cast throws InvalidCastException if the decorated
	/// object is not an IGraphicsState.
	/// </summary>
	private IGraphicsState WrappedState()
	{
		return (IGraphicsState)Inner();
	}

	public override object Clone()
	{
		// The cloned inner object must also be an IGraphicsState, or this cast throws.
		IGraphicsState state = (IGraphicsState)Inner().Clone();
		return new LayerRenderState(state);
	}
}
