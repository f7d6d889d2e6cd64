/*
 * Reads one chart-axis element from an XmlStreamReader into a ChartAxis, then fills in a default
 * outline and adjusts text rotation. BuildAxis walks the axis element's children, maps each
 * child's local name through a shared lookup table to a case number, and each case either reads
 * one attribute or passes nested reading to AxisStyle or ReadChartLines. All of these read through
 * the Reader that BuildAxis sets with SetReader, so BuildAxis must run first. After the loop, a
 * missing outline or outline fill gets a default, ApplyRotation sets title and display-unit label
 * layouts, and ResetUndefinedRotation zeroes a -1000 degree text rotation.
 */
using System;
using System.Collections.Generic;

internal class AxisBuilder : ActionHandlerBase
{
    /// <summary>
    /// Cached AxisStyle, created on first use of the Style property from Context() and reused for
    /// every later read by this builder.
    /// </summary>
    private AxisStyle style;

    public AxisBuilder(ActionContext context) : base(context)
    {
    }

    /// <summary>
    /// Creates the AxisStyle on first access and returns that same instance afterwards.
    /// </summary>
    private AxisStyle Style
    {
        get
        {
            if (style == null)
            {
                style = new AxisStyle(Context());
            }
            return style;
        }
    }

    public ChartAxis BuildAxis(XmlStreamReader reader)
    {
        // Every b call in this method gets string.Empty and this same textKey.
        int textKey = 0x10;
        // Must come before the loop, because the Reader property used below, in ReadChartLines and
        // in the AxisStyle calls reads from the reader set here.
        SetReader(reader);
        // The element's own name does two jobs: it picks the axis type and it bounds the child
        // loop below.
        string axisName = reader.LocalName();
        // ParseAxisType throws ArgumentException for a name it does not match, so no ChartAxis is
        // created for an unknown element.
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType axisType = ParseAxisType(axisName);
        ChartAxis axis = new ChartAxis(axisType);

        // Each pass handles one child element, and the loop ends once ReadUntilElement returns
        // false for this axis element's name.
        while (Reader.ReadUntilElement(axisName))
        {
            string key = Reader.LocalName();
            // A child without a local name is handed to DisposeReader and not matched against the
            // table.
            if (key == null)
            {
                DisposeReader();
                continue;
            }

            // The table is built only on the first call that finds it null, then stored in the
            // static KeywordTables.LookupTable039 and shared by every later call. Its 30 entries
            // map to 0–29, one value per switch case below, and Dictionary.Add throws
            // ArgumentException if two keys are equal.
            if (KeywordTables.LookupTable039 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(30);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 5);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 7);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 8);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 9);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 10);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 11);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 12);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 13);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 14);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 15);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 16);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 17);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 18);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 19);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 20);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 21);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 22);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 23);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 24);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 25);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 26);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 27);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 28);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 29);
                KeywordTables.LookupTable039 = dictionary;
            }

            int num;
            // A child whose name is not in the table is handed to DisposeReader and skipped.
            if (!KeywordTables.LookupTable039.TryGetValue(key, out num))
            {
                DisposeReader();
                continue;
            }

            // Cases 0, 13, 22, 23 and 24 read integers; cases 2, 20 and 25 read booleans; cases
            // 15, 17 and 18 read doubles. The enum cases pass the raw attribute string, with "" as
            // the second argument, to a ChartEnumParser method. Cases 1, 6, 7, 11, 12 and 19 hand
            // the reader to AxisStyle, cases 4 and 5 read nested gridline elements, and case 29
            // calls CloseReader.
            switch (num)
            {
                case 0:
                    axis.AxisId(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0));
                    break;

                case 1:
                    // Fills the axis's existing title text-properties object in place instead of
                    // passing a new value to a setter.
                    this.Style.ReadTextRunProperties(Reader, axis.TitleTextProperties());
                    break;

                case 2:
                    axis.Deleted(Reader.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), true));
                    break;

                case 3:
                    axis.Position(ChartEnumParser.ParseAxisPosition(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 4:
                    // ReadChartLines reads until the element named by this b call ends, so the
                    // gridline children are consumed before the outer loop moves on.
                    axis.MajorGridlines(this.ReadChartLines(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey)));
                    break;

                case 5:
                    axis.MinorGridlines(this.ReadChartLines(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey)));
                    break;

                case 6:
                    axis.Title(this.Style.ReadTitle(Reader));
                    break;

                case 7:
                    axis.NumberFormat(this.Style.ReadNumberFormat(Reader));
                    break;

                case 8:
                    axis.MajorTickMark(ChartEnumParser.ParseTickMark(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 9:
                    axis.MinorTickMark(ChartEnumParser.ParseTickMark(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 10:
                    axis.TickLabelPosition(ChartEnumParser.ParseTickLabelPosition(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 11:
                    // Whatever outline this writes into ShapeProperties is what the outline check
                    // after the loop sees.
                    this.Style.ReadSpacingProperties(Reader, axis.ShapeProperties());
                    break;

                case 12:
                    this.Style.ReadTextRunProperties(Reader, axis.TextProperties());
                    break;

                case 13:
                    axis.CrossAxisId(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0));
                    break;

                case 14:
                    axis.Crosses(ChartEnumParser.ParseCrosses(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 15:
                    axis.CrossesAt(Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0.0));
                    break;

                case 16:
                    axis.CrossBetween(ChartEnumParser.ParseCrossBetween(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 17:
                    axis.MajorUnit(Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0.0));
                    break;

                case 18:
                    axis.MinorUnit(Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0.0));
                    break;

                case 19:
                    axis.DisplayUnits(this.Style.ReadDisplayUnits(Reader));
                    break;

                case 20:
                    // Cases 20 and 25 both write Auto, so the one that comes later in the document
                    // sets the final value.
                    axis.Auto(Reader.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), true));
                    break;

                case 21:
                    axis.LabelAlignment(ChartEnumParser.ParseLabelAlignment(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 22:
                    // This integer read passes 100 as its second argument, while the other integer
                    // reads pass 0.
                    axis.LabelOffset(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 100));
                    break;

                case 23:
                    axis.TickLabelSkip(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0));
                    break;

                case 24:
                    axis.TickMarkSkip(Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), 0));
                    break;

                case 25:
                    axis.Auto(Reader.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), true));
                    break;

                case 26:
                    axis.BaseTimeUnit(ChartEnumParser.ParseTimeUnit(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 27:
                    axis.MajorTimeUnit(ChartEnumParser.ParseTimeUnit(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 28:
                    axis.MinorTimeUnit(ChartEnumParser.ParseTimeUnit(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey), "")));
                    break;

                case 29:
                    // Case 29 calls CloseReader, and the loop then goes on to the next
                    // ReadUntilElement test.
                    CloseReader();
                    break;

                default:
                    DisposeReader();
                    break;
            }
        }

        // Runs after all children are read, so a default outline is added only when no child
        // supplied one.
        if (axis.ShapeProperties().Outline() == null)
        {
            axis.ShapeProperties().Outline(new LineFormat());
        }
        // The `as` cast gives null if the outline is not a LineFormat, and the FillFormat call on
        // the next line would then throw NullReferenceException.
        LineFormat content = axis.ShapeProperties().Outline() as LineFormat;
        if (content.FillFormat() == null)
        {
            // A missing outline fill becomes a HexColor whose value comes from b, wrapped in an
            // AxisWrapper.
            HexColor color = new HexColor();
            color.Value(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey));
            (axis.ShapeProperties().Outline() as LineFormat).FillFormat(new AxisWrapper(color));
        }

        // Both rotation steps run after the loop, because the title, display units and text
        // properties they touch are read by the cases above.
        ApplyRotation(axis);
        ResetUndefinedRotation(axis);
        return axis;
    }

    /// <summary>
    /// Builds one ChartLayoutOptions and gives that same object to the title and the display-unit
    /// label, skipping either one if it is absent. The -90 degree transform is set only when
    /// IsRotated is true; otherwise the options stay as newly constructed. For example, a rotated
    /// axis with a title and a display-unit label has both text bodies set to the same -90 degree
    /// options object.
    /// </summary>
    internal static void ApplyRotation(ChartAxis axis)
    {
        ChartLayoutOptions options = new ChartLayoutOptions();
        if (axis.IsRotated())
        {
            options.Set(AffineTransform.FromDegrees(-90d));
        }
        if (axis.Title() != null)
        {
            axis.Title().TextBody().Layout().Set(options);
        }
        if (axis.DisplayUnits() != null && axis.DisplayUnits().Label() != null)
        {
            axis.DisplayUnits().Label().TextBody().Layout().Set(options);
        }
    }

    /// <summary>
    /// Works only on the axis text properties, not on the title or the labels.
    /// </summary>
    private static void ResetUndefinedRotation(ChartAxis axis)
    {
        // AreClose is used instead of == because the rotation is a double; a rotation of -1000
        // degrees is replaced by new AffineTransform(0d).
        if (MathUtil2.AreClose(axis.TextProperties().Layout().Rotation().Degrees(), -1000d))
        {
            axis.TextProperties().Layout().Set(new AffineTransform(0d));
        }
    }

    /// <summary>
    /// Reads the children of elementName using the Reader that BuildAxis set. Only children whose
    /// name equals the b string are read into the ChartLines through ReadSpacingProperties; the
    /// rest go to DisposeReader. If no child matches, the method returns an empty ChartLines.
    /// </summary>
    private ChartLines ReadChartLines(string elementName)
    {
        int textKey = 4;
        ChartLines lines = new ChartLines();
        while (Reader.ReadUntilElement(elementName))
        {
            string name = Reader.LocalName();
            if (name != null && name == LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey))
            {
                this.Style.ReadSpacingProperties(Reader, lines);
            }
            else
            {
                DisposeReader();
            }
        }
        return lines;
    }

    /// <summary>
    /// Compares value against four b results in order and returns the type for the first match. A
    /// null value, or a name that matches none of them, ends in an ArgumentException whose message
    /// also comes from b.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType ParseAxisType(string value)
    {
        int textKey = 10;
        if (value != null)
        {
            if (value == LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Category;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Date;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Series;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Value;
            }
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey));
    }
}
