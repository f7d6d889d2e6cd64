/*
 * Builds chart XML elements and attributes inside the document held in apie, using the namespace
 * fields applicationCompany, mainNamespace and attributeNamespace. WriteWorksheet is the entry
 * point here: it creates one Chart element under the document element and fills it in a fixed
 * order. It calls the Get helpers for attribute text, WriteValue for child content, and Build
 * helpers for the ChartGroup text. The other writers each take a CellStyle9 and cast it to the
 * concrete record type that its RecordKind implies, so a style whose runtime type doesn't match
 * that kind fails with InvalidCastException.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter7
{
	/// <summary>
	/// Branches on the kind reported by style.Source(). For Pie, Doughnut, Radar and Scatter it
	/// casts to that kind's record type and adds an empty marker element only when the type's flag
	/// (Locked, xlc, Enabled, Locked) is false. Any other kind adds nothing.
	/// </summary>
	private void WriteCellFormat(XmlElement element, CellStyle9 style)
	{
		ObjectProtection protection;
		BorderRecord2 border;
		ContentNode2 node;
		SheetGroup group;
		RecordKind kind = style.Source();
		if (kind == RecordKind.Pie)
		{
			protection = (ObjectProtection)style;
			if (!protection.Locked())
			{
				AddQualifiedChildElement(element, "PieChartGroup", "PieChartGroup", applicationCompany);
			}
			return;
		}
		if (kind == RecordKind.Doughnut)
		{
			border = (BorderRecord2)style;
			if (!border.xlc())
			{
				AddQualifiedChildElement(element, "DoughnutChartGroup", "DoughnutChartGroup", applicationCompany);
			}
			return;
		}
		if (kind == RecordKind.Radar)
		{
			node = (ContentNode2)style;
			if (!node.Enabled())
			{
				AddQualifiedChildElement(element, "RadarChartGroup", "RadarChartGroup", applicationCompany);
			}
			return;
		}
		if (kind == RecordKind.Scatter)
		{
			group = (SheetGroup)style;
			if (!group.Locked())
			{
				AddQualifiedChildElement(element, "ScatterChartGroup", "ScatterChartGroup", applicationCompany);
			}
		}
	}
	/// <summary>
	/// Writes six child elements in this fixed order: five carry values read from border, and the
	/// last always carries 15. Every number goes through ToInvariantString, so the text doesn't
	/// depend on the current culture.
	/// </summary>
	private void WriteMargins(XmlElement element, CellStyle9 style)
	{
		BorderRecord2 border = (BorderRecord2)style;
		XmlElement child = null;
		child = AddQualifiedChildElement(element, "MarkerRepeat", "MarkerRepeat", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(border.xkx()));
		child = AddQualifiedChildElement(element, "StackType", "StackType", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(border.xky()));
		
		child = AddQualifiedChildElement(element, "ProtectCursor", "ProtectCursor", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(border.xlb()));
		
		child = AddQualifiedChildElement(element, "LineColorStyle", "LineColorStyle", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(border.xla()));
		child = AddQualifiedChildElement(element, "LineColorAgent", "LineColorAgent", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(border.xld()));
		child = AddQualifiedChildElement(element, "LineColorWork", "LineColorWork", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(15));
	}
	/// <summary>
	/// Element order matters here: two Categories entries (1 and 15), then an optional
	/// CategoryString, CategoryValue, an optional empty CategoryString, CategoryStyle, the aatp
	/// strings, CategoryLimit and CategoryData.
	/// </summary>
	private void WriteTextRuns(XmlElement element, CellStyle9 style)
	{
		Element3 source = (Element3)style;
		XmlElement child = null;
		child = AddQualifiedChildElement(element, "Categories", "Categories", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(1));
		child = AddQualifiedChildElement(element, "Categories", "Categories", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(15));
		string text = source.aatv();
		// When aatv() returns null, no element is written for it, rather than an empty one.
		if (text != null)
		{
			child = AddQualifiedChildElement(element, "CategoryString", "CategoryString", applicationCompany);
			XmlHelper2.SetInnerText(child, text);
		}
		// Clamps so the written value is never negative. For example, aaua() of 4 gives 5, -1
		// gives 0 and -3 also gives 0.
		int value = System.Math.Max(0, source.aaua() + 1);
		child = AddQualifiedChildElement(element, "CategoryValue", "CategoryValue", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(value));
		// Adds an empty CategoryString only when aatw() is false.
		if (!source.aatw())
		{
			AddQualifiedChildElement(element, "CategoryString", "CategoryString", applicationCompany);
		}
		child = AddQualifiedChildElement(element, "CategoryStyle", "CategoryStyle", applicationCompany);
		XmlHelper2.SetInnerText(child, "Default");
		// A null aatp writes nothing. Otherwise each entry gets its own CategoryString element, in
		// array order; an empty array adds none.
		if (source.aatp != null)
		{
			int count = source.aatp.Length;
			int index = 0;
			while (index < count)
			{
				string item = source.aatp[index];
				child = AddQualifiedChildElement(element, "CategoryString", "CategoryString", applicationCompany);
				XmlHelper2.SetInnerText(child, item);
				index++;
			}
		}
		child = AddQualifiedChildElement(element, "CategoryLimit", "CategoryLimit", applicationCompany);
		XmlHelper2.SetInnerText(child, "Default");
		child = AddQualifiedChildElement(element, "CategoryData", "CategoryData", applicationCompany);
		XmlHelper2.SetInnerText(child, CellTokenMapper.ToInvariantString(source.aaud()));
	}
	/// <summary>
	/// A visibility of None writes nothing. Secondary writes LineStyle "LineSlope", and every other
	/// visibility writes "LineThickness".
	/// </summary>
	private void WriteStyleId(XmlElement element, CellStyle9 style)
	{
		string text = null;
		ObjectProtection protection = (ObjectProtection)style;
		XmlElement child;
		if (protection.GetVisibility() == AxisKind3.None)
		{
			return;
		}
		text = "LineThickness";
		if (protection.GetVisibility() == AxisKind3.Secondary)
		{
			text = "LineSlope";
		}
		child = AddQualifiedChildElement(element, "LineStyle", "LineStyle", applicationCompany);
		XmlHelper2.SetInnerText(child, text);
	}
	/// <summary>
	/// A null row writes nothing. EndKind and StartKind are each mapped only when they aren't None,
	/// and a mapping that returns null also skips its element. ValueType, from EndKind, is always
	/// written before Parameter, from StartKind.
	/// </summary>
	private void WriteValue(XmlElement element, SheetRow row)
	{
		if (row == null)
		{
			return;
		}
		string endText = null;
		if (row.EndKind != Alignment7.None)
		{
			endText = CellTokenMapper.PatternTypeToString(row.EndKind);
		}
		if (endText != null)
		{
			XmlElement valueElement = AddQualifiedChildElement(element, "ValueType", "ValueType", applicationCompany);
			XmlHelper2.SetInnerText(valueElement, endText);
		}
		string startText = null;
		if (row.StartKind != Alignment7.None)
		{
			startText = CellTokenMapper.PatternTypeToString(row.StartKind);
		}
		if (startText != null)
		{
			XmlElement parameterElement = AddQualifiedChildElement(element, "Parameter", "Parameter", applicationCompany);
			XmlHelper2.SetInnerText(parameterElement, startText);
		}
	}
	/// <summary>
	/// Maps nine chart kinds to their element names. Any other kind returns null, so callers must
	/// handle null.
	/// </summary>
	private string GetDataTypeName(CellStyle9 style)
	{
		RecordKind kind = style.Source();
		switch (kind)
		{
			case RecordKind.Area:
				{
					return "AreaChart";
				}
			case RecordKind.Pie:
				{
					return "PieChart";
				}
			case RecordKind.Radar:
				{
					return "RadarChart";
				}
			case RecordKind.Line:
				{
					return "LineChart";
				}
			case RecordKind.Doughnut:
				{
					return "DoughnutChart";
				}
			case RecordKind.Bubble:
				{
					return "BubbleChart";
				}
			case RecordKind.Surface:
				{
					return "SurfaceChart";
				}
			case RecordKind.Scatter:
				{
					return "ScatterChart";
				}
			case RecordKind.Stock:
				{
					return "StockChart";
				}
		}
		return null;
	}
	/// <summary>
	/// The Chart element is added to apie.DocumentElement, so each call appends another chart to
	/// the same document. Attributes and children are added in the order below, which sets their
	/// order in the output.
	/// </summary>
	private void WriteWorksheet(CellFormat5 cellFormat)
	{
		ContentNode node = cellFormat.rkf();
		XmlElement chart = AddQualifiedChildElement(apie.DocumentElement, "Chart", "chart", mainNamespace);
		string name = GetEncodedName((CellStyle9)node);
		// The Name attribute is added only when the encoded name is non-null.
		if (name != null)
		{
			AddAttribute(chart, "Name", name);
		}
		// Both strings are computed before any attribute is added. The reference is null unless
		// the appearance's aaqy() is true, and it is only used under that same condition.
		string color = GetForegroundColor((CellStyle9)node);
		string reference = GetFormulaReference((CellStyle9)node);
		AddAttribute(chart, "SeriesType", "SeriesType");
		AddAttribute(chart, "SeriesLineType", BuildShapeString((CellStyle9)node));
		AddAttribute(chart, "SeriesLineColorAgent", color);
		// aaqy() gates both the flags attribute and ShowMarker. ShowMarker is aarj() with "pt"
		// appended, so a value of 2 becomes "2pt".
		if (node.get_Appearance().aaqy())
		{
			AddAttribute(chart, "SeriesLineColorAgentFlags", reference);
			AddAttribute(chart, "ShowMarker", node.get_Appearance().aarj() + "pt");
		}
		AddQualifiedAttribute(chart, "Chart", "chart", attributeNamespace, "True");
		WriteValue(chart, (CellStyle9)node);
		// The Shadow child is written only when aaqy() is true, matching the attribute block
		// above.
		if (node.get_Appearance().aaqy())
		{
			XmlElement shadow = AddQualifiedChildElement(chart, "Shadow", "Shadow", mainNamespace);
			AddAttribute(shadow, "Shadow", CellTokenMapper.aknf(node.get_Appearance().aare()));
			AddAttribute(shadow, "Shadow", CellTokenMapper.akng(node.get_Appearance().aara()));
		}
		// All four SeriesPoints display switches are always written as "False".
		XmlElement points = AddQualifiedChildElement(chart, "SeriesPoints", "SeriesPoints", mainNamespace);
		AddAttribute(points, "ShowPoints", "False");
		AddAttribute(points, "ShowLabels", "False");
		AddAttribute(points, "ShowValues", "False");
		AddAttribute(points, "ShowNames", "False");
		AddQualifiedChildElement(chart, "Legend", "Legend", mainNamespace);
		AddQualifiedAttribute(chart, "Style", "style", attributeNamespace, "Default");
		XmlElement stroke = AddQualifiedChildElement(chart, "Stroke", "Stroke", mainNamespace);
		// The dash style is "Solid", or "SolidFlashRed" when Layout.atxp() is true.
		string dashStyle = "Solid";
		if (node.Layout.atxp())
		{
			dashStyle += "FlashRed";
		}
		AddAttribute(stroke, "DashStyle", dashStyle);
		// The SeriesMarker element is added with AddChildElement, without a namespace, unlike its
		// qualified siblings.
		XmlElement marker = AddChildElement(stroke, "SeriesMarker");
		AddAttribute(marker, "SeriesLabel", "SeriesLabel");
		// Line sits in the applicationCompany namespace. It holds the ChartGroup text from
		// BuildAnchorString and two indices taken from cellFormat's rkg() and rkh().
		XmlElement line = AddQualifiedChildElement(chart, "Line", "Line", applicationCompany);
		AddAttribute(line, "ChartGroups", "ChartGroups");
		XmlElement chartGroup = AddQualifiedChildElement(line, "ChartGroup", "ChartGroup", applicationCompany);
		XmlHelper2.SetInnerText(chartGroup, BuildAnchorString((CellStyle9)node));
		XmlElement colorIndex = AddQualifiedChildElement(line, "SeriesColorIndex", "SeriesColorIndex", applicationCompany);
		XmlHelper2.SetInnerText(colorIndex, CellTokenMapper.ToInvariantString(cellFormat.rkg()));
		XmlElement textColorIndex = AddQualifiedChildElement(line, "SeriesTextColorIndex", "SeriesTextColorIndex", applicationCompany);
		XmlHelper2.SetInnerText(textColorIndex, CellTokenMapper.ToInvariantString(cellFormat.rkh()));
	}
	/// <summary>
	/// Returns null when aaqy() is false; otherwise returns "Shadow" followed by aknf of aarc().
	/// </summary>
	private string GetFormulaReference(CellStyle9 style)
	{
		if (!style.get_Appearance().aaqy())
		{
			return null;
		}
		return "Shadow" + CellTokenMapper.aknf(style.get_Appearance().aarc());
	}
	/// <summary>
	/// Surface and Bubble always return null. An Rgb color kind returns "SeriesColorInfo" plus the
	/// aknf text of a non-empty color, or "SeriesColorAuto" for an empty one. A non-Rgb Area
	/// returns "SeriesColorInfo" with no suffix, and everything else returns "SeriesColorDefault".
	/// </summary>
	private string GetForegroundColor(CellStyle9 style)
	{
		System.Drawing.Color color = default(System.Drawing.Color);
		string result = null;
		RecordKind kind = style.Source();
		if (kind == RecordKind.Surface || kind == RecordKind.Bubble)
		{
			return null;
		}
		if (style.get_Cell().ayeo() == ColorKind.Rgb)
		{
			color = style.get_Cell().ayep().arjo();
			if (!color.IsEmpty)
			{
				result = "SeriesColorInfo" + CellTokenMapper.aknf(color);
				return result;
			}
			result = "SeriesColorAuto";
			return result;
		}
		// The Rgb check comes first, so an Area style with a non-empty Rgb color gets the suffixed
		// form, not the bare "SeriesColorInfo".
		if (kind == RecordKind.Area)
		{
			result = "SeriesColorInfo";
			return result;
		}
		result = "SeriesColorDefault";
		return result;
	}
}
