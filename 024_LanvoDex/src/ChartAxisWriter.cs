/*
 * Builds a ChartAxis2 from an axis element in the XML read through ozu. BuildChart picks the axis
 * type from the element name, then walks the element's children, maps each child name to a number
 * through a shared lookup table, and uses a switch to store an attribute value or a sub-read
 * result on the axis. Children with more structure go to the lazily created ChartXmlReader or to
 * ReadShapeProperties. After the loop the axis line is given a default series list, and title and
 * text rotation are adjusted before the axis is returned.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartAxisWriter : ChartPartBase
{
    /// <summary>
    /// Created on the first call to Reader(), from the ozw() value at that moment, and reused for
    /// every later sub-read by this writer.
    /// </summary>
    private ChartXmlReader reader;

    public ChartAxisWriter(IBrushProvider brushProvider) : base(brushProvider)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    private ChartXmlReader Reader()
    {
        if (reader == null)
        {
            reader = new ChartXmlReader(ozw());
        }
        return reader;
    }

    public ChartAxis2 BuildChart(ChartSpec spec)
    {
        // Every element and attribute name in this method comes from PdfNamedAction.b with this
        // key, so all the calls below share it.
        int stringKey = 18;
        // ozx runs before spec.ouc() is read, and ParseAxisType throws ArgumentException for a
        // name that is not one of its four axis names, so no axis is built in that case.
        ozx(spec);
        string elementName = spec.ouc();
        DmlChartAxisType axisType = ParseAxisType(elementName);
        ChartAxis2 axis = new ChartAxis2(axisType);
        // Loops while ozu.ouk(elementName) is true, and a child with no name is handed to ozz
        // before the next pass.
        while (ozu.ouk(elementName))
        {
            string name = ozu.ouc();
            if (name == null)
            {
                ozz();
                continue;
            }
            // The name-to-index table lives in the static ActionLookupTable.auir, so it is filled
            // on the first call and reused by every later call from any instance; its indexes 0 to
            // 29 match the switch cases below.
            if (ActionLookupTable.auir == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(30);
                table.Add(PdfNamedAction.b("", stringKey), 0);
                table.Add(PdfNamedAction.b("", stringKey), 1);
                table.Add(PdfNamedAction.b("", stringKey), 2);
                table.Add(PdfNamedAction.b("", stringKey), 3);
                table.Add(PdfNamedAction.b("", stringKey), 4);
                table.Add(PdfNamedAction.b("", stringKey), 5);
                table.Add(PdfNamedAction.b("", stringKey), 6);
                table.Add(PdfNamedAction.b("", stringKey), 7);
                table.Add(PdfNamedAction.b("", stringKey), 8);
                table.Add(PdfNamedAction.b("", stringKey), 9);
                table.Add(PdfNamedAction.b("", stringKey), 10);
                table.Add(PdfNamedAction.b("", stringKey), 11);
                table.Add(PdfNamedAction.b("", stringKey), 12);
                table.Add(PdfNamedAction.b("", stringKey), 13);
                table.Add(PdfNamedAction.b("", stringKey), 14);
                table.Add(PdfNamedAction.b("", stringKey), 15);
                table.Add(PdfNamedAction.b("", stringKey), 16);
                table.Add(PdfNamedAction.b("", stringKey), 17);
                table.Add(PdfNamedAction.b("", stringKey), 18);
                table.Add(PdfNamedAction.b("", stringKey), 19);
                table.Add(PdfNamedAction.b("", stringKey), 20);
                table.Add(PdfNamedAction.b("", stringKey), 21);
                table.Add(PdfNamedAction.b("", stringKey), 22);
                table.Add(PdfNamedAction.b("", stringKey), 23);
                table.Add(PdfNamedAction.b("", stringKey), 24);
                table.Add(PdfNamedAction.b("", stringKey), 25);
                table.Add(PdfNamedAction.b("", stringKey), 26);
                table.Add(PdfNamedAction.b("", stringKey), 27);
                table.Add(PdfNamedAction.b("", stringKey), 28);
                table.Add(PdfNamedAction.b("", stringKey), 29);
                ActionLookupTable.auir = table;
            }
            int index;
            // Child names absent from the table go to ozz instead of reaching the switch.
            if (!ActionLookupTable.auir.TryGetValue(name, out index))
            {
                ozz();
                continue;
            }
            // Most cases read one attribute through ozu.oud with a name and a default of the
            // matching type: 0 for ints, 0d for doubles, true for flags, 100 for LabelScale, and
            // "" for text that a ChartEnumParser method turns into an enum value.
            switch (index)
            {
                case 0:
                    axis.TickSkip(ozu.oud(PdfNamedAction.b("", stringKey), 0));
                    break;
                case 1:
                    // Scaling is read straight into the axis's existing ScaleInfo object instead
                    // of into a new one.
                    Reader().ReadAxisScaling(ozu, axis.ScaleInfo());
                    break;
                case 2:
                    axis.HasMultiLevel(ozu.oud(PdfNamedAction.b("", stringKey), true));
                    break;
                case 3:
                    axis.Position(ChartEnumParser.ParseAxisPosition(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 4:
                    axis.MajorGridlines(ReadShapeProperties(PdfNamedAction.b("", stringKey)));
                    break;
                case 5:
                    axis.MinorGridlines(ReadShapeProperties(PdfNamedAction.b("", stringKey)));
                    break;
                case 6:
                    axis.SetAxis(Reader().ReadDataPoints(ozu));
                    break;
                case 7:
                    axis.Title(Reader().ReadNumberFormat(ozu));
                    break;
                case 8:
                    axis.MajorTickMark(ChartEnumParser.ParseTickMark(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 9:
                    axis.MinorTickMark(ChartEnumParser.ParseTickMark(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 10:
                    axis.TickLabelPosition(ChartEnumParser.ParseTickLabelPosition(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 11:
                    Reader().ReadSeriesProperties(ozu, axis.DefaultLine());
                    break;
                case 12:
                    Reader().ReadSeriesName(ozu, axis.TextMeasure());
                    break;
                case 13:
                    axis.LabelSkip(ozu.oud(PdfNamedAction.b("", stringKey), 0));
                    break;
                case 14:
                    axis.Crosses(ChartEnumParser.ParseCrosses(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 15:
                    axis.CrossesAt(ozu.oud(PdfNamedAction.b("", stringKey), 0d));
                    break;
                case 16:
                    axis.CrossBetween(ChartEnumParser.ParseCrossBetween(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 17:
                    axis.MinorUnit(ozu.oud(PdfNamedAction.b("", stringKey), 0d));
                    break;
                case 18:
                    axis.MaxValue(ozu.oud(PdfNamedAction.b("", stringKey), 0d));
                    break;
                case 19:
                    axis.Scaling(Reader().ReadTickMarks(ozu));
                    break;
                case 20:
                    axis.IsLabelVisible(ozu.oud(PdfNamedAction.b("", stringKey), true));
                    break;
                case 21:
                    axis.LabelAlignment(ChartEnumParser.ParseLabelAlignment(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 22:
                    axis.LabelScale(ozu.oud(PdfNamedAction.b("", stringKey), 100));
                    break;
                case 23:
                    axis.TickLabelOffset(ozu.oud(PdfNamedAction.b("", stringKey), 0));
                    break;
                case 24:
                    axis.TickMarkSkip(ozu.oud(PdfNamedAction.b("", stringKey), 0));
                    break;
                case 25:
                    axis.IsLabelVisible(ozu.oud(PdfNamedAction.b("", stringKey), true));
                    break;
                case 26:
                    axis.BaseTimeUnit(ChartEnumParser.ParseTimeUnit(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 27:
                    axis.MajorTimeUnit(ChartEnumParser.ParseTimeUnit(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 28:
                    axis.MinorTimeUnit(ChartEnumParser.ParseTimeUnit(ozu.oud(PdfNamedAction.b("", stringKey), "")));
                    break;
                case 29:
                    // Index 29 is the only table entry handled by ozy instead of by a setter or
                    // ozz.
                    ozy();
                    break;
                default:
                    ozz();
                    break;
            }
        }
        // After all children are read, the default line gets an empty SeriesList if ywx() is null,
        // so the cast below has a list to work with.
        if (axis.DefaultLine().ywx() == null)
        {
            axis.DefaultLine().ywx(new SeriesList());
        }
        SeriesList lines = axis.DefaultLine().ywx() as SeriesList;
        // When the list's wrz() is still null, a SeriesItemWrapper around a CssValueFactory set up
        // with one string is added as a fallback entry for the axis line.
        if (lines.wrz() == null)
        {
            CssValueFactory fill = new CssValueFactory();
            fill.ahlx(PdfNamedAction.b("", stringKey));
            (axis.DefaultLine().ywx() as SeriesList).wsa(new SeriesItemWrapper(fill));
        }
        // Rotation is applied last, after the children have had the chance to set Axis(),
        // Scaling() and TextMeasure().
        ApplyTitleRotation(axis);
        ResetTextRotation(axis);
        return axis;
    }

    /// <summary>
    /// Builds one TextBodyProperties and passes it to both title targets; it carries
    /// AngleValue.aowr(-90d) only for a vertical axis, and each target is skipped when Axis() or
    /// Scaling().ahqg() is null.
    /// </summary>
    internal static void ApplyTitleRotation(ChartAxis2 axis)
    {
        TextBodyProperties rotation = new TextBodyProperties();
        if (axis.IsVertical())
        {
            rotation.adpp(AngleValue.aowr(-90d));
        }
        if (axis.Axis() != null)
        {
            axis.Axis().ozi().aqov().adpp(rotation);
        }
        if (axis.Scaling() != null && axis.Scaling().ahqg() != null)
        {
            axis.Scaling().ahqg().ozi().aqov().adpp(rotation);
        }
    }

    /// <summary>
    /// Replaces the TextMeasure body rotation with a zero AngleValue only when AngleMath.ajsi
    /// returns true for its current angle against -1000; any other rotation is left as read.
    /// </summary>
    private static void ResetTextRotation(ChartAxis2 axis)
    {
        if (AngleMath.ajsi(axis.TextMeasure().aqov().adpz().aowp(), -1000d))
        {
            axis.TextMeasure().aqov().adpp(new AngleValue(0d));
        }
    }

    /// <summary>
    /// Reads the children of elementName into a new ShapeProperties: only a child with one
    /// particular name goes to ReadSeriesProperties, every other child goes to ozz, and with no
    /// such child the new ShapeProperties is returned untouched by ReadSeriesProperties.
    /// </summary>
    private ShapeProperties ReadShapeProperties(string elementName)
    {
        int stringKey = 5;
        ShapeProperties properties = new ShapeProperties();
        while (ozu.ouk(elementName))
        {
            string name = ozu.ouc();
            if (name != null && name == PdfNamedAction.b("", stringKey))
            {
                Reader().ReadSeriesProperties(ozu, properties);
            }
            else
            {
                ozz();
            }
        }
        return properties;
    }

    /// <summary>
    /// Checks the name against four names in turn, returning Category, Date, Series or Value; a
    /// null name or any other name falls through to an ArgumentException.
    /// </summary>
    private static DmlChartAxisType ParseAxisType(string elementName)
    {
        int stringKey = 10;
        string name = elementName;
        if (name != null)
        {
            if (name == PdfNamedAction.b("", stringKey))
            {
                return DmlChartAxisType.Category;
            }
            else if (name == PdfNamedAction.b("", stringKey))
            {
                return DmlChartAxisType.Date;
            }
            else if (name == PdfNamedAction.b("", stringKey))
            {
                return DmlChartAxisType.Series;
            }
            else if (name == PdfNamedAction.b("", stringKey))
            {
                return DmlChartAxisType.Value;
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", stringKey));
    }
}
