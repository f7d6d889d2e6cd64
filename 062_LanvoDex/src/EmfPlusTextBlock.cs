/*
 * Presents one EMF+ string, with its format, brush and font, as a text block for the layout
 * engine. Every nested interface accessor returns this same object, so each view the engine asks
 * for reads the fields given to the constructor. Vertical and horizontal alignment come from the
 * format unless defaultAlignment is set, which pins the text to top-left. Character spacing is
 * measured by a LengthScaler built from the format.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.TextLayout;

internal class EmfPlusTextBlock : spr᳘, sprṴ, ColorSource, sprᾮ, sprỶ, IStyleHost
{
	private readonly PsBrush brush;

	private readonly ScaledFont font;

	private readonly sprᩯ format;

	private readonly bool defaultAlignment;

	private readonly string text;

	private readonly LengthScaler spacing;

	public EmfPlusTextBlock(string text, sprᩯ format, PsBrush brush, ScaledFont font, bool defaultAlignment)
	{
		this.text = text;
		this.format = format;
		this.brush = brush;
		this.font = font;
		this.defaultAlignment = defaultAlignment;
		// The spacing factor is read from the format once, at construction, so later changes to
		// the format do not reach it.
		spacing = new LengthScaler(format.ᜊ());
	}

	ColorSource[] spr᳘.ᜀ
	{
		get
		{
			return new ColorSource[1] { this };
		}
	}

	sprṴ spr᳘.ᜁ
	{
		get
		{
			return this;
		}
	}

	TextAnchoringType sprṴ.GetItems
	{
		get
		{
			return ToAnchoringType(format.ᜈ());
		}
	}

	int sprṴ.GetOwner
	{
		get
		{
			return 1;
		}
	}

	double sprṴ.Background
	{
		get
		{
			return 0.0;
		}
	}

	/// <summary>
	/// With defaultAlignment set, the format is ignored. Otherwise Near, Center and Far map to Top,
	/// Center and Bottom, and any other value falls back to Top.
	/// </summary>
	private TextAnchoringType ToAnchoringType(EmfPlusStringAlignment alignment)
	{
		if (defaultAlignment)
		{
			return TextAnchoringType.Top;
		}
		switch (alignment)
		{
		case EmfPlusStringAlignment.Near:
			return TextAnchoringType.Top;
		case EmfPlusStringAlignment.Center:
			return TextAnchoringType.Center;
		case EmfPlusStringAlignment.Far:
			return TextAnchoringType.Bottom;
		default:
			return TextAnchoringType.Top;
		}
	}

	sprḪ[] ColorSource.GetItems
	{
		get
		{
			return new sprḪ[1] { this };
		}
	}

	sprᾮ ColorSource.GetOwner
	{
		get
		{
			return this;
		}
	}

	TextAlignment sprᾮ.GetItems
	{
		get
		{
			return ToTextAlignment(format.ᜄ());
		}
	}

	double sprᾮ.GetOwner
	{
		get
		{
			return 0.0;
		}
	}

	/// <summary>
	/// The format value is relative to the font size: 0.5 with a font size of 12 gives 6. The next
	/// property scales the same way.
	/// </summary>
	double sprᾮ.Background
	{
		get
		{
			return format.ᜋ() * font.Size;
		}
	}

	double sprᾮ.Palette
	{
		get
		{
			return format.ᜂ() * font.Size;
		}
	}

	IMeasureSource sprᾮ.LeftBorder
	{
		get
		{
			return new LengthDescriptor(1.0);
		}
	}

	IMeasureSource sprᾮ.RightBorder
	{
		get
		{
			return new LengthDescriptor(0.0);
		}
	}

	IMeasureSource sprᾮ.TopBorder
	{
		get
		{
			return new LengthDescriptor(0.0);
		}
	}

	/// <summary>
	/// This follows the same rule as ToAnchoringType on the horizontal axis. Near, Center and Far
	/// become Left, Center and Right, and defaultAlignment or any other value gives Left.
	/// </summary>
	private TextAlignment ToTextAlignment(EmfPlusStringAlignment alignment)
	{
		if (defaultAlignment)
		{
			return TextAlignment.Left;
		}
		switch (alignment)
		{
		case EmfPlusStringAlignment.Near:
			return TextAlignment.Left;
		case EmfPlusStringAlignment.Center:
			return TextAlignment.Center;
		case EmfPlusStringAlignment.Far:
			return TextAlignment.Right;
		default:
			return TextAlignment.Left;
		}
	}

	IStyleHost sprḪ.GetItems
	{
		get
		{
			return this;
		}
	}

	string sprỶ.GetOwner
	{
		get
		{
			return text;
		}
	}

	sprỚ IStyleHost.GetItems
	{
		get
		{
			return spacing;
		}
	}

	ArgbColor IStyleHost.GetOwner
	{
		get
		{
			// Only a SolidBrush2 supplies its own color. Any other brush kind, or a null brush,
			// falls back to a fixed predefined color.
			if (!(brush is SolidBrush2))
			{
				return ArgbColor.PredefinedColor008;
			}
			return ((SolidBrush2)brush).CreateDefault();
		}
	}

	ArgbColor IStyleHost.Background
	{
		get
		{
			return ArgbColor.PredefinedColor142;
		}
	}

	ScaledFont IStyleHost.Palette
	{
		get
		{
			return font;
		}
	}
}
