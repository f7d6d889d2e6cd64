/*
 * Forwards every ITextState property to a state held by GraphicsStateBase, raising a
 * property-change notification after each set. One constructor creates a new ViewLayerState for a
 * layer type. The other wraps an existing state. Fill and stroke styles are exposed read-only.
 * Clone2 clones the inner state and wraps the copy in a new wrapper.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateWrapper : GraphicsStateBase, ITextState
{
	/// <summary>
	/// The new ViewLayerState is later cast to ITextState by InnerTextState, so it must implement
	/// that interface.
	/// </summary>
	public TextStateWrapper(LayerType layerType) : base(new ViewLayerState(layerType))
	{
	}

	public TextStateWrapper(ITextState state) : base(state)
	{
	}

	public double CharacterSpacing
	{
		get
		{
			return this.InnerTextState.CharacterSpacing;
		}
		set
		{
			// The notification fires after the inner value is stored, so handlers read the new
			// value; it fires even when the value is unchanged.
			this.InnerTextState.CharacterSpacing = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 11));
		}
	}

	public double WordSpacing
	{
		get
		{
			return this.InnerTextState.WordSpacing;
		}
		set
		{
			this.InnerTextState.WordSpacing = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 16));
		}
	}

	public double HorizontalScaling
	{
		get
		{
			return this.InnerTextState.HorizontalScaling;
		}
		set
		{
			this.InnerTextState.HorizontalScaling = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 16));
		}
	}

	public TextMatrix TextMatrix
	{
		get
		{
			return this.InnerTextState.TextMatrix;
		}
		set
		{
			this.InnerTextState.TextMatrix = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 6));
		}
	}

	public double Leading
	{
		get
		{
			return this.InnerTextState.Leading;
		}
		set
		{
			this.InnerTextState.Leading = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 2));
		}
	}

	public TextRenderingMode RenderingMode
	{
		get
		{
			return this.InnerTextState.RenderingMode;
		}
		set
		{
			this.InnerTextState.RenderingMode = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 13));
		}
	}

	public double FontSize
	{
		get
		{
			return this.InnerTextState.FontSize;
		}
		set
		{
			this.InnerTextState.FontSize = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 19));
		}
	}

	public double Kerning
	{
		get
		{
			return this.InnerTextState.Kerning;
		}
		set
		{
			this.InnerTextState.Kerning = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 6));
		}
	}

	public ShadingPattern FillStyle
	{
		get
		{
			return this.InnerTextState.FillStyle;
		}
	}

	public ShadingPattern StrokeStyle
	{
		get
		{
			return this.InnerTextState.StrokeStyle;
		}
	}

	public object Tag
	{
		get
		{
			return this.InnerTextState.Tag;
		}
		set
		{
			this.InnerTextState.Tag = value;
			base.OnPropertyChanged(PdfNamedAction.GetString("", 6));
		}
	}

	/// <summary>
	/// The cast runs on each access and throws InvalidCastException if the base state is not an
	/// ITextState.
	/// </summary>
	private ITextState InnerTextState
	{
		get
		{
			return (ITextState)base.GetState();
		}
	}

	public override object Clone2()
	{
		// The copy comes from the inner state's Clone, and a fresh wrapper is built around it.
		ITextState state = (ITextState)this.InnerTextState.Clone();
		return new TextStateWrapper(state);
	}
}
