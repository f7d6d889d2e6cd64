/*
 * Wraps a graphics state object and forwards every getter and setter to it, so callers see one
 * IGraphicsState while the wrapper reports each change. The wrapped object comes from the base
 * class through GetInnerNode: either a new GraphicsStateLayer built for a layer type, or a state
 * handed to the constructor. Each setter writes the value to the wrapped state first and then
 * calls NotifyChanged with the result of PdfNamedAction.DecryptString on an encoded string and a
 * number. Members with no setter, such as Clip and Transform, only read and never notify. Clone
 * copies the wrapped state and wraps the copy in a new proxy.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal sealed class GraphicsStateProxy : GraphicsStateBase, IGraphicsState
{
	/// <summary>
	/// Builds a fresh GraphicsStateLayer for the given layer type, so the proxy starts out with its
	/// own state instead of wrapping one from elsewhere.
	/// </summary>
	public GraphicsStateProxy(LayerType layerType) : base(new GraphicsStateLayer(layerType))
	{
	}

	/// <summary>
	/// Wraps an existing state as it is given; Clone uses this constructor to put a proxy around
	/// the copied inner state.
	/// </summary>
	public GraphicsStateProxy(IGraphicsState state) : base(state)
	{
	}

	/// <summary>
	/// Clip has no setter here, so reading it forwards to the wrapped state and raises no change
	/// notification.
	/// </summary>
	public AffineMatrix2 Clip()
	{
		return InnerState().Clip();
	}

	public RenderingIntents RenderingIntent()
	{
		return InnerState().RenderingIntent();
	}

	public void RenderingIntent(RenderingIntents value)
	{
		// The value is written before NotifyChanged runs, so a handler that reads back through
		// this proxy during the notification already gets the new value; every setter below keeps
		// this order.
		InnerState().RenderingIntent(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue018\ue006\ue016\ue004\ue006", 14));
	}

	public BlendModes BlendMode()
	{
		return InnerState().BlendMode();
	}

	public void BlendMode(BlendModes value)
	{
		InnerState().BlendMode(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue018\ue006\ue016\ue004\ue006", 12));
	}

	public double FlatnessTolerance()
	{
		return InnerState().FlatnessTolerance();
	}

	public void FlatnessTolerance(double value)
	{
		InnerState().FlatnessTolerance(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue018\ue006\ue016\ue004\ue006", 18));
	}

	public LineCap LineCapStyle()
	{
		return InnerState().LineCapStyle();
	}

	public void LineCapStyle(LineCap value)
	{
		InnerState().LineCapStyle(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue000\ue006\ue016\ue004\ue006", 1));
	}

	public LineJoin LineJoinStyle()
	{
		return InnerState().LineJoinStyle();
	}

	public void LineJoinStyle(LineJoin value)
	{
		InnerState().LineJoinStyle(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue016\ue006\ue016\ue004\ue006", 10));
	}

	public float[] DashPattern()
	{
		return InnerState().DashPattern();
	}

	public void DashPattern(float[] value)
	{
		InnerState().DashPattern(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue018\ue006\ue016\ue004\ue006", 18));
	}

	public float LineWidth()
	{
		return InnerState().LineWidth();
	}

	public void MiterLimit(float value)
	{
		InnerState().LineWidth(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue00b\ue006\ue016\ue004\ue006", 11));
	}

	void IGraphicsState.LineWidth(float value)
	{
		this.MiterLimit(value);
	}

	public float MiterLimit()
	{
		return InnerState().MiterLimit();
	}

	public void SetMiterLimit(float value)
	{
		InnerState().MiterLimit(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue004\ue006\ue016\ue004\ue006", 4));
	}

	void IGraphicsState.MiterLimit(float value)
	{
		this.SetMiterLimit(value);
	}

	public bool Stroking()
	{
		return InnerState().Stroking();
	}

	public void Stroking(bool value)
	{
		// Stroking only forwards the flag; whatever effect it has on painting comes from the
		// wrapped state, not from this proxy.
		InnerState().Stroking(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\u0016\ue006\ue016\ue004\ue006", 15));
	}

	public float Opacity()
	{
		return InnerState().Opacity();
	}

	public void Opacity(float value)
	{
		InnerState().Opacity(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue010\ue006\ue016\ue004\ue006", 3));
	}

	public float FillOpacity()
	{
		return InnerState().FillOpacity();
	}

	public void FillOpacity(float value)
	{
		InnerState().FillOpacity(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue01a\ue006\ue016\ue004\ue006", 6));
	}

	/// <summary>
	/// Transform only reads; anything the caller does with the returned builder goes straight to
	/// the wrapped state and raises no notification from this proxy.
	/// </summary>
	public IPathBuilder Transform()
	{
		return InnerState().Transform();
	}

	public IPathGeometry Matrix()
	{
		return InnerState().Matrix();
	}

	public void Matrix(IPathGeometry value)
	{
		InnerState().Matrix(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\u0016\ue006\ue016\ue004\ue006", 15));
	}

	public IByteProperty FillPaint()
	{
		return InnerState().FillPaint();
	}

	/// <summary>
	/// The paint object is handed to the wrapped state as given, with no null check, so a null
	/// value is passed through unchanged and still triggers a notification.
	/// </summary>
	public void FillPaint(IByteProperty value)
	{
		InnerState().FillPaint(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\u0016\ue006\ue016\ue004\ue006", 6));
	}

	public IByteProperty StrokePaint()
	{
		return InnerState().StrokePaint();
	}

	public void StrokePaint(IByteProperty value)
	{
		InnerState().StrokePaint(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue00b\ue006\ue016\ue004\ue006", 11));
	}

	public IColorSpace FillColorSpace()
	{
		return InnerState().FillColorSpace();
	}

	public void StrokeColorSpace(IColorSpace value)
	{
		InnerState().FillColorSpace(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue006\ue006\ue016\ue004\ue006", 7));
	}

	void IGraphicsState.FillColorSpace(IColorSpace value)
	{
		this.StrokeColorSpace(value);
	}

	public IColorSpace StrokeColorSpace()
	{
		return InnerState().StrokeColorSpace();
	}

	public void FillColorSpace(IColorSpace value)
	{
		InnerState().StrokeColorSpace(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\u001a\ue006\ue016\ue004\ue006", 17));
	}

	void IGraphicsState.StrokeColorSpace(IColorSpace value)
	{
		this.FillColorSpace(value);
	}

	public IColorSpaceInfo Font()
	{
		return InnerState().Font();
	}

	/// <summary>
	/// Font takes an IColorSpaceInfo and forwards it unchanged; the proxy itself never looks at the
	/// value's type.
	/// </summary>
	public void Font(IColorSpaceInfo value)
	{
		InnerState().Font(value);
		base.NotifyChanged(PdfNamedAction.DecryptString("\ue012\ue006\ue00c\ue010\ue006\ue016\ue010\ue00c\ue016\ue010\ue00e\ue016\ue018\ue006\ue016\ue004\ue006", 12));
	}

	/// <summary>
	/// The cast runs again on every call instead of being stored, so each forwarded member throws
	/// InvalidCastException if the base class holds a node that does not implement IGraphicsState.
	/// </summary>
	private IGraphicsState InnerState()
	{
		return (IGraphicsState)(object)GetInnerNode();
	}

	/// <summary>
	/// Cloning raises no change notification. The new proxy wraps the copy returned by the inner
	/// node's Clone, so the two proxies are only as separate as that copy.
	/// </summary>
	public override object Clone()
	{
		// The direct cast throws InvalidCastException if the inner node's Clone returns an object
		// that is not an IGraphicsState.
		IGraphicsState state = (IGraphicsState)GetInnerNode().Clone();
		return new GraphicsStateProxy(state);
	}

	/// <summary>
	/// The explicit ICloneable implementation forwards to the public override, so cloning through
	/// the interface and cloning through the class give the same result.
	/// </summary>
	object ICloneable.Clone()
	{
		return Clone();
	}
}
