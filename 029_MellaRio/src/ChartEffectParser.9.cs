/*
 * Parses the effect settings of chart XML: bevel and material types are found by matching
 * attribute strings against rows of preset tables in ChartXmlHelper, and shadow elements are read
 * into a ChartShadow. ParseShadow walks the children of a shadow container and sends each outer or
 * inner shadow to its own reader. Outer shadows go to MatchOuterShadowType first, which falls back
 * to ReadOuterShadow to store custom blur, size, distance, angle, color and transparency. The
 * shadow methods share one XmlReader, and each leaves it past the element it consumed so the
 * caller's loop can continue.
 */
using System;
using System.Linq;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Drawing;
using System.Globalization;

internal partial class ChartEffectParser
{
	/// <summary>
	/// BevelItem type mapping
	/// </summary>
	internal static XLSXChartBevelType ParseBevelType(
		string prstAttr,
		string wAttr,
		string hAttr,
		XmlReader reader)
	{
		// The result is None unless a table row matches all three strings.
		XLSXChartBevelType bevelType = XLSXChartBevelType.None;

		if (prstAttr.Equals("") && wAttr.Equals("") && hAttr.Equals(""))
		{
			bevelType = XLSXChartBevelType.Circle;
			// Only this early return moves the reader; the table lookup leaves the reader where it
			// is.
			reader.Skip();
			return bevelType;
		}

		int i;
		for (i = 0; i < ChartXmlHelper.BevelPresets.GetLength(0); i++)
		{
			if (prstAttr.Equals(ChartXmlHelper.BevelPresets[i][0])
				&& wAttr.Equals(ChartXmlHelper.BevelPresets[i][1])
				&& hAttr.Equals(ChartXmlHelper.BevelPresets[i][2]))
			{
				// The row index is cast directly, so a match on row 2 gives enum value 2, unlike
				// ParseMaterialType, which adds one.
				bevelType = (XLSXChartBevelType)i;
				break;
			}
		}

		return bevelType;
	}

	internal static XLSXChartMaterialType ParseMaterialType(
		string type,
		XmlReader reader)
	{
		XLSXChartMaterialType materialType = XLSXChartMaterialType.None;
		int i;
		for (i = 0; i < ChartXmlHelper.MaterialPresets.GetLength(0); i++)
		{
			// The loop stops at the first row whose first column equals type, so with duplicate
			// names the earliest row wins.
			if (type.Equals(ChartXmlHelper.MaterialPresets[i][0])) break;
		}
		if (i < ChartXmlHelper.MaterialPresets.GetLength(0))
		{
			// Row 0 maps to enum value 1, keeping 0 free for None when the scan ends without a
			// match.
			materialType = (XLSXChartMaterialType)(i + 1);
		}
		else
		{
			materialType = XLSXChartMaterialType.None;
		}
		return materialType;
	}

	private static void ParseShadow(XmlReader reader, ChartShadow shadow, RelationsCollection relations, AnchorInfo adder, ChartColorContext _page)
	{
		if (reader == null)
			throw new ArgumentNullException();
		if (reader.LocalName != "")
			throw new XmlException("");

		// A self-closing element has no children or end tag, so a single Read moves past it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();

		// Each pass handles one child; the case code must leave the reader past that child, or the
		// loop would see the same node again.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			// The attribute strings are reset for every child so values from an earlier shadow
			// element cannot carry over.
			string blurAttr = "";
			string sizeAttr = "";
			string rotAttr = "";
			string distAttr = "";
			string dirAttr = "";
			string otherAttr = "";
			string attr = "";
			string presetAttr = "";

			switch (reader.LocalName)
			{
				case "outerShdw":
					if (reader.MoveToAttribute("blurRad"))
					{
						blurAttr = reader.Value;
					}
					if (reader.MoveToAttribute("sx"))
					{
						sizeAttr = reader.Value;
					}
					if (reader.MoveToAttribute(""))
					{
						rotAttr = reader.Value;
					}
					if (reader.MoveToAttribute(""))
					{
						presetAttr = reader.Value;
					}
					if (reader.MoveToAttribute("dist"))
					{
						distAttr = reader.Value;
					}
					if (reader.MoveToAttribute("dir"))
					{
						dirAttr = reader.Value;
					}
					if (reader.MoveToAttribute(""))
					{
						otherAttr = reader.Value;
					}
					if (reader.MoveToAttribute(""))
					{
						attr = reader.Value;
					}

					// Depending on which attributes were set, the element is stored either as an
					// outer shadow type, through preset matching, or as a perspective type from
					// ParsePerspectiveType.
					if (presetAttr == "" && blurAttr.Equals(""))
					{
						shadow.ShadowOuterType = MatchOuterShadowType(blurAttr, sizeAttr, rotAttr, distAttr, dirAttr, otherAttr, attr, shadow, reader, _page);
					}
					else if (presetAttr == "" && blurAttr.Equals("") && !sizeAttr.Equals(""))
					{
						shadow.ShadowOuterType = MatchOuterShadowType(blurAttr, sizeAttr, rotAttr, distAttr, dirAttr, otherAttr, attr, shadow, reader, _page);
					}
					else if (!presetAttr.Equals("") || (sizeAttr.Equals("") && presetAttr.Equals("")))
					{
						shadow.ShadowPrespectiveType = ParsePerspectiveType(blurAttr, sizeAttr, rotAttr, presetAttr, distAttr, dirAttr, otherAttr, attr);
					}
					else
					{
						shadow.ShadowOuterType = MatchOuterShadowType(blurAttr, sizeAttr, rotAttr, distAttr, dirAttr, otherAttr, attr, shadow, reader, _page);
					}
					break;
				case "innerShdw":
					if (reader.MoveToAttribute("blurRad"))
					{
						blurAttr = reader.Value;
					}
					if (reader.MoveToAttribute("dist"))
					{
						distAttr = reader.Value;
					}
					if (reader.MoveToAttribute("dir"))
					{
						dirAttr = reader.Value;
					}
					// The reader is handed over while still on the innerShdw element, so
					// ReadInnerShadowType is expected to consume it.
					shadow.ShadowInnerType = ReadInnerShadowType(blurAttr, distAttr, dirAttr, reader, shadow, _page);
					break;
				default:
					reader.Skip();
					break;
			}
		}
		// Consumes the container's end tag, which ended the loop.
		reader.Read();
	}

	internal static XLSXChartShadowOuterType MatchOuterShadowType(
		string blurAttr,
		string sizeAttr,
		string rotAttr,
		string distAttr,
		string dirAttr,
		string otherAttr,
		string attr,
		ChartShadow shadow,
		XmlReader reader,
		ChartColorContext page)
	{
		int count = 0;
		XLSXChartShadowOuterType shadowType = XLSXChartShadowOuterType.None;

		if (blurAttr.Equals("") && sizeAttr.Equals("") && rotAttr.Equals("")
			&& distAttr.Equals("") && dirAttr.Equals("") && otherAttr.Equals(""))
		{
			shadowType = XLSXChartShadowOuterType.None;
			return shadowType;
		}

		int i;
		for (i = 0; i < ChartXmlHelper.ShadowPresets.GetLength(0); i++)
		{
			// count equals the number of rows visited, so the fallback below runs when no row
			// matched before the last one.
			count++;
			if (blurAttr.Equals(ChartXmlHelper.ShadowPresets[i][0])
				&& sizeAttr.Equals(ChartXmlHelper.ShadowPresets[i][1])
				&& rotAttr.Equals(ChartXmlHelper.ShadowPresets[i][2])
				&& distAttr.Equals(ChartXmlHelper.ShadowPresets[i][3])
				&& dirAttr.Equals(ChartXmlHelper.ShadowPresets[i][4])
				&& otherAttr.Equals(ChartXmlHelper.ShadowPresets[i][5])
				&& attr.Equals(ChartXmlHelper.ShadowPresets[i][6]))
			{
				// Rows are one-based in the enum: a match on row 0 gives value 1.
				int j = i + 1;
				shadowType = (XLSXChartShadowOuterType)j;
				break;
			}
		}

		if (count == ChartXmlHelper.ShadowPresets.GetLength(0))
		{
			shadowType = ReadOuterShadow(blurAttr, sizeAttr, distAttr, dirAttr, otherAttr, attr, shadow, reader, page);
		}
		return shadowType;
	}

	internal static XLSXChartShadowOuterType ReadOuterShadow(
		string blurAttr,
		string sizeAttr,
		string distAttr,
		string dirAttr,
		string otherAttr,
		string attr,
		ChartShadow shadow,
		XmlReader reader,
		ChartColorContext page)
	{
		XLSXChartShadowOuterType shadowType = XLSXChartShadowOuterType.None;

		int i;
		for (i = 0; i < ChartXmlHelper.ShadowPresets.GetLength(0); i++)
		{
			// Only the sixth column is compared here, so the type reflects that attribute alone
			// while the numeric fields below hold the custom values.
			if (otherAttr.Equals(ChartXmlHelper.ShadowPresets[i][5]))
			{
				int j = i + 1;
				shadowType = (XLSXChartShadowOuterType)j;
				break;
			}
		}

		shadow.HasCustomStyle = true;
		// Integer division truncates: a blurRad of 50800 gives 4, and 6350 gives 0; a non-numeric
		// value makes Convert.ToInt32 throw.
		shadow.Blur = blurAttr != "" ? Convert.ToInt32(blurAttr) / 12700 : 0;
		// A missing sx gives 100; "50000" gives 50.
		shadow.Size = sizeAttr != "" ? Convert.ToInt32(sizeAttr) / 1000 : 100;
		shadow.Distance = distAttr != "" ? Convert.ToInt32(distAttr) / 12700 : 0;
		// A dir of 5400000 gives 90.
		shadow.Angle = dirAttr != "" ? Convert.ToInt32(dirAttr) / 60000 : 0;
		// Moves from the outerShdw element onto its first child, so the loop below reads the color
		// children.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			switch (reader.LocalName)
			{
				case "schemeClr":
					if (reader.MoveToAttribute("val"))
					{
						string schemeTypeStr = reader.Value;

						shadow.Color = page.GetColor(schemeTypeStr);
					}
					// Returns from the attribute to the element so ReadShadowTransparency starts
					// on the color node.
					reader.MoveToElement();
					ReadShadowTransparency(reader, shadow);
					break;
				case "srgbClr":
					if (reader.MoveToAttribute("val"))
					{
						string typeStr = reader.Value;

						shadow.Color = page.GetColor(typeStr);
					}
					reader.MoveToElement();
					ReadShadowTransparency(reader, shadow);
					break;
				case "hslClr":
					if (reader.MoveToAttribute("hue"))
					{
						string typeStr = reader.Value;
						// The hue text is parsed as hexadecimal; text that is not hex makes
						// int.Parse throw a FormatException.
						int typeInt = int.Parse(typeStr, NumberStyles.HexNumber, null);
						shadow.Color = PresetColors.FromArgb(typeInt);
					}
					reader.MoveToElement();
					if (reader.IsEmptyElement)
					{
						reader.Read();
						break;
					}
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "alpha")
						{
							if (reader.MoveToAttribute("val"))
							{
								// Division binds before subtraction: an alpha val of 40000 gives
								// 100 - 40 = 60.
								shadow.Transparency = 100 - Convert.ToInt32(reader.Value) / 1000;
							}
							else
							{
								shadow.Transparency = 100000;
							}
							reader.MoveToElement();
							reader.Skip();
						}
						else
						{
							reader.Skip();
						}
					}
					// Consumes the hslClr end tag after its children.
					reader.Read();
					break;
				default:
					reader.Skip();
					break;
			}
		}
		// Consumes the outerShdw end tag so ParseShadow's loop moves on to the next sibling.
		reader.Read();
		return shadowType;
	}
}
