/// <summary>
/// Holds the settings for drawing one line: transparency, style, parent mode, color, pattern, and
/// an arrow style, length and width for each end, with fixed defaults for all but color and
/// pattern. Plain properties read and write the values, IsSameAs compares two instances, and Clone
/// copies every property into a new one.
/// </summary>
internal class LineFormat: System.ICloneable, spr2492 {

	private double transparency = 1.0;

	private spr2520 style = spr2520.isag;

	private ParentMode parentMode = ParentMode.isai;

	private spr2801 color;

	private spr2560 pattern;

	/// <summary>
	/// Both ends start from the same arrow style, length and width, so a new instance has matching
	/// begin and end arrows.
	/// </summary>
	private spr1908 beginArrowStyle = spr1908.isad;

	private spr100 beginArrowLength = spr100.isat;

	private spr4487 beginArrowWidth = spr4487.isal;

	private spr1908 endArrowStyle = spr1908.isad;

	private spr100 endArrowLength = spr100.isat;

	private spr4487 endArrowWidth = spr4487.isal;

	/// <summary>
	/// Being internal, the constructor lets only code in the same assembly create instances, which
	/// then start from the field defaults above.
	/// </summary>
	internal LineFormat()
	{
	}

	public double Transparency
	{
		get
		{
			return this.transparency;
		}
		set
		{
			if (this.transparency > 0.0 && this.transparency < 1.0)
			{
				this.transparency = 1.0;
				return;
			}
			this.transparency = value;
		}
	}

	public spr2520 Style
	{
		get
		{
			return this.style;
		}
		set
		{
			this.style = value;
		}
	}

	public ParentMode ParentMode
	{
		get
		{
			return this.parentMode;
		}
		set
		{
			this.parentMode = value;
		}
	}

	public spr2801 Color
	{
		get
		{
			return this.color;
		}
		set
		{
			this.color = value;
		}
	}

	public spr2560 Pattern
	{
		get
		{
			return this.pattern;
		}
		set
		{
			this.pattern = value;
		}
	}

	public spr1908 BeginArrowStyle
	{
		get
		{
			return this.beginArrowStyle;
		}
		set
		{
			this.beginArrowStyle = value;
		}
	}

	public spr100 BeginArrowLength
	{
		get
		{
			return this.beginArrowLength;
		}
		set
		{
			this.beginArrowLength = value;
		}
	}

	public spr4487 BeginArrowWidth
	{
		get
		{
			return this.beginArrowWidth;
		}
		set
		{
			this.beginArrowWidth = value;
		}
	}

	public spr1908 EndArrowStyle
	{
		get
		{
			return this.endArrowStyle;
		}
		set
		{
			this.endArrowStyle = value;
		}
	}

	public spr100 EndArrowLength
	{
		get
		{
			return this.endArrowLength;
		}
		set
		{
			this.endArrowLength = value;
		}
	}

	public spr4487 EndArrowWidth
	{
		get
		{
			return this.endArrowWidth;
		}
		set
		{
			this.endArrowWidth = value;
		}
	}

	/// <summary>
	/// Compares all eleven properties, then also requires both arrow styles to equal spr1908.isad,
	/// so two formats with identical arrows of any other style count as different; other must not
	/// be null.
	/// </summary>
	internal bool IsSameAs(LineFormat other)
	{
		return this.Transparency == other.Transparency && this.Style == other.Style && this.ParentMode == other.ParentMode && this.Color == other.Color && this.Pattern == other.Pattern && this.BeginArrowStyle == other.BeginArrowStyle && this.BeginArrowLength == other.BeginArrowLength && this.BeginArrowWidth == other.BeginArrowWidth && this.EndArrowStyle == other.EndArrowStyle && this.EndArrowLength == other.EndArrowLength && this.EndArrowWidth == other.EndArrowWidth && this.BeginArrowStyle == spr1908.isad && this.EndArrowStyle == spr1908.isad;
	}

	/// <summary>
	/// Builds the copy through the public setters rather than the fields, so any setter logic runs
	/// on the copied values; the result is typed object, as ICloneable requires.
	/// </summary>
	public object Clone()
	{
		return new LineFormat
		{
			Transparency = this.Transparency,
			Style = this.Style,
			ParentMode = this.ParentMode,
			Color = this.Color,
			Pattern = this.Pattern,
			BeginArrowStyle = this.BeginArrowStyle,
			BeginArrowLength = this.BeginArrowLength,
			BeginArrowWidth = this.BeginArrowWidth,
			EndArrowStyle = this.EndArrowStyle,
			EndArrowLength = this.EndArrowLength,
			EndArrowWidth = this.EndArrowWidth
		};
	}
}
