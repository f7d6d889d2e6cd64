/*
 * Exposes render state by forwarding each getter and setter to the successor cast as IRenderState.
 * Every setter first updates that inner state and then raises a notification with a string from
 * PdfNamedAction.b. CreateCopy clones the inner state and wraps the clone, so the copy and the
 * original never hold the same inner object.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class ViewLayerWrapper : ChainedAction, IRenderState
{
	public double Opacity()
	{
		return this.GetInner().Opacity();
	}

	public void Opacity(double value)
	{
		this.GetInner().Opacity(value);
		// The notification follows the update, so listeners reading the property see the new
		// value.
		this.RaiseNotification(PdfNamedAction.b("", 3));
	}

	public double Rotation()
	{
		return this.GetInner().Rotation();
	}

	public void Rotation(double value)
	{
		this.GetInner().Rotation(value);
		this.RaiseNotification(PdfNamedAction.b("", 19));
	}

	public double Scale()
	{
		return this.GetInner().Scale();
	}

	public void Scale(double value)
	{
		this.GetInner().Scale(value);
		this.RaiseNotification(PdfNamedAction.b("", 0));
	}

	public RenderColor Color()
	{
		return this.GetInner().Color();
	}

	public void Color(RenderColor value)
	{
		this.GetInner().Color(value);
		this.RaiseNotification(PdfNamedAction.b("", 13));
	}

	public double Spacing()
	{
		return this.GetInner().Spacing();
	}

	public void Thickness(double value)
	{
		this.GetInner().Thickness(value);
		this.RaiseNotification(PdfNamedAction.b("", 2));
	}

	public TextRenderingMode RenderMode()
	{
		return this.GetInner().RenderMode();
	}

	public void RenderMode(TextRenderingMode value)
	{
		this.GetInner().RenderMode(value);
		this.RaiseNotification(PdfNamedAction.b("", 11));
	}

	public double Tracking()
	{
		return this.GetInner().Tracking();
	}

	public void Spacing(double value)
	{
		this.GetInner().Spacing(value);
		this.RaiseNotification(PdfNamedAction.b("", 19));
	}

	public double Leading()
	{
		return this.GetInner().Leading();
	}

	public void Baseline(double value)
	{
		this.GetInner().Baseline(value);
		this.RaiseNotification(PdfNamedAction.b("", 3));
	}

	public AffineMatrix Outline()
	{
		return this.GetInner().Outline();
	}

	public AffineMatrix Shadow()
	{
		return this.GetInner().Shadow();
	}

	public object Payload()
	{
		return this.GetInner().Payload();
	}

	public void Payload(object value)
	{
		this.GetInner().Payload(value);
		this.RaiseNotification(PdfNamedAction.b("", 11));
	}

	/// <summary>
	/// A successor that does not implement IRenderState throws InvalidCastException here. A null
	/// successor comes back as null and fails at the caller.
	/// </summary>
	private IRenderState GetInner()
	{
		return (IRenderState)this.GetSuccessor();
	}

	public override object CreateCopy()
	{
		IRenderState a = (IRenderState)this.GetInner().Clone();
		return new ViewLayerWrapper(a);
	}

	/// <summary>
	/// Wraps a new ViewLayerSource built from the layer type as the successor.
	/// </summary>
	public ViewLayerWrapper(LayerType A_0) : base(new ViewLayerSource(A_0))
	{
	}

	/// <summary>
	/// Wraps an existing state directly as the successor.
	/// </summary>
	public ViewLayerWrapper(IRenderState A_0) : base(A_0)
	{
	}
}
