/*
 * Reads chart formatting and chart data elements from an XmlStreamReader into chart model objects
 * such as ChartLegend, ChartErrorBars, DataLabels and ChartValueReference. Most reader methods
 * follow one pattern. SetReader stores the stream in the shared Reader property, and a loop calls
 * ReadUntilElement with an end name. Each child's LocalName is then either compared with names
 * from PdfNamedAction.b or mapped to a case number through a lazily built static KeywordTables
 * dictionary, and unmatched names go to DisposeReader. Nested elements are handled by calling
 * another reader method with the same Reader, so the calls recurse down the element tree and
 * return the filled object. ReadCategoryReference can also replace cached values with ones
 * produced by the context's data provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Common;


/// <summary>
/// An ActionHandlerBase whose reader methods share one Reader cursor and two lazily created
/// helpers. Private helpers never call SetReader, so they only work after a public method has set
/// Reader, and nested calls that pass Reader back in act on the caller's cursor.
/// </summary>
internal class AxisStyle : ActionHandlerBase
{
    /// <summary>
    /// Null until GetColorWriter first runs; from then on the same writer serves every fill read by
    /// this instance.
    /// </summary>
    private DmlColorSettingsWriter colorWriter;
    /// <summary>
    /// Null until GetTextReader first runs; ReadTextRunProperties and ReadDataSource then share the
    /// one ChartTextReader.
    /// </summary>
    private ChartTextReader textReader;
    public AxisStyle(ActionContext A_0) : base(A_0)
    {
    }
    /// <summary>
    /// Builds the DmlColorSettingsWriter from this.Context() on the first call and returns that
    /// same object afterwards, so its GrayMapper and TextSettings readers are reused across
    /// ReadSpacingProperties calls.
    /// </summary>
    private DmlColorSettingsWriter GetColorWriter()
    {
        if (colorWriter == null)
        {
            this.colorWriter = new DmlColorSettingsWriter(this.Context());
        }
        return this.colorWriter;
    }
    /// <summary>
    /// Builds the ChartTextReader from this.Context() on the first call only and returns the cached
    /// object on later calls.
    /// </summary>
    private ChartTextReader GetTextReader()
    {
        if (textReader == null)
        {
            textReader = new ChartTextReader(this.Context());
        }
        return textReader;
    }
    /// <summary>
    /// Fills the ChartWorkbook passed in from the children of a text-properties element. Two kinds
    /// of child are read by ChartTextReader into the workbook's existing layout and plot option
    /// objects. A third kind is read by a ReadElement overload that returns a new object, and that
    /// object is handed to AddDataTable.
    /// </summary>
    internal void ReadTextRunProperties(XmlStreamReader A_0, ChartWorkbook A_1)
    {
        string extName = null;
        // Stores A_0 as the shared Reader; the loop below and the ChartTextReader calls all read
        // from that property.
        this.SetReader(A_0);
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 12)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 12))
            {
                GetTextReader().ReadElement(Reader, A_1.get_LayoutOptions());
            }
            else if (extName == PdfNamedAction.b("", 12))
            {
                GetTextReader().ReadElement(Reader, A_1.get_PlotOptions());
            }
            else if (extName == PdfNamedAction.b("", 12))
            {
                // Unlike the two branches above, this overload returns the parsed value instead of
                // writing into an object it is given.
                A_1.AddDataTable(this.GetTextReader().ReadElement(Reader));
            }
            else
            {
                // Any other child name goes to DisposeReader and leaves A_1 unchanged.
                this.DisposeReader();
            }
        }
    }
    /// <summary>
    /// Reads fill settings into a ChartLines object. Names map to 0..14 through a static table.
    /// Cases 0 to 5 read a fill with the color writer's GrayMapper, case 6 reads one with
    /// TextSettings, and cases 7 to 14 call CloseReader without touching A_1. Each recognised fill
    /// child leads to its own SetFill call, made in document order.
    /// </summary>
    internal void ReadSpacingProperties(XmlStreamReader A_0, ChartLines A_1)
    {
        this.SetReader(A_0);
        string val;
        int val1;
        // The loop runs until ReadUntilElement returns false for the end name it is given.
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 19)))
        {
            val = Reader.LocalName();
            // Dictionary.TryGetValue throws ArgumentNullException for a null key, so a null name
            // is disposed and skipped before the lookup. Every table-driven method below repeats
            // this guard for the same reason.
            if (val == null)
            {
                this.DisposeReader();
                continue;
            }
            // The table is static, so it is built on the first call by any AxisStyle instance and
            // reused afterwards. Dictionary.Add throws ArgumentException on a repeated key, so the
            // fifteen names added must be distinct; the capacity of 15 matches the entry count.
            if (KeywordTables.LookupTable057 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(15);
                var.Add(PdfNamedAction.b("", 19), 0);
                var.Add(PdfNamedAction.b("", 19), 1);
                var.Add(PdfNamedAction.b("", 19), 2);
                var.Add(PdfNamedAction.b("", 19), 3);
                var.Add(PdfNamedAction.b("", 19), 4);
                var.Add(PdfNamedAction.b("", 19), 5);
                var.Add(PdfNamedAction.b("", 19), 6);
                var.Add(PdfNamedAction.b("", 19), 7);
                var.Add(PdfNamedAction.b("", 19), 8);
                var.Add(PdfNamedAction.b("", 19), 9);
                var.Add(PdfNamedAction.b("", 19), 10);
                var.Add(PdfNamedAction.b("", 19), 11);
                var.Add(PdfNamedAction.b("", 19), 12);
                var.Add(PdfNamedAction.b("", 19), 13);
                var.Add(PdfNamedAction.b("", 19), 14);
                KeywordTables.LookupTable057 = var;
            }
            // Names missing from the table go to DisposeReader; a found name yields the case
            // number used by the switch.
            if (!KeywordTables.LookupTable057.TryGetValue(val, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                {
                    // All six names share this branch: GrayMapper reads the fill from the current
                    // Reader and SetFill stores the result on A_1.
                    A_1.SetFill(this.GetColorWriter().GrayMapper().Read(this.Reader));
                    break;
                }
                case 6:
                {
                    // SetFill is given the TextSettings result cast to IChainable; a returned
                    // object that does not implement that interface makes the cast throw
                    // InvalidCastException.
                    A_1.SetFill((IChainable)this.GetColorWriter().TextSettings().Read(this.Reader));
                    break;
                }
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                {
                    // These eight names end reading without changing A_1's fill.
                    this.CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Reads a wrapper element whose own local name, captured before the loop, is the stop name for
    /// ReadUntilElement, so one method serves any wrapper name. The single recognised child kind is
    /// handed to ReadSpacingProperties with the same ChartLines target.
    /// </summary>
    internal void ReadShapeContainer(XmlStreamReader A_0, ChartLines A_1)
    {
        this.SetReader(A_0);
        // Read before the loop, so this is the name of the element Reader is on when the method is
        // called.
        string elementName = Reader.LocalName();
        string val = null;
        while (this.Reader.ReadUntilElement(elementName))
        {
            val = Reader.LocalName();
            if (val == PdfNamedAction.b("", 3))
            {
                ReadSpacingProperties(Reader, A_1);
            }
            else
            {
                this.DisposeReader();
            }
        }
    }
    /// <summary>
    /// Builds a ChartLegend from a legend element. Seven names map to cases 0..6: layout, entry,
    /// position, overlay, shape properties, text properties and a close name. Entries accumulate
    /// through AddEntry, one per matching child in document order, while the other cases call a
    /// single setter or reader.
    /// </summary>
    internal ChartLegend ReadDataLabelOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartLegend val = new ChartLegend();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 3)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            // Same lazy static table pattern as LookupTable057, with seven names for cases 0..6
            // and capacity 7.
            if (KeywordTables.LookupTable058 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(7);
                var.Add(PdfNamedAction.b("", 3), 0);
                var.Add(PdfNamedAction.b("", 3), 1);
                var.Add(PdfNamedAction.b("", 3), 2);
                var.Add(PdfNamedAction.b("", 3), 3);
                var.Add(PdfNamedAction.b("", 3), 4);
                var.Add(PdfNamedAction.b("", 3), 5);
                var.Add(PdfNamedAction.b("", 3), 6);
                KeywordTables.LookupTable058 = var;
            }
            if (!KeywordTables.LookupTable058.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    val.SetLayout(ReadLayoutOptions(Reader));
                    break;
                }
                case 1:
                {
                    // ReadLegendEntry does not call SetReader; it continues on the Reader set at
                    // the top of this method.
                    val.AddEntry(ReadLegendEntry());
                    break;
                }
                case 2:
                {
                    // When the position attribute is missing, ChartEnumParser.ParseLegendPosition
                    // receives the empty-string fallback.
                    val.SetPosition(ChartEnumParser.ParseLegendPosition(Reader.GetAttribute(PdfNamedAction.b("", 3), "")));
                    break;
                }
                case 3:
                {
                    // The second argument, true here, is the fallback value, so an overlay element
                    // that lacks the attribute sets overlay to true.
                    val.SetOverlay(Reader.GetAttributeBool(PdfNamedAction.b("", 3), true));
                    break;
                }
                case 4:
                {
                    ReadSpacingProperties(Reader, val.GetShapeProperties());
                    break;
                }
                case 5:
                {
                    this.ReadTextRunProperties(Reader, val.GetTextProperties());
                    break;
                }
                case 6:
                {
                    this.CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads one legend entry into a StateHolder on the Reader set by ReadDataLabelOptions. Three
    /// child kinds set a bool (fallback true), an int (fallback 0) and text properties on the
    /// holder's engine object. A fourth name calls CloseReader, and anything else is disposed.
    /// </summary>
    private StateHolder ReadLegendEntry()
    {
        StateHolder val = new StateHolder();
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 14)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 14))
            {
                val.set_IsReady(Reader.GetAttributeBool(PdfNamedAction.b("", 14), true));
            }
            else if (extName == PdfNamedAction.b("", 14))
            {
                val.set_Count(Reader.GetAttributeInt(PdfNamedAction.b("", 14), 0));
            }
            else if (extName == PdfNamedAction.b("", 14))
            {
                this.ReadTextRunProperties(Reader, val.get_Engine());
            }
            else if (extName == PdfNamedAction.b("", 14))
            {
                this.CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Collects ItemRecord objects into an ObjectStore, one per matching child in document order.
    /// Other children are disposed, and if no child matches, nothing is added before the store is
    /// returned.
    /// </summary>
    internal ObjectStore ReadDataPointOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ObjectStore val = new ObjectStore();
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 6)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 6))
            {
                // ReadItemRecord uses the Reader set just above, since it never sets one itself.
                val.Add(ReadItemRecord());
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Reads one data point record on the shared Reader. Six names map to cases 0..5: a label, an
    /// index (fallback 0), a marker, shape properties, text properties and a close name.
    /// </summary>
    private ItemRecord ReadItemRecord()
    {
        ItemRecord val = new ItemRecord();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 0)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable059 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(6);
                var.Add(PdfNamedAction.b("", 0), 0);
                var.Add(PdfNamedAction.b("", 0), 1);
                var.Add(PdfNamedAction.b("", 0), 2);
                var.Add(PdfNamedAction.b("", 0), 3);
                var.Add(PdfNamedAction.b("", 0), 4);
                var.Add(PdfNamedAction.b("", 0), 5);
                KeywordTables.LookupTable059 = var;
            }
            if (!KeywordTables.LookupTable059.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    // null is passed as the parent attributes here, whereas ReadFillOptions passes
                    // its own DataLabels attributes to the accessor.
                    val.SetLabel(ReadDataLabelAccessor(null));
                    break;
                }
                case 1:
                {
                    val.SetIndex(Reader.GetAttributeInt(PdfNamedAction.b("", 0), 0));
                    break;
                }
                case 2:
                {
                    this.ReadMarker(Reader, val.GetMarker());
                    break;
                }
                case 3:
                {
                    ReadSpacingProperties(Reader, val.GetShapeProperties());
                    break;
                }
                case 4:
                {
                    this.ReadTextRunProperties(Reader, val.GetTextProperties());
                    break;
                }
                case 5:
                {
                    this.CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads six settings into a LayoutLimits, each with its own fallback: 100 for MaxWidth and
    /// MaxHeight, 30 for Threshold, true for IsEnabled, and 0 for Rotation and Angle. A child whose
    /// attribute is missing therefore still sets its field, for example a threshold element without
    /// the attribute sets Threshold to 30.
    /// </summary>
    internal LayoutLimits ReadAxisOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        LayoutLimits val = new LayoutLimits();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 3)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable060 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(7);
                var.Add(PdfNamedAction.b("", 3), 0);
                var.Add(PdfNamedAction.b("", 3), 1);
                var.Add(PdfNamedAction.b("", 3), 2);
                var.Add(PdfNamedAction.b("", 3), 3);
                var.Add(PdfNamedAction.b("", 3), 4);
                var.Add(PdfNamedAction.b("", 3), 5);
                var.Add(PdfNamedAction.b("", 3), 6);
                KeywordTables.LookupTable060 = var;
            }
            if (!KeywordTables.LookupTable060.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    val.set_MaxWidth(Reader.GetAttributeInt(PdfNamedAction.b("", 3), 100));
                    break;
                }
                case 1:
                {
                    val.set_MaxHeight(Reader.GetAttributeInt(PdfNamedAction.b("", 3), 100));
                    break;
                }
                case 2:
                {
                    val.set_Threshold(Reader.GetAttributeInt(PdfNamedAction.b("", 3), 30));
                    break;
                }
                case 3:
                {
                    val.set_IsEnabled(Reader.GetAttributeBool(PdfNamedAction.b("", 3), true));
                    break;
                }
                case 4:
                {
                    val.set_Rotation(Reader.GetAttributeInt(PdfNamedAction.b("", 3), 0));
                    break;
                }
                case 5:
                {
                    val.set_Angle(Reader.GetAttributeInt(PdfNamedAction.b("", 3), 0));
                    break;
                }
                case 6:
                {
                    this.CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads up to five boolean flags into a FlagHolder, each with true as its fallback. A flag
    /// whose child never appears is left at the value FlagHolder's constructor gave it. The loop
    /// has no close branch and runs until ReadUntilElement returns false.
    /// </summary>
    internal FlagHolder ReadMarkerOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        FlagHolder val = new FlagHolder();
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 18)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 18))
            {
                val.Active(Reader.GetAttributeBool(PdfNamedAction.b("", 18), true));
            }
            else if (extName == PdfNamedAction.b("", 18))
            {
                val.Ready(Reader.GetAttributeBool(PdfNamedAction.b("", 18), true));
            }
            else if (extName == PdfNamedAction.b("", 18))
            {
                val.Dirty(Reader.GetAttributeBool(PdfNamedAction.b("", 18), true));
            }
            else if (extName == PdfNamedAction.b("", 18))
            {
                val.Locked(Reader.GetAttributeBool(PdfNamedAction.b("", 18), true));
            }
            else if (extName == PdfNamedAction.b("", 18))
            {
                val.Hidden(Reader.GetAttributeBool(PdfNamedAction.b("", 18), true));
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Reads an index (fallback 0) and the text content of a child into a ChartTextEntry. When
    /// several text children appear, SetText is called for each in document order.
    /// </summary>
    internal ChartTextEntry ReadTextValue(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartTextEntry val = new ChartTextEntry();
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 18)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 18))
            {
                val.SetIndex(Reader.GetAttributeInt(PdfNamedAction.b("", 18), 0));
            }
            else if (extName == PdfNamedAction.b("", 18))
            {
                val.SetText(Reader.ReadText());
            }
            else if (extName == PdfNamedAction.b("", 18))
            {
                this.CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Reads up/down bar settings into A_1, which is marked enabled before any child is read, so
    /// even an element with no children leaves it enabled. Two child kinds go through
    /// ReadShapeContainer into the down and up bar ChartLines, and the gap width falls back to 150
    /// when its attribute is missing.
    /// </summary>
    internal void ReadAttributeValue(XmlStreamReader A_0, ChartAttributeValue A_1)
    {
        this.SetReader(A_0);
        A_1.SetEnabled(true);
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 8)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 8))
            {
                this.ReadShapeContainer(Reader, A_1.GetDownBars());
            }
            else if (extName == PdfNamedAction.b("", 8))
            {
                A_1.SetGapWidth(Reader.GetAttributeInt(PdfNamedAction.b("", 8), 150));
            }
            else if (extName == PdfNamedAction.b("", 8))
            {
                this.ReadShapeContainer(Reader, A_1.GetUpBars());
            }
            else if (extName == PdfNamedAction.b("", 8))
            {
                this.CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
    }
    /// <summary>
    /// Returns the int attribute of every matching child in document order, using 0 for a child
    /// that lacks the attribute. For example, three children carrying 4, nothing and 7 give {4, 0,
    /// 7}.
    /// </summary>
    internal int[] ReadIntegerList(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        IntList val = IntList.CreateAllocated();
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 12)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 12))
            {
                val.Add(Reader.GetAttributeInt(PdfNamedAction.b("", 12), 0));
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val.ToArray();
    }
    /// <summary>
    /// Adds one band format to A_1 for each matching child by calling ReadBandFormat on the same
    /// Reader.
    /// </summary>
    internal void ReadBandFormats(XmlStreamReader A_0, BandFormatList A_1)
    {
        this.SetReader(A_0);
        string val = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 18)))
        {
            val = Reader.LocalName();
            if (val == PdfNamedAction.b("", 18))
            {
                this.ReadBandFormat(A_1);
            }
            else
            {
                this.DisposeReader();
            }
        }
    }
    /// <summary>
    /// Reads an index and fill into locals and adds them to A_0 only after the loop, so each call
    /// adds exactly one entry. An element with no recognised child adds index 0 with a new unfilled
    /// ChartLines. If the index child repeats, the last value read is the one added.
    /// </summary>
    private void ReadBandFormat(BandFormatList A_0)
    {
        int val1 = 0;
        ChartLines val2 = new ChartLines();
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 4)))
        {
            string var = Reader.LocalName();
            if (var == PdfNamedAction.b("", 4))
            {
                val1 = Reader.GetAttributeInt(PdfNamedAction.b("", 4), 0);
            }
            else if (var == PdfNamedAction.b("", 4))
            {
                ReadSpacingProperties(Reader, val2);
            }
            else
            {
                this.DisposeReader();
            }
        }
        A_0.Add(val1, val2);
    }
    /// <summary>
    /// Reads four border, key and outline booleans (fallback true) plus shape and text properties
    /// into a ChartFrame. It uses LookupTable061, whose six names map to cases 0..5.
    /// </summary>
    internal ChartFrame ReadTrendlineOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartFrame val = new ChartFrame();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 12)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable061 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(6);
                var.Add(PdfNamedAction.b("", 12), 0);
                var.Add(PdfNamedAction.b("", 12), 1);
                var.Add(PdfNamedAction.b("", 12), 2);
                var.Add(PdfNamedAction.b("", 12), 3);
                var.Add(PdfNamedAction.b("", 12), 4);
                var.Add(PdfNamedAction.b("", 12), 5);
                KeywordTables.LookupTable061 = var;
            }
            if (!KeywordTables.LookupTable061.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    val.SetShowHorizontalBorder(Reader.GetAttributeBool(PdfNamedAction.b("", 12), true));
                    break;
                }
                case 1:
                {
                    val.SetShowKeys(Reader.GetAttributeBool(PdfNamedAction.b("", 12), true));
                    break;
                }
                case 2:
                {
                    val.SetShowOutline(Reader.GetAttributeBool(PdfNamedAction.b("", 12), true));
                    break;
                }
                case 3:
                {
                    val.SetShowVerticalBorder(Reader.GetAttributeBool(PdfNamedAction.b("", 12), true));
                    break;
                }
                case 4:
                {
                    this.ReadSpacingProperties(Reader, val.GetShapeProperties());
                    break;
                }
                case 5:
                {
                    this.ReadTextRunProperties(Reader, val.GetTextProperties());
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads into a ServiceContext, stopping on the element's own local name captured before the
    /// loop. The recognised children are an int (fallback 0), picture options from
    /// ReadPictureOptions, and fill settings into the session ChartLines.
    /// </summary>
    internal ServiceContext ReadErrorBarOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        string elementName = Reader.LocalName();
        ServiceContext val = new ServiceContext();
        string extName = null;
        while (Reader.ReadUntilElement(elementName))
        {
            extName = this.Reader.LocalName();
            if (extName == PdfNamedAction.b("", 8))
            {
                val.SetRetryCount(Reader.GetAttributeInt(PdfNamedAction.b("", 8), 0));
            }
            else if (extName == PdfNamedAction.b("", 8))
            {
                val.SetListener(ReadPictureOptions(Reader));
            }
            else if (extName == PdfNamedAction.b("", 8))
            {
                ReadSpacingProperties(Reader, val.GetSession());
            }
            else if (extName == PdfNamedAction.b("", 8))
            {
                this.CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Reads a title-like element into a ChartElement through LookupTable062. Text comes from
    /// ReadDataSource, text properties from ReadTextRunProperties and layout from
    /// ReadLayoutOptions.
    /// </summary>
    internal ChartElement ReadChartElement(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartElement val = new ChartElement();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 19)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable062 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(6);
                var.Add(PdfNamedAction.b("", 19), 0);
                var.Add(PdfNamedAction.b("", 19), 1);
                var.Add(PdfNamedAction.b("", 19), 2);
                var.Add(PdfNamedAction.b("", 19), 3);
                var.Add(PdfNamedAction.b("", 19), 4);
                var.Add(PdfNamedAction.b("", 19), 5);
                KeywordTables.LookupTable062 = var;
            }
            if (!KeywordTables.LookupTable062.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    val.SetLayout(this.ReadLayoutOptions(this.Reader));
                    break;
                }
                case 1:
                {
                    val.SetOverlay(Reader.GetAttributeBool(PdfNamedAction.b("", 19), true));
                    break;
                }
                case 2:
                {
                    // A new ChartLines is installed before ReadSpacingProperties fills it, so each
                    // shape-properties child starts from a fresh object.
                    val.SetShapeProperties(new ChartLines());
                    ReadSpacingProperties(Reader, val.GetShapeProperties());
                    break;
                }
                case 3:
                {
                    val.SetText(ReadDataSource(Reader));
                    break;
                }
                case 4:
                {
                    this.ReadTextRunProperties(Reader, val.GetTextProperties());
                    break;
                }
                case 5:
                {
                    this.CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads a number format from values on the current element. MoveToNextElement steps through
    /// them, and Reader.Value and ValueAsBool supply the format code and the source-linked flag.
    /// Unknown names go to DisposeContext rather than DisposeReader, and no child-element loop
    /// follows.
    /// </summary>
    internal NumberFormat2 ReadNumberFormat(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        NumberFormat2 val = new NumberFormat2();
        while (Reader.MoveToNextElement())
        {
            string extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 18))
            {
                val.SetFormatCode(Reader.Value());
            }
            else if (extName == PdfNamedAction.b("", 18))
            {
                val.SetSourceLinked(Reader.ValueAsBool());
            }
            else
            {
                DisposeContext();
            }
        }
        return val;
    }
    /// <summary>
    /// Writes scale values straight into the caller's ChartAxisScale: three doubles with fallback
    /// 0, and an orientation parsed by ChartEnumParser from an attribute with its own fallback
    /// name. Children that are not listed leave A_1 unchanged.
    /// </summary>
    internal void ReadAxisScale(XmlStreamReader A_0, ChartAxisScale A_1)
    {
        this.SetReader(A_0);
        string val = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 14)))
        {
            val = Reader.LocalName();
            if (val == PdfNamedAction.b("", 14))
            {
                A_1.SetScaleValue(Reader.GetAttributeDouble(PdfNamedAction.b("", 14), 0d));
            }
            else if (val == PdfNamedAction.b("", 14))
            {
                A_1.SetMinorUnit(Reader.GetAttributeDouble(PdfNamedAction.b("", 14), 0d));
            }
            else if (val == PdfNamedAction.b("", 14))
            {
                A_1.SetMajorUnit(Reader.GetAttributeDouble(PdfNamedAction.b("", 14), 0d));
            }
            else if (val == PdfNamedAction.b("", 14))
            {
                A_1.SetOrientation(ChartEnumParser.ParseOrientation(Reader.GetAttribute(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14))));
            }
            else if (val == PdfNamedAction.b("", 14))
            {
                this.CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
    }
    /// <summary>
    /// Reads display unit, display factor (fallback 0) and an optional title into a ChartAxisLabel.
    /// The title is null when its element yields no children; see ReadTitleFlag.
    /// </summary>
    internal ChartAxisLabel ReadAxisLabel(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartAxisLabel val = new ChartAxisLabel();
        string extName = null;
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 3)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 3))
            {
                val.SetDisplayUnit(ChartEnumParser.ParseBuiltInUnit(Reader.GetAttribute(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3))));
            }
            else if (extName == PdfNamedAction.b("", 3))
            {
                val.SetDisplayFactor(Reader.GetAttributeDouble(PdfNamedAction.b("", 3), 0d));
            }
            else if (extName == PdfNamedAction.b("", 3))
            {
                val.SetTitle(this.ReadTitleFlag());
            }
            else if (extName == PdfNamedAction.b("", 3))
            {
                this.CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Reads a title into a DisabledFlag and returns null when the element gave nothing to read.
    /// flag starts true and is cleared on the first loop pass, so it stays true only if
    /// ReadUntilElement returned false at once. Any child, even an unrecognised one that is
    /// disposed, makes the method return the object.
    /// </summary>
    private DisabledFlag ReadTitleFlag()
    {
        DisabledFlag val = new DisabledFlag();
        bool flag = true;
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 11)))
        {
            flag = false;
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 11))
            {
                val.SetLayout(ReadLayoutOptions(Reader));
            }
            else if (extName == PdfNamedAction.b("", 11))
            {
                this.ReadSpacingProperties(Reader, val.GetShapeProperties());
            }
            else if (extName == PdfNamedAction.b("", 11))
            {
                val.SetText(this.ReadDataSource(Reader));
            }
            else if (extName == PdfNamedAction.b("", 11))
            {
                ReadTextRunProperties(Reader, val.GetTextProperties());
            }
            else
            {
                this.DisposeReader();
            }
        }
        if (flag)
        {
            return null;
        }
        return val;
    }
    /// <summary>
    /// Returns null unless a recognised layout child appears. Each such child creates a new
    /// DataLabelLayout filled by ReadManualLayout, so when two appear only the second is returned.
    /// </summary>
    internal DataLabelLayout ReadLayoutOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        DataLabelLayout val = null;
        string extName = null;
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 15)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 15))
            {
                val = new DataLabelLayout();
                this.ReadManualLayout(val);
            }
            else if (extName == PdfNamedAction.b("", 15))
            {
                CloseReader();
            }
            else
            {
                DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Fills A_0 from up to ten names mapped through LookupTable063, reading from the Reader set by
    /// ReadLayoutOptions. Cases 0 to 3 read doubles with fallback 0. Cases 4 to 8 instead parse an
    /// attribute with ChartEnumParser and pass the result to the setter overloads as written. Case
    /// 9 calls CloseReader.
    /// </summary>
    private void ReadManualLayout(DataLabelLayout A_0)
    {
        string extName = null;
        int val = default;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 15)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable063 == null)
            {
                // Ten distinct names for cases 0..9; Dictionary.Add would throw on a duplicate.
                Dictionary<string, int> var = new Dictionary<string, int>(10);
                var.Add(PdfNamedAction.b("", 15), 0);
                var.Add(PdfNamedAction.b("", 15), 1);
                var.Add(PdfNamedAction.b("", 15), 2);
                var.Add(PdfNamedAction.b("", 15), 3);
                var.Add(PdfNamedAction.b("", 15), 4);
                var.Add(PdfNamedAction.b("", 15), 5);
                var.Add(PdfNamedAction.b("", 15), 6);
                var.Add(PdfNamedAction.b("", 15), 7);
                var.Add(PdfNamedAction.b("", 15), 8);
                var.Add(PdfNamedAction.b("", 15), 9);
                KeywordTables.LookupTable063 = var;
            }
            if (!KeywordTables.LookupTable063.TryGetValue(extName, out val))
            {
                this.DisposeReader();
                continue;
            }
            switch (val)
            {
                case 0:
                {
                    A_0.SetHeight(Reader.GetAttributeDouble(PdfNamedAction.b("", 15), 0d));
                    break;
                }
                case 1:
                {
                    A_0.SetWidth(Reader.GetAttributeDouble(PdfNamedAction.b("", 15), 0d));
                    break;
                }
                case 2:
                {
                    A_0.SetLeft(Reader.GetAttributeDouble(PdfNamedAction.b("", 15), 0d));
                    break;
                }
                case 3:
                {
                    A_0.SetTop(Reader.GetAttributeDouble(PdfNamedAction.b("", 15), 0d));
                    break;
                }
                case 4:
                {
                    A_0.SetLeft(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15))));
                    break;
                }
                case 5:
                {
                    A_0.SetHeight(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15))));
                    break;
                }
                case 6:
                {
                    A_0.SetWidth(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15))));
                    break;
                }
                case 7:
                {
                    A_0.SetTop(ChartEnumParser.ParseLayoutMode(Reader.GetAttribute(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15))));
                    break;
                }
                case 8:
                {
                    A_0.SetLeft(ChartEnumParser.ParseLayoutTarget(Reader.GetAttribute(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15))));
                    break;
                }
                case 9:
                {
                    CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Reads chart text into a ChartDataSource from three child kinds: rich text, plain text and a
    /// formula reference resolved by ReadCategoryReference. Other names are disposed and one name
    /// calls CloseReader.
    /// </summary>
    internal ChartDataSource ReadDataSource(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartDataSource val = new ChartDataSource();
        string extName = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 19)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 19))
            {
                // A new ITextShape is installed first because the ChartTextReader overload below
                // fills the object it is given; the third argument passes a name from
                // PdfNamedAction.b.
                val.SetRichText(new ITextShape());
                GetTextReader().ReadElement(Reader, val.GetRichText(), PdfNamedAction.b("", 19));
            }
            else if (extName == PdfNamedAction.b("", 19))
            {
                val.SetValue(Reader.ReadText());
            }
            else if (extName == PdfNamedAction.b("", 19))
            {
                val.SetReference(this.ReadCategoryReference(this.Reader));
            }
            else if (extName == PdfNamedAction.b("", 19))
            {
                CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val;
    }
    /// <summary>
    /// Reads a reference element whose own name both stops the loop and selects the value type
    /// through ParseValueType. After it reads the formula text and any cached values, it may
    /// replace the cached ChartValueReference with one that the context's ChartValueResolver builds
    /// from the formula.
    /// </summary>
    internal LabelItem ReadCategoryReference(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        string elementName = Reader.LocalName();
        LabelItem val = new LabelItem();
        // The value type comes from the element's name; a name ParseValueType does not list gives
        // DmlChartValueType.None.
        val.set_Style(new ChartValueReference(ParseValueType(elementName), true));
        string extName = null;
        while (this.Reader.ReadUntilElement(elementName))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 3))
            {
                val.set_Text(Reader.ReadText());
            }
            else if (extName == PdfNamedAction.b("", 3))
            {
                // This branch and the next read their caches into the same Style reference, whose
                // value type was fixed above.
                this.ReadValueCache(Reader, val.get_Style());
            }
            else if (extName == PdfNamedAction.b("", 3))
            {
                this.ReadValueCache(Reader, val.get_Style());
            }
            else if (extName == PdfNamedAction.b("", 3))
            {
                ReadValueReference(Reader, val.get_Style());
            }
            else if (extName == PdfNamedAction.b("", 3))
            {
                CloseReader();
            }
            else
            {
                this.DisposeReader();
            }
        }
        // Resolution is tried only when the cache is empty or holds a single point whose value
        // equals a name from PdfNamedAction.b. Two or more cached points, or one point with any
        // other value, return the element as read.
        int count = val.get_Style().GetPoints().Count();
        if (count != 0)
        {
            if (count != 1)
            {
                return val;
            }
            // With exactly one point, the cursor is advanced once to reach it; the point is cast
            // to DataPoint and its value compared with Equals.
            ElementStore2.ElementStoreCursor cursor = val.get_Style().GetPoints().GetCursor();
            cursor.MoveNext();
            DataPoint first = (DataPoint)cursor.Current();
            if (!first.GetValue().Equals(PdfNamedAction.b("", 3)))
            {
                return val;
            }
        }
        // When the data provider is not a ChartValueResolver, the cached values are kept.
        ChartValueResolver resolver = this.Context().GetDataProvider() as ChartValueResolver;
        if (resolver == null)
        {
            return val;
        }
        string formula = val.get_Text();
        // Every occurrence of a name from PdfNamedAction.b is removed from the formula before the
        // first Resolve attempt.
        formula = formula.Replace(PdfNamedAction.b("", 3), "");
        ChartValueReference resolved = resolver.Resolve(formula);
        if (resolved == null)
        {
            // For the second attempt the part after '!' is rewritten character by character.
            // Letters are copied, a name from PdfNamedAction.b is inserted before each run of
            // digits and before each ':', and any other character is dropped. With K for that
            // inserted name, "$A$1:$B$2" becomes "A K 1 K : B K 2" after the builder's starting
            // text.
            StringBuilder address = new StringBuilder(PdfNamedAction.b("", 3));
            string[] parts = formula.Split(new char[] { '!' });
            // Only a formula with exactly one '!' is retried; "A1" splits into one part and
            // "a!b!c" into three, and both keep the null first result.
            if (parts.Length == 2)
            {
                string sheetName = parts[0];
                char[] chars = parts[1].ToCharArray();
                bool inDigits = false;
                for (int i = 0; i < chars.Length; i++)
                {
                    char ch = chars[i];
                    if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
                    {
                        address.Append(ch);
                        inDigits = false;
                    }
                    else if (ch >= '0' && ch <= '9')
                    {
                        // inDigits marks the start of a digit run, so "12" gets one inserted name
                        // before '1' and none before '2'; a letter or ':' resets it.
                        if (!inDigits)
                        {
                            address.Append(PdfNamedAction.b("", 3));
                        }
                        address.Append(ch);
                        inDigits = true;
                    }
                    else if (ch == ':')
                    {
                        address.Append(PdfNamedAction.b("", 3));
                        address.Append(ch);
                        inDigits = false;
                    }
                }
                // The retry joins the sheet name, a name from PdfNamedAction.b and the rewritten
                // address. If parts[1] has no letters, digits or ':', the address is only the
                // builder's starting text.
                resolved = resolver.Resolve(sheetName + PdfNamedAction.b("", 3) + address.ToString());
            }
        }
        // If the second attempt also fails, the element is returned as read.
        if (resolved == null)
        {
            return val;
        }
        // The resolved ChartValueReference replaces the one created from the element name,
        // including any points read above.
        val.set_Style(resolved);
        return val;
    }
    /// <summary>
    /// Maps a reference element name to a DmlChartValueType. null and any unmatched name give None;
    /// three names from PdfNamedAction.b give MultiLvlString, Numeric or String, checked in that
    /// order.
    /// </summary>
    private static DmlChartValueType ParseValueType(string val)
    {
        string var = val;
        if (var == null)
        {
            return DmlChartValueType.None;
        }
        else if (var == PdfNamedAction.b("", 1))
        {
            return DmlChartValueType.MultiLvlString;
        }
        else if (var == PdfNamedAction.b("", 1))
        {
            return DmlChartValueType.Numeric;
        }
        else if (var == PdfNamedAction.b("", 1))
        {
            return DmlChartValueType.String;
        }
        else
        {
            return DmlChartValueType.None;
        }
    }
    /// <summary>
    /// Reads a multi-level cache: a point count (fallback 0) and level elements, each handed to
    /// ReadStringCache on the same Reader with the same A_1.
    /// </summary>
    internal void ReadValueReference(XmlStreamReader A_0, ChartValueReference A_1)
    {
        this.SetReader(A_0);
        string extName = null;
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 17)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 17))
            {
                A_1.SetPointCount(Reader.GetAttributeInt(PdfNamedAction.b("", 17), 0));
            }
            else if (extName == PdfNamedAction.b("", 17))
            {
                this.ReadStringCache(A_1);
            }
            else if (extName == PdfNamedAction.b("", 17))
            {
                CloseReader();
            }
            else
            {
                DisposeReader();
            }
        }
    }
    /// <summary>
    /// Merges string points into A_0 by index. Each point is read as a String DataPoint; the
    /// PointCacheEntry stored at its index is reused, or created and stored if absent, and the
    /// value is appended. Two points with index 0 and values "a" and "b", even from different
    /// levels, end up in one entry holding both.
    /// </summary>
    private void ReadStringCache(ChartValueReference A_0)
    {
        DataPoint k = default;
        PointCacheEntry l = default;
        string extName = default;
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 14)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 14))
            {
                k = this.ReadDataPoint(Reader, DmlChartValueType.String);
                // Any point already stored at an index read here must be a PointCacheEntry, as
                // this cast requires.
                l = (PointCacheEntry)A_0.GetPoints().Get(k.GetIndex());
                if (l == null)
                {
                    l = new PointCacheEntry(k.GetIndex());
                    A_0.GetPoints().Set(k.GetIndex(), l);
                }
                l.AddValue(k.GetValue());
            }
            else
            {
                DisposeReader();
            }
        }
    }
    /// <summary>
    /// Reads a value cache into A_1, stopping on the element's own name. It reads format code text,
    /// a point count (fallback 0) and one DataPoint per point child, typed by A_1's value type. For
    /// numeric references it then calls Prepare and copies the reference-wide format code to each
    /// point that has none of its own.
    /// </summary>
    internal void ReadValueCache(XmlStreamReader A_0, ChartValueReference A_1)
    {
        this.SetReader(A_0);
        string elementName = Reader.LocalName();
        string extName = null;
        while (Reader.ReadUntilElement(elementName))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 14))
            {
                A_1.SetFormatCode(Reader.ReadText());
            }
            else if (extName == PdfNamedAction.b("", 14))
            {
                A_1.SetPointCount(Reader.GetAttributeInt(PdfNamedAction.b("", 14), 0));
            }
            else if (extName == PdfNamedAction.b("", 14))
            {
                // Each point is typed by A_1.GetValueType(), which the caller set when it created
                // A_1.
                A_1.AddPoint(this.ReadDataPoint(Reader, A_1.GetValueType()));
            }
            else if (extName == PdfNamedAction.b("", 14))
            {
                CloseReader();
            }
            else
            {
                DisposeReader();
            }
        }
        // Only numeric caches get the format-code pass; other caches return straight after
        // reading.
        if (A_1.GetValueType() != DmlChartValueType.Numeric)
        {
            return;
        }
        // Prepare runs on A_1 before its points are enumerated.
        A_1.Prepare();
        // Manual enumeration equivalent to foreach: the finally block disposes the enumerator when
        // it implements IDisposable, even if a cast or setter throws.
        IEnumerator val = A_1.GetPoints().Values().GetEnumerator();
        try
        {
            while (val.MoveNext())
            {
                // ReadDataPoint returns DataValue for every type other than String, which this
                // cast relies on.
                DataValue val1 = (DataValue)val.Current;
                // A point keeps its own format code when GeneralUtils.HasText accepts it;
                // otherwise it takes A_1's code, so a point read with no code inherits the
                // cache-wide one.
                if (!GeneralUtils.HasText(val1.GetFormatCode()))
                {
                    val1.SetFormatCode(A_1.GetFormatCode());
                }
            }
        }
        finally
        {
            IDisposable disposable = val as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
    /// <summary>
    /// Builds one point. The first loop reads the index (ValueAsInt) and format code from values
    /// reached with MoveToNextElement, and the second loop reads the text of the value child. A
    /// String type yields StringDataPoint(index, text). Any other type parses the text with
    /// NumberFormatter2.ParseNumber into a DataValue that also carries the format code.
    /// </summary>
    internal DataPoint ReadDataPoint(XmlStreamReader A_0, DmlChartValueType A_1)
    {
        string extName = null;
        int val1 = 0;
        string val3 = null;
        string val4 = null;
        this.SetReader(A_0);
        // The index stays 0 and the format code null when these values are absent.
        while (Reader.MoveToNextElement())
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 6))
            {
                val1 = Reader.ValueAsInt();
            }
            else if (extName == PdfNamedAction.b("", 6))
            {
                val4 = Reader.Value();
            }
            else
            {
                DisposeContext();
            }
        }
        // Runs after the first loop; if several value children appear, the last text read is used.
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 6)))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 6))
            {
                val3 = Reader.ReadText();
            }
            else
            {
                DisposeReader();
            }
        }
        if (A_1 == DmlChartValueType.String)
        {
            return new StringDataPoint(val1, val3);
        }
        double val2 = NumberFormatter2.ParseNumber(val3);
        return new DataValue(val1, val2, val4);
    }
    /// <summary>
    /// Reads per-point formatting into an AngleRange through LookupTable064. The values read are
    /// bubble 3D and invert-if-negative flags (fallback true), explosion and index (fallback 0), a
    /// marker, picture options and shape properties. Case 7 calls CloseReader.
    /// </summary>
    internal AngleRange ReadLegendOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        AngleRange val = new AngleRange();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 17)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable064 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(8);
                var.Add(PdfNamedAction.b("", 17), 0);
                var.Add(PdfNamedAction.b("", 17), 1);
                var.Add(PdfNamedAction.b("", 17), 2);
                var.Add(PdfNamedAction.b("", 17), 3);
                var.Add(PdfNamedAction.b("", 17), 4);
                var.Add(PdfNamedAction.b("", 17), 5);
                var.Add(PdfNamedAction.b("", 17), 6);
                var.Add(PdfNamedAction.b("", 17), 7);
                KeywordTables.LookupTable064 = var;
            }
            if (!KeywordTables.LookupTable064.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    val.SetBubble3D(Reader.GetAttributeBool(PdfNamedAction.b("2udLbxs~wts{G|}r~GjCw${{LSwrtrZwvsBs|vm~yLtcoz|~HrutvtG{{rLzrsErjw|Z{vtw|vm~M~", 17), true));
                    break;
                }
                case 1:
                {
                    val.SetExplosion(Reader.GetAttributeInt(PdfNamedAction.b("2udLbxs~wts{G|}r~GjCw${{LSwrtrZwvsBs|vm~yLtcoz|~HrutvtG{{rLzrsErjw|Z{vtw|vm~M~", 17), 0));
                    break;
                }
                case 2:
                {
                    val.SetIndex(Reader.GetAttributeInt(PdfNamedAction.b("2udLbxs~wts{G|}r~GjCw${{LSwrtrZwvsBs|vm~yLtcoz|~HrutvtG{{rLzrsErjw|Z{vtw|vm~M~", 17), 0));
                    break;
                }
                case 3:
                {
                    val.SetInvertIfNegative(Reader.GetAttributeBool(PdfNamedAction.b("2udLbxs~wts{G|}r~GjCw${{LSwrtrZwvsBs|vm~yLtcoz|~HrutvtG{{rLzrsErjw|Z{vtw|vm~M~", 17), true));
                    break;
                }
                case 4:
                {
                    this.ReadMarker(Reader, val.GetMarker());
                    break;
                }
                case 5:
                {
                    val.SetPictureOptions(ReadPictureOptions(Reader));
                    break;
                }
                case 6:
                {
                    ReadSpacingProperties(Reader, val.GetShapeProperties());
                    break;
                }
                case 7:
                {
                    this.CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads picture settings into a ChartPictureOptions: three flags with fallback true, a format
    /// parsed by ChartEnumParser from an attribute with a fallback name, and a scale double with
    /// fallback 0. The loop has no close branch.
    /// </summary>
    internal ChartPictureOptions ReadPictureOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartPictureOptions val1 = new ChartPictureOptions();
        string val = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 9)))
        {
            val = Reader.LocalName();
            if (val == PdfNamedAction.b("", 9))
            {
                val1.SetIsSmoothed(Reader.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (val == PdfNamedAction.b("", 9))
            {
                val1.SetIsVisible(Reader.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (val == PdfNamedAction.b("", 9))
            {
                val1.SetIsLocked(Reader.GetAttributeBool(PdfNamedAction.b("", 9), true));
            }
            else if (val == PdfNamedAction.b("", 9))
            {
                val1.SetPictureFormat(ChartEnumParser.ParsePictureFormat(Reader.GetAttribute(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9))));
            }
            else if (val == PdfNamedAction.b("", 9))
            {
                val1.SetPictureScale(Reader.GetAttributeDouble(PdfNamedAction.b("", 9), 0d));
            }
            else
            {
                this.DisposeReader();
            }
        }
        return val1;
    }
    /// <summary>
    /// Reads marker size (fallback 5), fill properties into A_1.Shape() and a style. The style
    /// attribute is read with a fallback name, and one particular value is swapped for another name
    /// before ChartEnumParser.ParseMarkerStyle sees it, so those two values parse alike.
    /// </summary>
    internal void ReadMarker(XmlStreamReader A_0, SeriesMarker A_1)
    {
        this.SetReader(A_0);
        string val = null;
        string val1 = null;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 14)))
        {
            val1 = Reader.LocalName();
            if (val1 == PdfNamedAction.b("", 14))
            {
                A_1.Size(Reader.GetAttributeInt(PdfNamedAction.b("", 14), 5));
            }
            else if (val1 == PdfNamedAction.b("", 14))
            {
                ReadSpacingProperties(Reader, A_1.Shape());
            }
            else if (val1 == PdfNamedAction.b("", 14))
            {
                val = Reader.GetAttribute(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));
                if (val.Equals(PdfNamedAction.b("", 14)))
                {
                    val = PdfNamedAction.b("", 14);
                }
                A_1.Style(ChartEnumParser.ParseMarkerStyle(val));
            }
            else if (val1 == PdfNamedAction.b("", 14))
            {
                CloseReader();
            }
            else
            {
                DisposeReader();
            }
        }
    }
    /// <summary>
    /// Reads a data-label collection through LookupTable065. Fifteen names (cases 0..14) are
    /// collection-wide settings that ReadDataLabelAttribute writes into val.GetAttributes(). Case
    /// 15 reads a single label whose accessor is created with those same attributes and added with
    /// AddLabel.
    /// </summary>
    internal DataLabels ReadFillOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        DataLabels val = new DataLabels();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 2)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable065 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(16);
                var.Add(PdfNamedAction.b("", 2), 0);
                var.Add(PdfNamedAction.b("", 2), 1);
                var.Add(PdfNamedAction.b("", 2), 2);
                var.Add(PdfNamedAction.b("", 2), 3);
                var.Add(PdfNamedAction.b("", 2), 4);
                var.Add(PdfNamedAction.b("", 2), 5);
                var.Add(PdfNamedAction.b("", 2), 6);
                var.Add(PdfNamedAction.b("", 2), 7);
                var.Add(PdfNamedAction.b("", 2), 8);
                var.Add(PdfNamedAction.b("", 2), 9);
                var.Add(PdfNamedAction.b("", 2), 10);
                var.Add(PdfNamedAction.b("", 2), 11);
                var.Add(PdfNamedAction.b("", 2), 12);
                var.Add(PdfNamedAction.b("", 2), 13);
                var.Add(PdfNamedAction.b("", 2), 14);
                var.Add(PdfNamedAction.b("", 2), 15);
                KeywordTables.LookupTable065 = var;
            }
            if (!KeywordTables.LookupTable065.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                {
                    // ReadDataLabelAttribute looks the name up again in its own table, so a name
                    // found here but absent from LookupTable066 is disposed there.
                    this.ReadDataLabelAttribute(val.GetAttributes());
                    break;
                }
                case 15:
                {
                    // Each label child adds its own accessor, in document order.
                    val.AddLabel(ReadDataLabelAccessor(val.GetAttributes()));
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads one label. Every child element is passed to ReadDataLabelAttribute, which handles the
    /// recognised names and disposes the rest, so this loop does no name checks of its own. A_0 is
    /// null when called from ReadItemRecord and the collection attributes when called from
    /// ReadFillOptions.
    /// </summary>
    private DataLabelAccessor ReadDataLabelAccessor(DataLabelAttributes A_0)
    {
        DataLabelAccessor var = new DataLabelAccessor(A_0);
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 14)))
        {
            this.ReadDataLabelAttribute(var.get_Attributes());
        }
        return var;
    }
    /// <summary>
    /// Reads the child Reader is currently on into A_0 under a DmlChartDataLabelAttrs key, handling
    /// one element per call without looping. Values are typed per key: bools with fallback true, an
    /// int index with fallback 0, a parsed position, nested layout, number format, separator text,
    /// shape and leader-line ChartLines, text, and text properties.
    /// </summary>
    private void ReadDataLabelAttribute(DataLabelAttributes A_0)
    {
        string var = Reader.LocalName();
        int val;
        if (var == null)
        {
            this.DisposeReader();
            return;
        }
        // Eighteen distinct names for cases 0..17; capacity 18 matches the entry count.
        if (KeywordTables.LookupTable066 == null)
        {
            Dictionary<string, int> var1 = new Dictionary<string, int>(18);
            var1.Add(PdfNamedAction.b("", 4), 0);
            var1.Add(PdfNamedAction.b("", 4), 1);
            var1.Add(PdfNamedAction.b("", 4), 2);
            var1.Add(PdfNamedAction.b("", 4), 3);
            var1.Add(PdfNamedAction.b("", 4), 4);
            var1.Add(PdfNamedAction.b("", 4), 5);
            var1.Add(PdfNamedAction.b("", 4), 6);
            var1.Add(PdfNamedAction.b("", 4), 7);
            var1.Add(PdfNamedAction.b("", 4), 8);
            var1.Add(PdfNamedAction.b("", 4), 9);
            var1.Add(PdfNamedAction.b("", 4), 10);
            var1.Add(PdfNamedAction.b("", 4), 11);
            var1.Add(PdfNamedAction.b("", 4), 12);
            var1.Add(PdfNamedAction.b("", 4), 13);
            var1.Add(PdfNamedAction.b("", 4), 14);
            var1.Add(PdfNamedAction.b("", 4), 15);
            var1.Add(PdfNamedAction.b("", 4), 16);
            var1.Add(PdfNamedAction.b("", 4), 17);
            KeywordTables.LookupTable066 = var1;
        }
        if (!KeywordTables.LookupTable066.TryGetValue(var, out val))
        {
            this.DisposeReader();
            return;
        }
        switch (val)
        {
            case 0:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.Delete, Reader.GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 1:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.DLblPos, ChartEnumParser.ParseDataLabelPosition(Reader.GetAttribute(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4))));
                break;
            }
            case 2:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.Idx, Reader.GetAttributeInt(PdfNamedAction.b("", 4), 0));
                break;
            }
            case 3:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.Layout, ReadLayoutOptions(Reader));
                break;
            }
            case 4:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.NumFmt, ReadNumberFormat(Reader));
                break;
            }
            case 5:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.Separator, Reader.ReadText());
                break;
            }
            case 6:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, Reader.GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 7:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, Reader.GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 8:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, Reader.GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 9:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, Reader.GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 10:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, Reader.GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 11:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.ShowVal, Reader.GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 12:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.ShowLeaderLines, CurrentReader().GetAttributeBool(PdfNamedAction.b("", 4), true));
                break;
            }
            case 13:
            {
                // A new ChartLines is made for each element, so each SpPr value stored is a
                // separate object.
                ChartLines var4 = new ChartLines();
                ReadSpacingProperties(Reader, var4);
                A_0.SetAttribute(DmlChartDataLabelAttrs.SpPr, var4);
                break;
            }
            case 14:
            {
                A_0.SetAttribute(DmlChartDataLabelAttrs.Tx, ReadDataSource(Reader));
                break;
            }
            case 15:
            {
                // Text properties are read into a new ChartWorkbook, which is then stored under
                // TxPr.
                ChartWorkbook var5 = new ChartWorkbook();
                this.ReadTextRunProperties(Reader, var5);
                A_0.SetAttribute(DmlChartDataLabelAttrs.TxPr, var5);
                break;
            }
            case 16:
            {
                // Leader lines are read through ReadShapeContainer, which stops on this element's
                // own name, into a new ChartLines stored under LeaderLines.
                ChartLines var2 = new ChartLines();
                this.ReadShapeContainer(CurrentReader(), var2);
                A_0.SetAttribute(DmlChartDataLabelAttrs.LeaderLines, var2);
                break;
            }
            case 17:
            {
                CloseReader();
                break;
            }
            default:
            {
                this.DisposeReader();
                break;
            }
        }
    }
    /// <summary>
    /// Reads error bar settings through LookupTable067. Type, direction and value type are parsed
    /// by ChartEnumParser from attributes with an empty-string fallback. Plus and minus custom
    /// values are read by ReadDataReference into the object's two ChartDataReference holders. A
    /// flag (fallback true), fill settings and a double value (fallback 0) follow, and case 8 calls
    /// CloseReader.
    /// </summary>
    internal ChartErrorBars ReadErrorBars(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartErrorBars val = new ChartErrorBars();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 15)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable067 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(9);
                var.Add(PdfNamedAction.b("", 15), 0);
                var.Add(PdfNamedAction.b("", 15), 1);
                var.Add(PdfNamedAction.b("", 15), 2);
                var.Add(PdfNamedAction.b("", 15), 3);
                var.Add(PdfNamedAction.b("", 15), 4);
                var.Add(PdfNamedAction.b("", 15), 5);
                var.Add(PdfNamedAction.b("", 15), 6);
                var.Add(PdfNamedAction.b("", 15), 7);
                var.Add(PdfNamedAction.b("", 15), 8);
                KeywordTables.LookupTable067 = var;
            }
            if (!KeywordTables.LookupTable067.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    val.ErrorBarType(ChartEnumParser.ParseErrorBarType(Reader.GetAttribute(PdfNamedAction.b("", 15), "")));
                    break;
                }
                case 1:
                {
                    val.ErrorBarDirection(ChartEnumParser.ParseErrorBarDirection(Reader.GetAttribute(PdfNamedAction.b("", 15), "")));
                    break;
                }
                case 2:
                {
                    val.ErrorValueType(ChartEnumParser.ParseErrorValueType(Reader.GetAttribute(PdfNamedAction.b("", 15), "")));
                    break;
                }
                case 3:
                {
                    this.ReadDataReference(Reader, val.CustomPlusValues());
                    break;
                }
                case 4:
                {
                    this.ReadDataReference(Reader, val.CustomMinusValues());
                    break;
                }
                case 5:
                {
                    val.IsEnabled(Reader.GetAttributeBool(PdfNamedAction.b("", 15), true));
                    break;
                }
                case 6:
                {
                    ReadSpacingProperties(Reader, val.ErrorBarFormat());
                    break;
                }
                case 7:
                {
                    val.ErrorValue(Reader.GetAttributeDouble(PdfNamedAction.b("", 15), 0d));
                    break;
                }
                case 8:
                {
                    CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads a data reference into A_1, stopping on the element's own name. Two cache kinds each
    /// install a new ChartValueReference, String or Numeric, with false as the second argument,
    /// before ReadValueCache fills it. Three reference kinds all go to ReadCategoryReference, which
    /// passes true for that argument.
    /// </summary>
    internal void ReadDataReference(XmlStreamReader A_0, ChartDataReference A_1)
    {
        this.SetReader(A_0);
        string elementName = Reader.LocalName();
        string extName = null;
        while (this.Reader.ReadUntilElement(elementName))
        {
            extName = Reader.LocalName();
            if (extName == PdfNamedAction.b("", 6))
            {
                A_1.SetValues(new ChartValueReference(DmlChartValueType.String, false));
                this.ReadValueCache(Reader, A_1.GetValues());
            }
            else if (extName == PdfNamedAction.b("", 6))
            {
                A_1.SetValues(new ChartValueReference(DmlChartValueType.Numeric, false));
                this.ReadValueCache(Reader, A_1.GetValues());
            }
            else if (extName == PdfNamedAction.b("", 6))
            {
                A_1.SetReference(ReadCategoryReference(Reader));
            }
            else if (extName == PdfNamedAction.b("", 6))
            {
                A_1.SetReference(ReadCategoryReference(Reader));
            }
            else if (extName == PdfNamedAction.b("", 6))
            {
                A_1.SetReference(ReadCategoryReference(Reader));
            }
            else
            {
                DisposeReader();
            }
        }
    }
    /// <summary>
    /// Reads trendline settings into a ChartSeriesPair through LookupTable068: backward, forward
    /// and intercept doubles (fallback 0), two display flags (fallback true), a name from text,
    /// order and period ints (fallback 0), shape properties, a label from ReadComponentContainer,
    /// and a type parsed with an empty-string fallback.
    /// </summary>
    internal ChartSeriesPair ReadPlotAreaOptions(XmlStreamReader A_0)
    {
        this.SetReader(A_0);
        ChartSeriesPair val = new ChartSeriesPair();
        string extName = null;
        int val1;
        while (this.Reader.ReadUntilElement(PdfNamedAction.b("", 9)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable068 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(12);
                var.Add(PdfNamedAction.b("", 9), 0);
                var.Add(PdfNamedAction.b("", 9), 1);
                var.Add(PdfNamedAction.b("", 9), 2);
                var.Add(PdfNamedAction.b("", 9), 3);
                var.Add(PdfNamedAction.b("", 9), 4);
                var.Add(PdfNamedAction.b("", 9), 5);
                var.Add(PdfNamedAction.b("", 9), 6);
                var.Add(PdfNamedAction.b("", 9), 7);
                var.Add(PdfNamedAction.b("", 9), 8);
                var.Add(PdfNamedAction.b("", 9), 9);
                var.Add(PdfNamedAction.b("", 9), 10);
                var.Add(PdfNamedAction.b("", 9), 11);
                KeywordTables.LookupTable068 = var;
            }
            if (!KeywordTables.LookupTable068.TryGetValue(extName, out val1))
            {
                this.DisposeReader();
                continue;
            }
            switch (val1)
            {
                case 0:
                {
                    val.SetBackward(Reader.GetAttributeDouble(PdfNamedAction.b("", 9), 0d));
                    break;
                }
                case 1:
                {
                    val.SetDisplayEquation(Reader.GetAttributeBool(PdfNamedAction.b("", 9), true));
                    break;
                }
                case 2:
                {
                    val.SetDisplayRSquared(Reader.GetAttributeBool(PdfNamedAction.b("", 9), true));
                    break;
                }
                case 3:
                {
                    val.SetForward(Reader.GetAttributeDouble(PdfNamedAction.b("", 9), 0d));
                    break;
                }
                case 4:
                {
                    val.SetIntercept(Reader.GetAttributeDouble(PdfNamedAction.b("", 9), 0d));
                    break;
                }
                case 5:
                {
                    val.SetName(Reader.ReadText());
                    break;
                }
                case 6:
                {
                    val.SetOrder(Reader.GetAttributeInt(PdfNamedAction.b("", 9), 0));
                    break;
                }
                case 7:
                {
                    val.SetPeriod(Reader.GetAttributeInt(PdfNamedAction.b("", 9), 0));
                    break;
                }
                case 8:
                {
                    ReadSpacingProperties(Reader, val.GetShapeProperties());
                    break;
                }
                case 9:
                {
                    // ReadComponentContainer continues on the Reader set at the top of this
                    // method.
                    val.SetLabel(this.ReadComponentContainer());
                    break;
                }
                case 10:
                {
                    val.SetTrendlineType(ChartEnumParser.ParseTrendlineType(Reader.GetAttribute(PdfNamedAction.b("", 9), "")));
                    break;
                }
                case 11:
                {
                    CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Reads a label into a ComponentContainer on the Reader set by ReadPlotAreaOptions. Layout,
    /// number format, shape properties, text source and text properties map to cases 0..4 through
    /// LookupTable069, and case 5 calls CloseReader.
    /// </summary>
    private ComponentContainer ReadComponentContainer()
    {
        string extName = null;
        int val;
        ComponentContainer val1 = new ComponentContainer();
        while (Reader.ReadUntilElement(PdfNamedAction.b("", 3)))
        {
            extName = Reader.LocalName();
            if (extName == null)
            {
                this.DisposeReader();
                continue;
            }
            if (KeywordTables.LookupTable069 == null)
            {
                Dictionary<string, int> var = new Dictionary<string, int>(6);
                var.Add(PdfNamedAction.b("", 3), 0);
                var.Add(PdfNamedAction.b("", 3), 1);
                var.Add(PdfNamedAction.b("", 3), 2);
                var.Add(PdfNamedAction.b("", 3), 3);
                var.Add(PdfNamedAction.b("", 3), 4);
                var.Add(PdfNamedAction.b("", 3), 5);
                KeywordTables.LookupTable069 = var;
            }
            if (!KeywordTables.LookupTable069.TryGetValue(extName, out val))
            {
                this.DisposeReader();
                continue;
            }
            switch (val)
            {
                case 0:
                {
                    val1.Primary(ReadLayoutOptions(Reader));
                    break;
                }
                case 1:
                {
                    val1.Secondary(this.ReadNumberFormat(this.Reader));
                    break;
                }
                case 2:
                {
                    ReadSpacingProperties(Reader, val1.Lookup());
                    break;
                }
                case 3:
                {
                    val1.Options(ReadDataSource(Reader));
                    break;
                }
                case 4:
                {
                    this.ReadTextRunProperties(Reader, val1.Cache());
                    break;
                }
                case 5:
                {
                    CloseReader();
                    break;
                }
                default:
                {
                    this.DisposeReader();
                    break;
                }
            }
        }
        return val1;
    }
}
