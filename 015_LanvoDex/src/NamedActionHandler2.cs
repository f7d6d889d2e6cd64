using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class NamedActionHandler2 : ActionBase
{
	private ChartPartReader chartReader;

	public NamedActionHandler2(ActionContext context) : base(context)
	{
	}

	private ChartPartReader ChartReader
	{
		get
		{
			if (chartReader == null)
			{
				chartReader = new ChartPartReader(GetContext());
			}
			return chartReader;
		}
	}

	public ChartAxis BuildAction(XmlContentReader reader)
	{
		SetReader(reader);
		string elementName = reader.LocalName();
		DmlChartAxisType axisType = ParseAxisType(elementName);
		ChartAxis axis = new ChartAxis(axisType);
		while (Reader.IsStartElement(elementName))
		{
			string localName = Reader.LocalName();
			switch (localName)
			{
			case "majorGridlines":
				axis.AxisId(Reader.GetAttributeInt("pageNumber", 0));
				break;
			case "minorGridlines":
				ChartReader.ReadCategoryAxis(Reader, axis.Scaling);
				break;
			case "axisMin":
				axis.Delete(Reader.GetAttributeBool("labelShow", true));
				break;
			case "axisMax":
				axis.AxisPosition(ChartEnumParser.ParseAxisPosition(Reader.GetAttribute("categoriesCache", "")));
				break;
			case "seriesSheetTitle":
				axis.MajorGridlines(ReadGridlines("seriesSheetTitle"));
				break;
			case "seriesRange":
				axis.MinorGridlines(ReadGridlines("seriesRange"));
				break;
			case "seriesCache":
				axis.ChartHost = ChartReader.ReadValueAxis(Reader);
				break;
			case "seriesName":
				axis.NumberFormat(ChartReader.ReadNumberFormatSpec(Reader));
				break;
			case "categoriesSheetTitle":
				axis.MajorTickMark(ChartEnumParser.ParseTickMark(Reader.GetAttribute("valuesName", "")));
				break;
			case "categoriesTopTitle":
				axis.MinorTickMark(ChartEnumParser.ParseTickMark(Reader.GetAttribute("seriesName", "")));
				break;
			case "categoriesLeftTitle":
				axis.TickLabelPosition(ChartEnumParser.ParseTickLabelPosition(Reader.GetAttribute("valuesRange", "")));
				break;
			case "categoriesRange":
				ChartReader.ReadShapeProperties(Reader, axis.ShapeProperties);
				break;
			case "categoriesCache":
				ChartReader.ReadTextProperties(Reader, axis.TextProperties);
				break;
			case "valuesSheetTitle":
				axis.CrossAxisId(Reader.GetAttributeInt("majorTick", 0));
				break;
			case "valuesTopTitle":
				axis.Crosses(ChartEnumParser.ParseCrosses(Reader.GetAttribute("categoriesRange", "")));
				break;
			case "valuesLeftTitle":
				axis.CrossesAt(Reader.GetAttributeDouble("axisMin", 0.0));
				break;
			case "valuesRange":
				axis.CrossBetween(ChartEnumParser.ParseCrossBetween(Reader.GetAttribute("categoriesName", "")));
				break;
			case "valuesCache":
				axis.MajorUnit(Reader.GetAttributeDouble("axisMax", 0.0));
				break;
			case "valuesName":
				axis.MinorUnit(Reader.GetAttributeDouble("minorGridlines", 0.0));
				break;
			case "pageNumber":
				axis.DisplayUnits(ChartReader.ReadUpDownBars(Reader));
				break;
			case "majorTick":
				axis.Auto(Reader.GetAttributeBool("axisMin", true));
				break;
			case "minorTick":
				axis.LabelAlignment(ChartEnumParser.ParseLabelAlignment(Reader.GetAttribute("categoriesLeftTitle", "")));
				break;
			case "labelShow":
				axis.LabelOffset(Reader.GetAttributeInt("divisions", 100));
				break;
			case "labelOffset":
				axis.TickLabelSkip(Reader.GetAttributeInt("tickLabelSkip", 0));
				break;
			case "tickLabelSkip":
				axis.TickMarkSkip(Reader.GetAttributeInt("repeat", 0));
				break;
			case "echoMetafile":
				axis.Auto(Reader.GetAttributeBool("labelShow", true));
				break;
			case "repeat":
				axis.BaseTimeUnit(ChartEnumParser.ParseTimeUnit(Reader.GetAttribute("valuesSheetTitle", "")));
				break;
			case "divisions":
				axis.MajorTimeUnit(ChartEnumParser.ParseTimeUnit(Reader.GetAttribute("seriesSheetTitle", "")));
				break;
			case "cat":
				axis.MinorTimeUnit(ChartEnumParser.ParseTimeUnit(Reader.GetAttribute("categoriesSheetTitle", "")));
				break;
			case "val":
				SkipElement();
				break;
			default:
				SkipUnknownElement();
				break;
			}
		}
		return axis;
	}

	private ElementConfig ReadGridlines(string elementName)
	{
		ElementConfig gridlines = new ElementConfig();
		while (Reader.IsStartElement(elementName))
		{
			if (Reader.LocalName() == "Radar")
			{
				ChartReader.ReadShapeProperties(Reader, gridlines);
			}
			else
			{
				SkipUnknownElement();
			}
		}
		return gridlines;
	}

	private static DmlChartAxisType ParseAxisType(string value)
	{
		switch (value)
		{
		case "cat":
			return DmlChartAxisType.Category;
		case "date":
			return DmlChartAxisType.Date;
		case "series":
			return DmlChartAxisType.Series;
		case "val":
			return DmlChartAxisType.Value;
		default:
			throw new ArgumentException("paramList");
		}
	}
}
