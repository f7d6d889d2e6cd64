/// <summary>
/// Forwards every render-state property to an inner IRenderState fetched from the base through
/// pqm(). Each setter writes the inner value first and then calls pqn with a string from
/// PdfNamedAction.b chosen by a per-property number, while the getters and the read-only properties
/// only read through. One constructor wraps a new LayerState2 built for a layer type, and the other
/// wraps an existing state. Cloning calls Clone on the inner state and wraps the result in a new
/// proxy.
/// </summary>
internal sealed class RenderStateProxy : LayerStateBase, IRenderState
{
	/// <summary>
	/// Builds its own inner state from the layer type instead of taking one from the caller.
	/// </summary>
	public RenderStateProxy(LanvoDex.General.Render.ViewLayer.LayerType A_0) : base(new LayerState2(A_0))
	{
	}

	public RenderStateProxy(IRenderState A_0) : base(A_0)
	{
	}

	public PaintSource2 Snapshot
	{
		get
		{
			return InnerState.Snapshot;
		}
	}

	public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents RenderingIntent
	{
		get
		{
			return InnerState.RenderingIntent;
		}
		set
		{
			int actionCodeInt = 9;
			InnerState.RenderingIntent = value;
			// The inner value is set before pqn runs, so the call comes after the change; every
			// other setter keeps this order.
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public LanvoDex.General.Render.ViewLayer.Entities.BlendModes BlendMode
	{
		get
		{
			return InnerState.BlendMode;
		}
		set
		{
			int actionCodeInt = 12;
			InnerState.BlendMode = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public double Scale
	{
		get
		{
			return InnerState.Scale;
		}
		set
		{
			int actionCodeInt = 1;
			InnerState.Scale = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public LanvoDex.General.Render.ViewLayer.Entities.LineCap LineCap
	{
		get
		{
			return InnerState.LineCap;
		}
		set
		{
			int actionCodeInt = 8;
			InnerState.LineCap = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public LanvoDex.General.Render.ViewLayer.Entities.LineJoin LineJoin
	{
		get
		{
			return InnerState.LineJoin;
		}
		set
		{
			int actionCodeInt = 14;
			InnerState.LineJoin = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public float[] DashPattern
	{
		get
		{
			return InnerState.DashPattern;
		}
		set
		{
			int actionCodeInt = 17;
			InnerState.DashPattern = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public float LineWidth
	{
		get
		{
			return InnerState.LineWidth;
		}
		set
		{
			int actionCodeInt = 13;
			InnerState.LineWidth = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public float Opacity
	{
		get
		{
			return InnerState.Opacity;
		}
		set
		{
			int actionCodeInt = 0;
			InnerState.Opacity = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public bool Visible
	{
		get
		{
			return InnerState.Visible;
		}
		set
		{
			int actionCodeInt = 11;
			InnerState.Visible = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public float MiterLimit
	{
		get
		{
			return InnerState.MiterLimit;
		}
		set
		{
			int actionCodeInt = 6;
			InnerState.MiterLimit = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public float Flatness
	{
		get
		{
			return InnerState.Flatness;
		}
		set
		{
			int actionCodeInt = 12;
			InnerState.Flatness = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	/// <summary>
	/// Read-only on the proxy, so no pqn call is tied to this property.
	/// </summary>
	public StrokeState StrokeState
	{
		get
		{
			return InnerState.StrokeState;
		}
	}

	public DashStyleState DashStyleState
	{
		get
		{
			return InnerState.DashStyleState;
		}
		set
		{
			int actionCodeInt = 19;
			InnerState.DashStyleState = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public PaintSource Paint
	{
		get
		{
			return InnerState.Paint;
		}
		set
		{
			int actionCodeInt = 4;
			InnerState.Paint = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public PaintSource Paint2
	{
		get
		{
			return InnerState.Paint2;
		}
		set
		{
			int actionCodeInt = 19;
			InnerState.Paint2 = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace2
	{
		get
		{
			return InnerState.ColorSpace2;
		}
		set
		{
			int actionCodeInt = 6;
			InnerState.ColorSpace2 = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace
	{
		get
		{
			return InnerState.ColorSpace;
		}
		set
		{
			int actionCodeInt = 7;
			InnerState.ColorSpace = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public TextState TextState
	{
		get
		{
			return InnerState.TextState;
		}
		set
		{
			int actionCodeInt = 18;
			InnerState.TextState = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	public System.Drawing.Brush FillBrush
	{
		get
		{
			return InnerState.FillBrush;
		}
		set
		{
			int actionCodeInt = 5;
			InnerState.FillBrush = value;
			pqn(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
		}
	}

	/// <summary>
	/// Casts the result of pqm() on every access; a value that is not an IRenderState throws
	/// InvalidCastException.
	/// </summary>
	private IRenderState InnerState
	{
		get
		{
			return (IRenderState)pqm();
		}
	}

	public override object __n31489056e0916d59fe3add79()
	{
		// Clones the inner state, not the proxy, and wraps the result through the constructor that
		// takes an existing IRenderState.
		IRenderState clonedState = (IRenderState)pqm().Clone();
		return new RenderStateProxy(clonedState);
	}
}
