/*
 * Wraps an ILayerState and forwards text and line properties to it. Every setter first writes the
 * wrapped state and then calls olx with a PdfNamedAction.b value built from an integer code.
 * Several properties share a code: 2, 14 and 19 are each used twice. Some properties are read-only
 * and FontSize and Leading are write-only.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class ViewLayerState : LayerBase, ILayerState
{
	/// <summary>
	/// Builds a fresh LayerStateImpl for the given layer type.
	/// </summary>
	public ViewLayerState(LayerType type) : base(new LayerStateImpl(type))
	{
	}

	/// <summary>
	/// Wraps the given state as is, so changes made here are visible to other holders of that
	/// object.
	/// </summary>
	public ViewLayerState(ILayerState state) : base(state)
	{
	}

	public double CharSpacing
	{
		get
		{
			return State.CharSpacing;
		}
		set
		{
			State.CharSpacing = value;
			olx(PdfNamedAction.b("", 2));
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
			olx(PdfNamedAction.b("", 19));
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
			olx(PdfNamedAction.b("", 0));
		}
	}

	public FontHandle Font
	{
		get
		{
			return State.Font;
		}
		set
		{
			State.Font = value;
			olx(PdfNamedAction.b("", 8));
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
			olx(PdfNamedAction.b("", 14));
		}
	}

	public double FontSize
	{
		set
		{
			State.FontSize = value;
			olx(PdfNamedAction.b("", 14));
		}
	}

	public TextRenderingMode RenderingMode
	{
		get
		{
			return State.RenderingMode;
		}
		set
		{
			State.RenderingMode = value;
			olx(PdfNamedAction.b("", 12));
		}
	}

	public double Rise
	{
		get
		{
			return State.Rise;
		}
	}

	public double LineWidth
	{
		get
		{
			return State.LineWidth;
		}
	}

	public double Leading
	{
		set
		{
			State.Leading = value;
			olx(PdfNamedAction.b("", 2));
		}
	}

	public Matrix2 TextMatrix
	{
		get
		{
			return State.TextMatrix;
		}
	}

	public Matrix2 TextLineMatrix
	{
		get
		{
			return State.TextLineMatrix;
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
			olx(PdfNamedAction.b("", 19));
		}
	}

	/// <summary>
	/// The cast throws InvalidCastException if olw returns something that is not an ILayerState.
	/// </summary>
	private ILayerState State
	{
		get
		{
			return (ILayerState)olw();
		}
	}

	/// <summary>
	/// Wraps a clone of the underlying state, so the copy does not wrap the original's state
	/// object.
	/// </summary>
	public override object Clone2()
	{
		ILayerState state = (ILayerState)State.Clone();
		return new ViewLayerState(state);
	}
}
