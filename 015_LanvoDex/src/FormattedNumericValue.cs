/*
 * Holds a numeric chart point with an optional format code and builds its label. With no code it
 * uses a default numeric pattern. When the code passes the date-format check it formats a date.
 * Otherwise it formats the double with the code.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class FormattedNumericValue : DataPoint2
{
	private readonly double numericValue;

	private string formatCode;

	public FormattedNumericValue(int index, double value, string format)
		: base(index, DmlChartValueType.Numeric)
	{
		numericValue = value;
		SetFormatCode(format);
	}

	internal override string GetLabel()
	{
		if (!DataUtilities.IsNonEmpty(formatCode))
		{
			return InvariantConvert.FormatDoublePatternC(numericValue);
		}
		if (IsEmpty())
		{
			return FormatAsDate();
		}
		double value = numericValue;
		return value.ToString(formatCode);
	}

	internal override float Value
	{
		get
		{
			return (float)numericValue;
		}
	}

	/// <summary>
	/// True when the format code passes TextLayoutHelper's date-format check, and GetLabel uses
	/// this to choose date formatting.
	/// </summary>
	internal override bool IsEmpty()
	{
		return TextLayoutHelper.IsValidNumber(GetFormatCode());
	}

	public double GetNumericValue()
	{
		return numericValue;
	}

	public string GetFormatCode()
	{
		return formatCode;
	}

	public void SetFormatCode(string format)
	{
		// Empty and excluded formats are ignored, which leaves any earlier code in place.
		if (DataUtilities.IsNonEmpty(format) && !DataUtilities.AreEqual(format, LanvoDex.Actions.PdfNamedAction.b("", 15)) && !DataUtilities.AreEqual(format, LanvoDex.Actions.PdfNamedAction.b("", 15)))
		{
			formatCode = format;
		}
	}

	private string FormatAsDate()
	{
		// The float Value is read as an OLE Automation date, where whole days count from the OLE
		// epoch and the fraction gives the time of day.
		DateTime dateTime = DateTime.FromOADate(Value);
		string text = GetFormatCode();
		if (!DataUtilities.IsNonEmpty(text))
		{
			text = InvariantConvert.GetShortDatePattern();
		}
		return dateTime.ToString(TextLayoutHelper.NormalizeUnits(text));
	}
}
