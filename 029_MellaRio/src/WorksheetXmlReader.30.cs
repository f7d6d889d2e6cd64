/*
 * Turns worksheet XML attribute strings into enum values and supplies small reading and formatting
 * helpers. Each of the three parsers builds a string-to-index dictionary on its first call and
 * keeps it in a static LookupTables slot for later calls, then maps the found index to an enum
 * value through a switch. The filter and comparison parsers throw on null or unknown names, while
 * the conditional-format parser reports failure through its out flag. The XmlReader helpers move
 * the reader forward, so the reader does not stay on the node it started on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// A null name, or one missing from the table, reaches the throw at the end; there is no
	/// default condition.
	/// </summary>
	private FilterConditionType ParseFilterCondition(string name)
	{
		string text = name;
		if (text != null)
		{
			if (LookupTables.LookupTable215 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add("xlFilterValues", 0);
				dictionary.Add("xlAnd", 1);
				dictionary.Add("xlOr", 2);
				dictionary.Add("xlBottom10Items", 3);
				dictionary.Add("xlTop10Items", 4);
				dictionary.Add("xlFilterCellColor", 5);
				LookupTables.LookupTable215 = dictionary;
			}
			if (LookupTables.LookupTable215.TryGetValue(text, out var value))
			{
				switch (value)
				{
				case 0:
					return FilterConditionType.Equal;
				case 1:
					return FilterConditionType.Greater;
				case 2:
					return FilterConditionType.GreaterOrEqual;
				case 3:
					return FilterConditionType.Less;
				case 4:
					return FilterConditionType.LessOrEqual;
				case 5:
					return FilterConditionType.NotEqual;
				}
			}
		}
		throw new ArgumentOutOfRangeException("xlnm::FilterOperatorType");
	}

	/// <summary>
	/// Never throws: found starts true and is cleared only for a null or unknown name, which
	/// returns CellValue with found set to false.
	/// </summary>
	private ConditionalFormatType ParseConditionalFormatType(string name, out bool found)
	{
		found = true;
		string text = name;
		if (text != null)
		{
			if (LookupTables.LookupTable216 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
				dictionary.Add("Top10", 0);
				dictionary.Add("CellValueComparison", 1);
				dictionary.Add("AboveAverage", 2);
				dictionary.Add("UniqueValues", 3);
				dictionary.Add("Formula", 4);
				dictionary.Add("ColorScale", 5);
				dictionary.Add("DataBar", 6);
				dictionary.Add("IconSet", 7);
				dictionary.Add("ContainsText", 8);
				dictionary.Add("NotContainsText", 9);
				dictionary.Add("BeginsWith", 10);
				dictionary.Add("EndsWith", 11);
				dictionary.Add("TimePeriod", 12);
				dictionary.Add("ContainsBlanks", 13);
				dictionary.Add("NotContainsBlanks", 14);
				dictionary.Add("ContainsErrors", 15);
				dictionary.Add("NotContainsErrors", 16);
				dictionary.Add("DuplicateValues", 17);
				LookupTables.LookupTable216 = dictionary;
			}
			if (LookupTables.LookupTable216.TryGetValue(text, out var value))
			{
				switch (value)
				{
				case 0:
					return ConditionalFormatType.CellValue;
				case 1:
					return ConditionalFormatType.Formula;
				case 2:
					return ConditionalFormatType.DataBar;
				case 3:
					return ConditionalFormatType.IconSet;
				case 4:
					return ConditionalFormatType.ColorScale;
				case 5:
					return ConditionalFormatType.BeginsWith;
				case 6:
					return ConditionalFormatType.ContainsText;
				case 7:
					return ConditionalFormatType.EndsWith;
				case 8:
					return ConditionalFormatType.NotContainsText;
				case 9:
					return ConditionalFormatType.Top10;
				case 10:
					return ConditionalFormatType.AboveAverage;
				case 11:
					return ConditionalFormatType.ContainsBlanks;
				case 12:
					return ConditionalFormatType.ContainsErrors;
				case 13:
					return ConditionalFormatType.NotContainsBlanks;
				case 14:
					return ConditionalFormatType.NotContainsErrors;
				case 15:
					return ConditionalFormatType.TimePeriod;
				case 16:
					return ConditionalFormatType.UniqueValues;
				case 17:
					return ConditionalFormatType.DuplicateValues;
				}
			}
		}
		found = false;
		return ConditionalFormatType.CellValue;
	}

	/// <summary>
	/// Null or unknown names throw. Names in the table with no matching operator, such as
	/// ContainsText at index 9, return Between with isSupported set to false, so Between alone does
	/// not show that the name was supported.
	/// </summary>
	private ComparisonOperatorType ParseComparisonOperator(string name, out bool isSupported)
	{
		isSupported = true;
		string text = name;
		if (text != null)
		{
			if (LookupTables.LookupTable217 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add("None", 0);
				dictionary.Add("Equal", 1);
				dictionary.Add("Greater", 2);
				dictionary.Add("GreaterOrEqual", 3);
				dictionary.Add("Less", 4);
				dictionary.Add("LessOrEqual", 5);
				dictionary.Add("NotEqual", 6);
				dictionary.Add("Between", 7);
				dictionary.Add("NotBetween", 8);
				dictionary.Add("ContainsText", 9);
				dictionary.Add("NotContains", 10);
				dictionary.Add("BeginsWith", 11);
				LookupTables.LookupTable217 = dictionary;
			}
			if (LookupTables.LookupTable217.TryGetValue(text, out var value))
			{
				switch (value)
				{
				case 0:
					return ComparisonOperatorType.Between;
				case 1:
					return ComparisonOperatorType.Equal;
				case 2:
					return ComparisonOperatorType.Greater;
				case 3:
					return ComparisonOperatorType.GreaterOrEqual;
				case 4:
					return ComparisonOperatorType.Less;
				case 5:
					return ComparisonOperatorType.LessOrEqual;
				case 6:
					return ComparisonOperatorType.None;
				case 7:
					return ComparisonOperatorType.NotBetween;
				case 8:
					return ComparisonOperatorType.NotEqual;
				case 9:
				case 10:
				case 11:
					isSupported = false;
					return ComparisonOperatorType.Between;
				}
			}
		}
		throw new ArgumentOutOfRangeException("xlnm::ComparisonOperatorType");
	}

	/// <summary>
	/// Expects the reader on an element start and leaves it past the end tag. A self-closing
	/// element needs one Read. Otherwise Read steps into the content: an immediate end tag gives an
	/// empty string, or the content node's Value is taken and Skip passes that node. The final Skip
	/// then passes the end tag, so only the first content node's value is returned.
	/// </summary>
	private string ReadElementText(XmlReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}
		reader.Read();
		string result;
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			result = string.Empty;
		}
		else
		{
			result = reader.Value;
			reader.Skip();
		}
		reader.Skip();
		return result;
	}

	/// <summary>
	/// Multiplies every channel, alpha included, by factor and truncates toward zero; with factor
	/// 0.5 a channel of 255 becomes 127 and 200 becomes 100. A factor from 0 to 1 keeps each
	/// product inside the byte range.
	/// </summary>
	internal Color ScaleColor(Color color, double factor)
	{
		byte a = (byte)(color.A * factor);
		byte r = (byte)(color.R * factor);
		byte g = (byte)(color.G * factor);
		byte b = (byte)(color.B * factor);
		return Color.FromArgb(a, r, g, b);
	}

	private string ReplaceEscapes(string formula)
	{
		return formula.Replace(" ", " ").Replace("(", "(").Replace(")", ")").Replace(",", ",")
			.Replace("{", "{");
	}

	/// <summary>
	/// Moving back from an attribute makes Read advance from its owning element. After that only
	/// nodes of type Whitespace are skipped, so a comment, significant whitespace or the end of
	/// input, where NodeType is None, ends the loop.
	/// </summary>
	public static void AdvanceToContent(XmlReader reader)
	{
		if (reader.NodeType == XmlNodeType.Attribute)
		{
			reader.MoveToElement();
		}
		reader.Read();
		while (reader.NodeType == XmlNodeType.Whitespace)
		{
			reader.Read();
		}
	}

	/// <summary>
	/// A gradient fill replaces the format's fill with a new gradient object parented to the format
	/// and sets it up through the getter. The back color comes from the fill's pattern color and
	/// the fore color from its OColor. Any other fill type turns patterns on and copies the same
	/// two colors to the foreground and background, along with the pattern.
	/// </summary>
	public static void ApplyFill(XlsFill fill, ExtendedFormat2 format)
	{
		if (fill.FillType == ShapeFillType.Gradient)
		{
			IApplicationContext appImplementation = format.AppImplementation;
			object parent = format;
			format.SetFillGradient(new XlsShapeFill(appImplementation, parent, ShapeFillType.Gradient));
			IGradient gradient = format.GetFillGradient();
			gradient.GradientStyle = fill.GradientStyle;
			gradient.GradientVariant = fill.GradientVariant;
			gradient.BackColorObject.CopyFrom(fill.PatternColorObject, true);
			gradient.ForeColorObject.CopyFrom(fill.OColor, true);
			format.GetFormatRecord().FillPattern = 4000;
		}
		else
		{
			format.SetIncludePatterns(true);
			format.GetForegroundOColor().CopyFrom(fill.OColor, true);
			format.GetBackgroundOColor().CopyFrom(fill.PatternColorObject, true);
			format.SetFillPattern(fill.Pattern);
		}
	}

	private delegate SheetProtectionType FlagReader(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType current);
}
