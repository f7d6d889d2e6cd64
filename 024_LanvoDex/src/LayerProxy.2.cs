/*
 * A layer state wrapper: LayerProxy derives from LayerBase and implements ILayerState by passing
 * every getter and setter through to an inner ILayerState, which it gets by casting the object
 * returned by the base's fnc(). The inner state is either a new LayerStateImpl built from a
 * LayerType or a state the caller supplies. Each setter first stores the value in the inner state
 * and then calls the base's fnd with a string from PdfICCColor.b and a setter-specific integer.
 * Clone copies the inner state and wraps the copy in a new proxy.
 */
using Spire.License;
using LanvoDex.Security;

using LanvoDex.General.Render.ViewLayer;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.ViewLayer.DeviceLayer;
using LanvoDex.ColorSpace;

internal sealed class LayerProxy : LayerBase, ILayerState
{
	/// <summary>
	/// Builds a fresh LayerStateImpl for the given layer type and hands it to the base as the
	/// wrapped state.
	/// </summary>
	public LayerProxy(global::LanvoDex.General.Render.ViewLayer.LayerType A_0)
		: base(new LayerStateImpl(A_0))
	{
	}

	/// <summary>
	/// Wraps a state the caller already holds instead of creating a new LayerStateImpl; Clone
	/// relies on this constructor.
	/// </summary>
	public LayerProxy(ILayerState A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// The proxy exposes Brush for reading only; no setter is defined for it here.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public LayerValue Brush()
	{
		return this.InnerState().Brush();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public RenderingIntents RenderingIntent()
	{
		return this.InnerState().RenderingIntent();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetRenderingIntent(RenderingIntents A_0)
	{
		// The value goes to the inner state first, so if the inner setter throws, the fnd call
		// below never runs.
		this.InnerState().SetRenderingIntent(A_0);
		// Every setter follows this store-then-fnd pattern and differs only in the integer passed
		// to PdfICCColor.b.
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 15));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public BlendModes BlendMode()
	{
		return this.InnerState().BlendMode();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetBlendMode(BlendModes A_0)
	{
		this.InnerState().SetBlendMode(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 19));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public double Opacity()
	{
		return this.InnerState().Opacity();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetOpacity(double A_0)
	{
		this.InnerState().SetOpacity(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 4));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public LineCap CapStyle()
	{
		return this.InnerState().CapStyle();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetCapStyle(LineCap A_0)
	{
		this.InnerState().SetCapStyle(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 12));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public LineJoin JoinStyle()
	{
		return this.InnerState().JoinStyle();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetJoinStyle(LineJoin A_0)
	{
		this.InnerState().SetJoinStyle(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 16));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public float[] DashArray()
	{
		return this.InnerState().DashArray();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetDashArray(float[] A_0)
	{
		this.InnerState().SetDashArray(A_0);
		// The dash array reference is handed on as given; this proxy makes no copy and does no
		// null check of its own.
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 3));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public float LineWidth()
	{
		return this.InnerState().LineWidth();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetLineWidth(float A_0)
	{
		this.InnerState().SetLineWidth(A_0);
		// SetDashArray and SetTransform also pass 3, so the integer is not unique per setter.
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 3));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public float MiterLimit()
	{
		return this.InnerState().MiterLimit();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetMiterLimit(float A_0)
	{
		this.InnerState().SetMiterLimit(A_0);
		// SetBlendMode, SetAntiAlias and this setter all pass 19.
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 19));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsAntiAlias()
	{
		return this.InnerState().IsAntiAlias();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetAntiAlias(bool A_0)
	{
		this.InnerState().SetAntiAlias(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 19));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public float Flatness()
	{
		return this.InnerState().Flatness();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetFlatness(float A_0)
	{
		this.InnerState().SetFlatness(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 8));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public float Smoothness()
	{
		return this.InnerState().Smoothness();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetSmoothness(float A_0)
	{
		this.InnerState().SetSmoothness(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 7));
	}

	/// <summary>
	/// ColorFilterValue is read-only through the proxy; no matching setter exists in this class.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public ColorFilter ColorFilterValue()
	{
		return this.InnerState().ColorFilterValue();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public ShadingData Shading()
	{
		return this.InnerState().Shading();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetShading(ShadingData A_0)
	{
		this.InnerState().SetShading(A_0);
		// Shading, paint, fill and texture objects are passed to the inner state as references,
		// with no checks in the proxy.
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 11));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public PaintData Paint()
	{
		return this.InnerState().Paint();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetPaint(PaintData A_0)
	{
		this.InnerState().SetPaint(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 8));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public PaintData Fill()
	{
		return this.InnerState().Fill();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetFill(PaintData A_0)
	{
		this.InnerState().SetFill(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 10));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public IColorSpace ColorSpace()
	{
		return this.InnerState().ColorSpace();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetColorSpace(IColorSpace A_0)
	{
		this.InnerState().SetColorSpace(A_0);
		// The fill colour space and the stroke colour space are stored separately: this setter
		// writes ColorSpace, while SetStrokeSpace writes StrokeSpace.
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 7));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public IColorSpace StrokeSpace()
	{
		return this.InnerState().StrokeSpace();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetStrokeSpace(IColorSpace A_0)
	{
		this.InnerState().SetStrokeSpace(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 5));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public TransformData Transform()
	{
		return this.InnerState().Transform();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetTransform(TransformData A_0)
	{
		this.InnerState().SetTransform(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 3));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public TextureBrush Texture()
	{
		return this.InnerState().Texture();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetTexture(TextureBrush A_0)
	{
		this.InnerState().SetTexture(A_0);
		this.fnd(LanvoDex.ColorSpace.PdfICCColor.b("", 5));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private ILayerState InnerState()
	{
		return (ILayerState)this.fnc();
	}

	/// <summary>
	/// Calls Clone on the inner state and wraps the result through the ILayerState constructor, so
	/// no new LayerStateImpl is built; how deep the copy goes depends on that inner Clone, and the
	/// cast throws if it returns something that is not an ILayerState.
	/// </summary>
	public override object Clone()
	{
		return new LayerProxy((ILayerState)this.fnc().Clone());
	}
}
