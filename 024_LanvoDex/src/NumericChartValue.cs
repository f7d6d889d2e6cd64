/*
 * Stores a numeric chart point with a format string, a divisor scale and an optional label, and
 * turns the value into display text. FormatValue divides the raw value by scale. It uses a date or
 * .NET numeric format when the format passes BitFlags.aawg, and otherwise picks a StringFormatter
 * method by magnitude.
 */
using System;

internal class NumericChartValue : DataPoint {
	private double numericValue;
	private string formatString;
	private double scale;
	private string label;

	public NumericChartValue(int index, double value, string format)
		: this(index, value, format, 1.0)
	{
	}

	public NumericChartValue(int index, double value, string format, string label)
		: this(index, value, format)
	{
		this.label = label;
	}

	public NumericChartValue(int index, double value, string format, double scale)
		: base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
	{
		numericValue = value;
		FormatString = format;
		this.scale = scale;
	}

	internal void SetScale(double scale) {
		this.scale = scale;
	}

	internal override string FormatValue {
		get {
			double scaled = numericValue / scale;
			if (BitFlags.aawg(formatString)) {
				if (HasValidFormat) {
					return FormatAsDate();
				}
				return scaled.ToString(formatString);
			}
			// Magnitudes from 1E-07 to 999999999.99 go to asms. Zero and larger values go to asmt
			// unless ByteConverter.aixv accepts them. NaN fails both comparisons and so reaches
			// asms.
			if (!(Math.Abs(scaled) < 1E-07) && !(Math.Abs(scaled) > 999999999.99)) {
				return StringFormatter.asms(scaled);
			}
			if (!ByteConverter.aixv(scaled)) {
				return StringFormatter.asmt(scaled);
			}
			return StringFormatter.asms(scaled);
		}
	}

	internal override float FloatValue {
		get { return (float)numericValue; }
	}

	internal override bool HasValidFormat {
		get { return ChartMath.aifp(FormatString); }
	}

	public double Value {
		get { return numericValue; }
	}

	public string FormatString {
		get { return formatString; }
		set {
			// A value that BitFlags.aawg rejects, or that matches the PdfNamedAction.b string,
			// leaves the current format in place.
			if (!BitFlags.aawg(value)) {
				return;
			}
			if (BitFlags.aawb(value, LanvoDex.Actions.PdfNamedAction.b("", 17))) {
				return;
			}
			if (BitFlags.aawb(value, LanvoDex.Actions.PdfNamedAction.b("", 17))) {
				return;
			}
			formatString = value;
		}
	}

	private string FormatAsDate()
	{
		// The date comes from wai(), read as an OLE Automation date, not from the scaled value.
		DateTime dateTime = DateTime.FromOADate(wai());
		string text = FormatString;
		if (!BitFlags.aawg(text)) {
			text = StringFormatter.asng();
		}
		return dateTime.ToString(ChartMath.aifn(text));
	}

	internal string Label {
		get { return label; }
	}
}
