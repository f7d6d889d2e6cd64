/*
 * Builds a ChartAxis from the reader's current element: that element's own name picks the axis
 * type, then each child element is looked up by name in a shared 30-entry table, and its index
 * selects which attribute or nested reader fills which axis setting. Nested formats, titles and
 * properties all go through one ChartLayout2 made on first use. After the children are read, the
 * axis gets a default line and pen alignment when they are missing, a -90 degree rotation on title
 * and display-unit text if it is vertical, and a label-rotation reset.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Keeps no per-axis state, so one instance can build several axes in turn; each BuildAxis call
/// first hands its reader to Attach and then reads through ReaderSource.
/// </summary>
internal class ChartAxisBuilder : ActionBase2 {
    private ChartLayout2 layout;
    public ChartAxisBuilder(ActionContext context) : base(context) {
    }
    /// <summary>
    /// Creates the ChartLayout2 from GetContext() on first access and returns that same instance
    /// afterward, so every nested read in this builder shares it.
    /// </summary>
    private ChartLayout2 Layout {
        get {
            if (layout == null)
                layout = new ChartLayout2(GetContext());
            return layout;
        }
    }
    /// <summary>
    /// Reads one axis element and its children, then applies defaults and styling, so the returned
    /// axis has a line style on its ShapeFormat whenever Line() returns a LineStyle2.
    /// </summary>
    public ChartAxis BuildAxis(XmlReaderBase reader) {
        Attach(reader);
        string elementName = reader.CurrentLocalName();
        // Runs before any child is read, so a null or unknown element name throws
        // ArgumentException and nothing is consumed.
        DmlChartAxisType axisType = ParseAxisType(elementName);
        ChartAxis axis = new ChartAxis(axisType);
        // Each pass moves to the next element inside elementName; the loop ends when ReadToElement
        // returns false, so an element with no children yields an axis holding only its type and
        // the defaults set after the loop.
        while (ReaderSource.ReadToElement(elementName)) {
            string childName = ReaderSource.CurrentLocalName();
            int index;
            // A child with no local name cannot be looked up, so it is skipped.
            if (childName == null) {
                SkipCurrent();
                continue;
            }
            // Built once into a static field that every builder shares; keys must be distinct
            // because Dictionary.Add throws on a repeated key, and the indices 0 to 29 must line
            // up with the switch cases below.
            if (LookupTables.AxisElementIndex == null) {
                Dictionary<string, int> table = new Dictionary<string, int>(30);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 0);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 1);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 2);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 3);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 4);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 5);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 6);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 7);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 8);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 9);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 10);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 11);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 12);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 13);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 14);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 15);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 16);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 17);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 18);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 19);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 20);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 21);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 22);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 23);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 24);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 25);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 26);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 27);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 28);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("", 6), 29);
                LookupTables.AxisElementIndex = table;
            }
            // Names missing from the table are skipped rather than failing, so unknown children do
            // not stop the axis from being read.
            if (!LookupTables.AxisElementIndex.TryGetValue(childName, out index)) {
                SkipCurrent();
                continue;
            }
            switch(index)
            {
                case 0:
                    // The second argument is the fallback passed for the attribute, 0 here; the
                    // other integer cases pass 0 as well except case 22.
                    axis.SetAxisId(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 0));
                    break;
                case 1:
                    Layout.ReadFormat(ReaderSource, axis.Scaling());
                    break;
                case 2:
                    // The boolean cases pass true as their fallback, as do cases 20 and 25.
                    axis.SetDeleted(ReaderSource.GetAttributeBoolOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), true));
                    break;
                case 3:
                    // Enum-parsing cases pass an empty string as the attribute fallback, leaving
                    // the parser to decide what that maps to.
                    axis.SetProperty(EnumParsers.ParseAxisPosition(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 4:
                    // Cases 4 and 5 both read a nested line style through ReadLineStyle, each with
                    // its own element name, and store it through different setters.
                    axis.SetOption(ReadLineStyle(LanvoDex.Actions.PdfNamedAction.b("", 6)));
                    break;
                case 5:
                    axis.SetProperty(ReadLineStyle(LanvoDex.Actions.PdfNamedAction.b("", 6)));
                    break;
                case 6:
                    axis.Title(Layout.ReadTitle(ReaderSource));
                    break;
                case 7:
                    axis.SetProperty(Layout.ReadNumberFormat(ReaderSource));
                    break;
                case 8:
                    axis.SetProperty(EnumParsers.ParseTickMark(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 9:
                    axis.SetOption(EnumParsers.ParseTickMark(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 10:
                    axis.SetProperty(EnumParsers.ParseTickLabelPosition(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 11:
                    // Cases 1, 11 and 12 fill objects the axis already holds instead of passing a
                    // new value to a setter.
                    Layout.ReadProperties(ReaderSource, axis.ShapeFormat());
                    break;
                case 12:
                    Layout.ReadFormat(ReaderSource, axis.TextFormat());
                    break;
                case 13:
                    axis.SetSetting(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 0));
                    break;
                case 14:
                    axis.SetProperty(EnumParsers.ParseCrosses(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 15:
                    axis.SetSetting(ReaderSource.GetAttributeDoubleOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 0d));
                    break;
                case 16:
                    axis.SetProperty(EnumParsers.ParseCrossBetween(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 17:
                    axis.SetOption(ReaderSource.GetAttributeDoubleOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 0d));
                    break;
                case 18:
                    axis.SetProperty(ReaderSource.GetAttributeDoubleOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 0d));
                    break;
                case 19:
                    axis.SetProperty(Layout.ReadProperties(ReaderSource));
                    break;
                case 20:
                    axis.SetSetting(ReaderSource.GetAttributeBoolOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), true));
                    break;
                case 21:
                    axis.SetProperty(EnumParsers.ParseLabelAlignment(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 22:
                    // This integer case passes 100 as its fallback rather than 0.
                    axis.SetProperty(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 100));
                    break;
                case 23:
                    axis.SetOption(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 0));
                    break;
                case 24:
                    axis.SetSkip(ReaderSource.GetAttributeIntOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), 0));
                    break;
                case 25:
                    axis.SetSetting(ReaderSource.GetAttributeBoolOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), true));
                    break;
                case 26:
                    // Cases 26 to 28 all parse with ParseTimeUnit and differ only in the attribute
                    // name and the setter used.
                    axis.SetProperty(EnumParsers.ParseTimeUnit(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 27:
                    axis.SetSetting(EnumParsers.ParseTimeUnit(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 28:
                    axis.SetOption(EnumParsers.ParseTimeUnit(ReaderSource.GetAttributeOrDefault(LanvoDex.Actions.PdfNamedAction.b("", 6), "")));
                    break;
                case 29:
                    // Content of this child is discarded through SkipExtensions.
                    SkipExtensions();
                    break;
                default:
                    SkipCurrent();
                    break;
            }
        }
        // Guarantees a line exists so the Paint check below has an object to inspect; a line read
        // in case 11 is kept.
        if (axis.ShapeFormat().Line() == null)
            axis.ShapeFormat().Line(new LineStyle2());
        LineStyle2 line = axis.ShapeFormat().Line() as LineStyle2;
        // With no paint set, a label whose text comes from a fixed string is wrapped in
        // AnnotationActionWrapper and given to PenAlignment.
        if (line.Paint() == null) {
            AxisLabel label = new AxisLabel();
            label.SetText(LanvoDex.Actions.PdfNamedAction.b("", 6));
            line.PenAlignment(new AnnotationActionWrapper(label));
        }
        // Runs after the loop because the title and display units it styles are only set while
        // reading children.
        ApplyAxisStyle(axis);
        NormalizeLabelRotation(axis);
        return axis;
    }
    /// <summary>
    /// Applies one ChartStyleOptions to the title body and, when both exist, the display-unit label
    /// body; for a vertical axis the options carry a -90 degree rotation, otherwise they are
    /// applied without a rotation set.
    /// </summary>
    internal static void ApplyAxisStyle(ChartAxis axis) {
        ChartStyleOptions options = new ChartStyleOptions();
        if (axis.IsVertical())
            options.Apply(RotationAngle.FromDegrees(-90d));
        if (axis.Title() != null)
            axis.Title().TextProperties().BodyProperties().Apply(options);
        if (axis.DisplayUnits() != null && axis.DisplayUnits().Label() != null)
            axis.DisplayUnits().Label().TextProperties().BodyProperties().Apply(options);
    }
    /// <summary>
    /// Compares through AngleMath.AreEqual rather than ==; a rotation of -1000 degrees is replaced
    /// by 0, while any other value such as -45 is left as it is.
    /// </summary>
    private static void NormalizeLabelRotation(ChartAxis axis) {
        if (AngleMath.AreEqual(axis.TextFormat().BodyProperties().Rotation().Degrees(), -1000d))
            axis.TextFormat().BodyProperties().Apply(new RotationAngle(0d));
    }
    /// <summary>
    /// Reads the children of elementName into a fresh LineStyle; only the one matched child name is
    /// passed to Layout.ReadProperties and all others are skipped, so an element without that child
    /// returns a default style.
    /// </summary>
    private LineStyle ReadLineStyle(string elementName) {
        LineStyle style = new LineStyle();
        while (ReaderSource.ReadToElement(elementName)) {
            string childName = ReaderSource.CurrentLocalName();
            if (childName != null && childName == LanvoDex.Actions.PdfNamedAction.b("", 13))
                Layout.ReadProperties(ReaderSource, style);
            else
                SkipCurrent();
        }
        return style;
    }
    /// <summary>
    /// Maps the element name to one of four axis types by checking each candidate in turn; a null
    /// name falls through to the same ArgumentException as an unmatched one.
    /// </summary>
    private static DmlChartAxisType ParseAxisType(string elementName) {
        if (elementName != null) {
            if (elementName == LanvoDex.Actions.PdfNamedAction.b("", 6))
                return DmlChartAxisType.Category;
            if (elementName == LanvoDex.Actions.PdfNamedAction.b("", 6))
                return DmlChartAxisType.Date;
            if (elementName == LanvoDex.Actions.PdfNamedAction.b("", 6))
                return DmlChartAxisType.Series;
            if (elementName == LanvoDex.Actions.PdfNamedAction.b("", 6))
                return DmlChartAxisType.Value;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }
}
