/*
 * Reads attributes of an XML node and turns their text into booleans, colour integers, preferred
 * widths and measurements in points, half-points or twips. A measure string is split at its last
 * digit into a number and a unit suffix. The suffix picks a source unit, the number is converted
 * to points, and the result is then scaled to the target unit. The reader also carries a warning
 * buffer, a stack of warning sources, a nesting level and the current paragraph for its callers.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape.Nrx;
using LanvoDex.General.Paper.Base;
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class MomlReader : ReaderBase
{
	private StringBuilder warnings;
	private Stack warningSources;
	private int level;
	private WarningSourceCore warningSourceCore;
	private ConversionDirectionCore conversionDirectionCore;
	private Paragraph currentPara;

	/// <summary>
	/// Delegates with no conversion direction and MathMl as the warning source.
	/// </summary>
	internal MomlReader(Stream stream) : this(stream, null, WarningSourceCore.MathMl)
	{
	}

	internal MomlReader(Stream stream, ConversionDirectionCore conversionDirectionCore, WarningSourceCore warningSourceCore) : base(stream)
	{
		this.warnings = new StringBuilder();
		this.warningSources = new Stack();
		this.conversionDirectionCore = conversionDirectionCore;
		this.warningSourceCore = warningSourceCore;
	}

	internal MomlReader(string strXml, Hashtable urnTable) : this(strXml, urnTable, null, WarningSourceCore.MathMl)
	{
	}

	internal MomlReader(string strXml, Hashtable urnTable, ConversionDirectionCore conversionDirectionCore, WarningSourceCore warningSourceCore) : base(strXml, urnTable)
	{
		this.warnings = new StringBuilder();
		this.warningSources = new Stack();
		this.conversionDirectionCore = conversionDirectionCore;
		this.warningSourceCore = warningSourceCore;
	}

	public override void Close()
	{
	}

	internal void AddMathMlWarning(WarningTypeCore WarningCore, WarningSourceCore SourceCore, string Description)
	{
		base.Close();
	}

	internal void AddMathMlWarning()
	{
		base.Close();
	}

	internal virtual bool Centered
	{
		get
		{
			throw new InvalidOperationException("Error: Method is not implemented");
		}
	}

	internal string GetAlign()
	{
		return base.GetAttribute("Error: Method is not implemented", null);
	}

	internal string GetBackColor()
	{
		return base.GetAttribute("Error: Method is not implemented", null);
	}

	internal int GetBackColorInt()
	{
		// An attribute rejected by StringHelper.IsNotNull gives 0 here.
		string attribute = this.GetBackColor();
		if (StringHelper.IsNotNull(attribute))
		{
			return ColorHelper.ConvertRGBToInt(attribute);
		}
		return 0;
	}

	internal bool GetBackColorBool()
	{
		// With no usable attribute this defaults to true, unlike GetBoolean, which takes its
		// default from the caller.
		string attribute = this.GetBackColor();
		if (StringHelper.IsNotNull(attribute))
		{
			return this.ParseBoolean(attribute);
		}
		return true;
	}

	/// <summary>
	/// Matches NodeString exactly and case-sensitively against the four listed spellings; null or
	/// any other text gives DefaultValue.
	/// </summary>
	internal bool GetBoolean(bool DefaultValue)
	{
		string str = base.NodeString;
		if (str == null)
		{
			return DefaultValue;
		}
		if (str == "On" || str == "true")
		{
			return true;
		}
		if (str == "Off" || str == "False")
		{
			return false;
		}
		return DefaultValue;
	}

	internal int GetWidthValue()
	{
		return this.GetPreferredWidth().Value;
	}

	internal PreferredWidth GetPreferredWidth()
	{
		int width = 0;
		WidthType widthType = WidthType.Auto;
		bool isPercent = false;
		// Advances the reader's attribute cursor with MoveToNextAttribute until it returns false.
		while (base.MoveToNextAttribute())
		{
			string name = base.AttributeName;
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 19))
			{
				isPercent = IsPercent(base.AttributeValue);
				width = this.ParseWidth(base.AttributeValue);
			}
			else if (name == WelriTec.BookmarkStart.b("", 19))
			{
				widthType = WidthTypeHelper.Parse(base.AttributeValue);
			}
		}
		// A width is scaled by 50 only when the type is Percentage and the value ended in '%', so
		// "40%" becomes 40 and then 2000.
		if (widthType == WidthType.Percentage && isPercent)
		{
			width *= 50;
		}
		// Without a matching type attribute the width type stays Auto.
		return new PreferredWidth(widthType, (short) width);
	}

	internal int GetBackColorHalfPoints()
	{
		// Reads the same attribute as GetBackColor and treats it as a measure in half-points.
		return NumberHelper.Round((double) this.ParseMeasure(this.GetBackColor(), NrxUnit.HalfPoints));
	}

	internal int GetBackColorTwips()
	{
		return NumberHelper.Round((double) this.ParseMeasure(this.GetBackColor(), NrxUnit.Twips));
	}

	internal float ParseMeasure(string value, NrxUnit unit)
	{
		float result = 0f;
		// An empty string gives 0 with no unit lookup.
		if (value != string.Empty)
		{
			int index = value.Length - 1;
			// Scans back to the last digit: everything up to it is the number and everything after
			// it is the unit suffix, so text with no digit yields an empty number and the whole
			// text as the suffix.
			while (index >= 0 && (value[index] < '0' || value[index] > '9'))
			{
				index--;
			}
			double number = ColorHelper.ParseDouble(value.Substring(0, index + 1));
			NrxUnit sourceUnit = ParseUnit(value.Substring(index + 1, value.Length - index - 1), unit);
			// A NaN number leaves the result at 0.
			if (!double.IsNaN(number))
			{
				result = (float) ConvertUnits(number, sourceUnit, unit);
			}
		}
		return result;
	}

	internal int ParseWidth(string value)
	{
		// "25%" is stripped to "25" and rounded; any other text goes through
		// ColorHelper.ConvertRGBToInt.
		if (IsPercent(value))
		{
			return NumberHelper.Round(ColorHelper.ToDouble(value.Substring(0, value.Length - 1)));
		}
		return ColorHelper.ConvertRGBToInt(value);
	}

	protected virtual BorderStyle GetBorderStyle()
	{
		return BorderStyle.None;
	}

	private static bool IsPercent(string value)
	{
		// The empty string has no last character, so it counts as not a percentage.
		if (value.Length >= 1)
		{
			return value[value.Length - 1] == '%';
		}
		return false;
	}

	/// <summary>
	/// Source units become points first, then GetUnitFactor scales them to the target: 1.5 pica is
	/// 18 points, and times 20 that gives 360 twips.
	/// </summary>
	private static double ConvertUnits(double value, NrxUnit sourceUnit, NrxUnit targetUnit)
	{
		double result = value;
		// An empty suffix makes the source unit equal the target, so bare numbers return untouched
		// and never reach the switch, whose default throws for half-points or twips as a source.
		if (sourceUnit == targetUnit)
		{
			return result;
		}
		switch (sourceUnit)
		{
			case NrxUnit.Pica:
				result *= 12d;
				break;

			case NrxUnit.Point:
				break;

			case NrxUnit.Inch:
				result = UnitConverter.InchesToPoints(value);
				break;

			case NrxUnit.Milimiter:
				result = UnitConverter.MillimetersToPoints(value);
				break;

			case NrxUnit.Centimeter:
				result = UnitConverter.CentimetersToPoints(value);
				break;

			default:
				throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 14));
		}
		result *= GetUnitFactor(targetUnit);
		return result;
	}

	private static float GetUnitFactor(NrxUnit unit)
	{
		// Multiplier from points: two half-points or twenty twips per point, and 1 for any other
		// target, which leaves the value in points.
		switch (unit)
		{
			case NrxUnit.HalfPoints:
				return 2f;

			case NrxUnit.Twips:
				return 20f;

			default:
				return 1f;
		}
	}

	private static NrxUnit ParseUnit(string unitText, NrxUnit defaultUnit)
	{
		if (unitText != null)
		{
			if (unitText == WelriTec.BookmarkStart.b("", 18))
			{
				return NrxUnit.Inch;
			}
			if (unitText == WelriTec.BookmarkStart.b("", 18))
			{
				return NrxUnit.Point;
			}
			if (unitText == WelriTec.BookmarkStart.b("", 18))
			{
				return NrxUnit.Milimiter;
			}
			if (unitText == WelriTec.BookmarkStart.b("", 18))
			{
				return NrxUnit.Centimeter;
			}
			if (unitText == WelriTec.BookmarkStart.b("", 18) || unitText == WelriTec.BookmarkStart.b("", 18))
			{
				return NrxUnit.Pica;
			}
			// An empty suffix means the value is already in the caller's unit.
			if (unitText == string.Empty)
			{
				return defaultUnit;
			}
		}
		// Reached for null or any unrecognised suffix.
		throw new ArgumentOutOfRangeException(string.Format(WelriTec.BookmarkStart.b("", 18), unitText));
	}

	internal StringBuilder Warnings
	{
		get
		{
			return this.warnings;
		}
	}

	internal Stack WarningSources
	{
		get
		{
			return this.warningSources;
		}
	}

	internal int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	internal int HalfPointsValue
	{
		get
		{
			// Converts the current attribute's value: a bare "7" stays 7 half-points, while one
			// pica becomes 12 points and then 24 half-points before rounding.
			return NumberHelper.Round((double) this.ParseMeasure(base.AttributeValue, NrxUnit.HalfPoints));
		}
	}

	internal int TwipsValue
	{
		get
		{
			return NumberHelper.Round((double) this.ParseMeasure(base.AttributeValue, NrxUnit.Twips));
		}
	}

	internal bool BooleanValue
	{
		get
		{
			return this.ParseBoolean(base.AttributeValue);
		}
	}

	internal Paragraph CurrentParagraph
	{
		get
		{
			return this.currentPara;
		}
		set
		{
			this.currentPara = value;
		}
	}

	internal bool ParseBoolean(string value)
	{
		// Accepts four true spellings and four false spellings; anything else, null included,
		// throws.
		if (value == WelriTec.BookmarkStart.b("", 14)
			|| value == WelriTec.BookmarkStart.b("", 14)
			|| value == WelriTec.BookmarkStart.b("", 14)
			|| value == WelriTec.BookmarkStart.b("", 14))
		{
			return true;
		}
		if (value == WelriTec.BookmarkStart.b("", 14)
			|| value == WelriTec.BookmarkStart.b("", 14)
			|| value == WelriTec.BookmarkStart.b("", 14)
			|| value == WelriTec.BookmarkStart.b("", 14))
		{
			return false;
		}
		throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 14));
	}
}
