///  <summary>
///  Layer state holding the text parameters of a view layer.
///  </summary>
internal sealed class TextLayerState : LayerStateBase, ITextState
{
	/// <summary>
	/// Creates a fresh ViewLayerState for the given layer type and hands it to the base class,
	/// which holds it as this wrapper's state.
	/// </summary>
	public TextLayerState(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new ViewLayerState(layerType))
	{
	}

	/// <summary>
	/// Wraps an existing state object; Clone uses this to wrap a cloned state.
	/// </summary>
	public TextLayerState(ITextState state) : base(state)
	{
	}

	public double CharacterSpacing
	{
		get
		{
			return State.CharacterSpacing;
		}
		set
		{
			// The value is stored before the base member runs, so the state already holds it when
			// that call happens; each setter here passes PdfNamedAction.b its own number.
			State.CharacterSpacing = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
	}

	public double WordSpacing
	{
		get
		{
			return State.WordSpacing;
		}
		set
		{
			State.WordSpacing = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
	}

	public double HorizontalScale
	{
		get
		{
			return State.HorizontalScale;
		}
		set
		{
			State.HorizontalScale = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
	}

	public FillPaint Paint
	{
		get
		{
			return State.Paint;
		}
		set
		{
			State.Paint = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
	}

	public double FontSize
	{
		get
		{
			return State.FontSize;
		}
		set
		{
			State.FontSize = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
	}

	public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode
	{
		get
		{
			return State.RenderingMode;
		}
		set
		{
			State.RenderingMode = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
	}

	public double TextRise
	{
		get
		{
			return State.TextRise;
		}
		set
		{
			State.TextRise = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
	}

	public double TextScale
	{
		get
		{
			return State.TextScale;
		}
		set
		{
			State.TextScale = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
	}

	/// <summary>
	/// StrokeColor and FillColor have no setter, so they are read through State but never make the
	/// base call the other properties make.
	/// </summary>
	public ColorSpace StrokeColor
	{
		get
		{
			return State.StrokeColor;
		}
	}

	public ColorSpace FillColor
	{
		get
		{
			return State.FillColor;
		}
	}

	public object Tag
	{
		get
		{
			return State.Tag;
		}
		set
		{
			State.Tag = value;
			base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
	}

	///  <summary>
	///  The underlying text state.
	///  </summary>
	private ITextState State
	{
		get
		{
			// Every property goes through this cast of onv(); if that object is not an ITextState,
			// the cast throws InvalidCastException.
			return (ITextState)onv();
		}
	}

	public override object Clone()
	{
		// Calls the state's own Clone and wraps the result in a new TextLayerState through the
		// ITextState constructor.
		ITextState state = (ITextState)State.Clone();
		return new TextLayerState(state);
	}
}
