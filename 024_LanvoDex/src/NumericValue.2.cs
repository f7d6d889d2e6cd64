/// <summary>
/// Numeric axis tick holding a raw number, an optional format, a divisor and a title. FormatValue
/// divides the number by the divisor and then chooses date formatting, a .NET numeric format
/// string, or one of two NumberFormatter paths chosen by magnitude.
/// </summary>
internal class NumericValue : AxisTick
{
	private double number;

	private string format;

	private double divisor;

	private string title;

	/// <summary>
	/// The divisor defaults to 1, so the value is shown unscaled.
	/// </summary>
	public NumericValue(int index, double value, string numberFormat) : this(index, value, numberFormat, 1d)
	{
	}

	/// <summary>
	/// Goes through the three-argument constructor, so this one also gets a divisor of 1 before the
	/// title is set.
	/// </summary>
	public NumericValue(int index, double value, string numberFormat, string valueTitle) : this(index, value, numberFormat)
	{
		title = valueTitle;
	}

	public NumericValue(int index, double value, string numberFormat, double scale) : base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
	{
		number = value;
		this.SetFormat(numberFormat);
		divisor = scale;
	}

	internal void SetScale(double scale)
	{
		divisor = scale;
	}

	internal override string FormatValue
	{
		get
		{
			double value = number / divisor;
			if (StreamUtil.aawx(format))
			{
				if (HasFormat)
				{
					return this.FormatDate();
				}
				return value.ToString(format);
			}
			// Magnitudes below 1e-7 or above about 1e9 go to asnb unless aiyl holds. So 2e9 uses
			// asnb and 500 uses asna.
			if (System.Math.Abs(value) < 1e-07 || System.Math.Abs(value) > 9.9999999999e+08)
			{
				if (!MathHelper.aiyl(value))
				{
					return NumberFormatter.asnb(value);
				}
			}
			return NumberFormatter.asna(value);
		}
	}

	internal override float ToFloat
	{
		get
		{
			return (float)number;
		}
	}

	internal override bool HasFormat
	{
		get
		{
			return ChartHelper.aigf(Format);
		}
	}

	/// <summary>
	/// Returns the stored number before division.
	/// </summary>
	public double Scale
	{
		get
		{
			return number;
		}
	}

	public string Format
	{
		get
		{
			return format;
		}
	}

	/// <summary>
	/// Keeps the current format when the value fails aawx or equals either decoded string, so these
	/// values never replace an earlier format.
	/// </summary>
	public void SetFormat(string value)
	{
		int messageId = 1;
		if (!StreamUtil.aawx(value))
		{
			return;
		}
		if (StreamUtil.aaws(value, LanvoDex.Actions.PdfNamedAction.b("", messageId)))
		{
			return;
		}
		if (StreamUtil.aaws(value, LanvoDex.Actions.PdfNamedAction.b("", messageId)))
		{
			return;
		}
		format = value;
	}

	private string FormatDate()
	{
		// Reads the tick's wbc value as an OLE Automation date. When Format fails aawx, the format
		// from asno is used instead.
		System.DateTime date = System.DateTime.FromOADate((double)this.wbc());
		string dateFormat = Format;
		if (!StreamUtil.aawx(dateFormat))
		{
			dateFormat = NumberFormatter.asno();
		}
		return date.ToString(ChartHelper.aigd(dateFormat));
	}

	internal string Title
	{
		get
		{
			return title;
		}
	}
}
