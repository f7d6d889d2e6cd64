/*
 * Reads chart markup from a ChartXmlReader into chart model objects: text bodies, shape styles,
 * legends, layouts, 3D views, series values, data labels, error bars and trendlines. Each internal
 * reader calls BeginElement on the reader it is given and then walks the children with
 * ElementReader.ReadNextChild, choosing what to do from the current local name. The private
 * helpers skip BeginElement and keep reading whatever element their caller is on. The larger
 * dispatches map names to integer codes through dictionaries kept in static LookupTables fields;
 * each dictionary is built on first use and then shared by every instance. Readers nest freely: a
 * data label, for example, passes through the attribute reader into the manual-layout,
 * number-format-info, text and text-body readers. Style fill and border values go to a lazily
 * built PdfActionWriter, and text-body parts go to a lazily built DrawingReader.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Graphics.Colors;
using LanvoDex.General.Paper.Drawing.Tables;
using LanvoDex.General.Paper.Drawing.GridTableMetrics;
using LanvoDex.General.Paper.Drawing.Diagrams;
using LanvoDex.General.Paper.Encoding;
using LanvoDex.General.Paper.Drawing.OpenXml.DrawingML.Charts;
using LanvoDex.Texts;
using LanvoDex.Graphics.Fonts;
using LanvoDex.General.Paper.Drawing.MetroChart;
using LanvoDex.General.Paper.Drawing.Layout;
using LanvoDex.General.Paper.Drawing.Primitives;
using LanvoDex.General.Paper.Drawing.Shapes;
using LanvoDex.General.Paper.Drawing.Geometry;
using LanvoDex.General.Paper.FileSystemTreeParser;
using LanvoDex.General.Paper.PdfTree.Heading;
using LanvoDex.Actions;
/// <summary>
/// Relies on ChartReaderBase for BeginElement, ElementReader, SkipElement, ReadUnknownElement and
/// ReadUnknownAttribute. Beyond the two lazily created helpers it keeps no parse state of its own,
/// so each result lives only in the object a method returns or fills.
/// </summary>
internal class ChartLabelsReader : ChartReaderBase {
/// <summary>
/// Backing field for ActionWriter. It stays null until the first shape-style child needs a fill or
/// border parser.
/// </summary>
private PdfActionWriter actionWriter;
/// <summary>
/// Builds the writer from GetContext() on first access and returns that same instance afterwards,
/// so every SeriesStyle read through one ChartLabelsReader goes through one writer.
/// </summary>
private PdfActionWriter ActionWriter
{
    get
    {
        if (actionWriter == null)
        {
            actionWriter = new PdfActionWriter(GetContext());
        }
        return actionWriter;
    }
}
/// <summary>
/// Backing field for Drawing. It is created only when a text body, list style, paragraph or rich
/// text is first read.
/// </summary>
private DrawingReader drawingReader;
/// <summary>
/// Uses the same lazy pattern as ActionWriter: built once from GetContext() and then reused. The
/// text-body reader and ReadText therefore share one DrawingReader.
/// </summary>
private DrawingReader Drawing
{
    get
    {
        if (drawingReader == null)
        {
            drawingReader = new DrawingReader(GetContext());
        }
        return drawingReader;
    }
}
/// <summary>
/// Only forwards the context to ChartReaderBase. Neither helper is created here; both are built on
/// first use.
/// </summary>
public ChartLabelsReader(ReaderContext context) : base(context)
{
}
/// <summary>
/// Fills a text body from the current element. It takes one body-properties child, one list-style
/// child and any number of paragraph children, which are appended in document order. Every other
/// child is handed to ReadUnknownElement.
/// </summary>
internal void ReadLabelsBlock(ChartXmlReader reader, ChartTextBody textBody)
{
    // BeginElement hands the supplied reader to the base class, and everything after it reads
    // through ElementReader. The nested calls below pass ElementReader on, so each of them begins
    // on the child that was just matched.
    BeginElement(reader);
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("DV", 14)))
    {
        string str = ElementReader.GetLocalName();
        if (str == PdfNamedAction.DecryptString("Jy", 14))
        {
            // A new TextBodyProperties is stored before DrawingReader fills it. Each occurrence
            // therefore starts from a fresh object instead of adding to an earlier one.
            textBody.SetBodyProperties(new TextBodyProperties());
            Drawing.ReadBodyProperties(ElementReader, textBody.GetBodyProperties());
        }
        else if (str == PdfNamedAction.DecryptString("IE", 14))
        {
            // List style follows the same pattern: a new SegmentRing is stored first, and
            // ReadListStyle then fills the object returned by GetListStyle().
            textBody.SetListStyle(new SegmentRing());
            Drawing.ReadListStyle(ElementReader, textBody.GetListStyle());
        }
        else if (str == PdfNamedAction.DecryptString("JC", 14))
        {
            // Paragraphs are added rather than set, so their order in the body follows the markup.
            textBody.AddParagraph(Drawing.ReadParagraph(ElementReader));
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Reads a shape-style element into a SeriesStyle. Names map through StringCodeTable42 to fifteen
/// codes. Codes 0 to 5 all produce a fill through the Destinations parser of ActionWriter. Code 6
/// produces a border through its Annotations parser. Codes 7 to 14 are recognized but skipped.
/// </summary>
internal void ReadNumberFormat(ChartXmlReader reader, SeriesStyle style)
{
    BeginElement(reader);
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("CZ", 8)))
    {
        string str = ElementReader.GetLocalName();
        // A null local name is sent away before the lookup, because Dictionary.TryGetValue throws
        // ArgumentNullException on a null key.
        if (str == null)
        {
            ReadUnknownElement();
            continue;
        }
        // The table is built once and kept in a static field, so later calls and other instances
        // skip this block. The capacity of 15 equals the number of entries added.
        if (LookupTables.StringCodeTable42 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
            dictionary.Add(PdfNamedAction.DecryptString("fd", 8), 0);
            dictionary.Add(PdfNamedAction.DecryptString("tZ", 8), 1);
            dictionary.Add(PdfNamedAction.DecryptString("S0", 8), 2);
            dictionary.Add(PdfNamedAction.DecryptString("tP", 8), 3);
            dictionary.Add(PdfNamedAction.DecryptString("t9", 8), 4);
            dictionary.Add(PdfNamedAction.DecryptString("t8", 8), 5);
            dictionary.Add(PdfNamedAction.DecryptString("uB", 8), 6);
            dictionary.Add(PdfNamedAction.DecryptString("ZM", 8), 7);
            dictionary.Add(PdfNamedAction.DecryptString("ZG", 8), 8);
            dictionary.Add(PdfNamedAction.DecryptString("ZD", 8), 9);
            dictionary.Add(PdfNamedAction.DecryptString("yB", 8), 10);
            dictionary.Add(PdfNamedAction.DecryptString("St", 8), 11);
            dictionary.Add(PdfNamedAction.DecryptString("zf", 8), 12);
            dictionary.Add(PdfNamedAction.DecryptString("A0", 8), 13);
            dictionary.Add(PdfNamedAction.DecryptString("yZ", 8), 14);
            LookupTables.StringCodeTable42 = dictionary;
        }
        int num;
        // Names missing from the table go to ReadUnknownElement. This keeps them apart from codes
        // 7 to 14, which the switch skips on purpose.
        if (!LookupTables.StringCodeTable42.TryGetValue(str, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                // Six different child names all reach SetFill. When several appear, the last one
                // in the markup makes the last call.
                style.SetFill(ActionWriter.Destinations().ParseAction(ElementReader));
                break;
            case 6:
                // The parsed object is cast to ChartLineProperties, so a result of any other type
                // throws InvalidCastException at this point.
                style.SetBorder((ChartLineProperties)ActionWriter.Annotations().ParseAction(ElementReader));
                break;
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                // These names are recognized but have nothing to set on SeriesStyle, so
                // SkipElement passes over them and nothing is stored.
                SkipElement();
                break;
            default:
                // Reached only by a code outside 0 to 14, and the table above never produces one.
                ReadUnknownElement();
                break;
        }
    }
}
/// <summary>
/// Reads whatever element it starts on and forwards one recognized child to
/// ReadNumberFormat(SeriesStyle). Because the end name comes from the element itself, the same
/// method works for any wrapper name.
/// </summary>
internal void ReadLabelsBlock(ChartXmlReader reader, SeriesStyle style)
{
    BeginElement(reader);
    // The name is captured before the loop because, once ReadNextChild has moved to a child,
    // GetLocalName returns the child's name.
    string str = ElementReader.GetLocalName();
    while (ElementReader.ReadNextChild(str))
    {
        string c = ElementReader.GetLocalName();
        if (c == PdfNamedAction.DecryptString("Ig", 2))
        {
            ReadNumberFormat(ElementReader, style);
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Builds a SeriesCollection through StringCodeTable43, which has seven names. Manual layout,
/// entries, position, visibility, shape style and a text block each go to their own setter or
/// reader, and code 6 is skipped.
/// </summary>
internal SeriesCollection ReadDataLabel(ChartXmlReader reader)
{
    BeginElement(reader);
    // The collection is returned even when no child is recognized, so callers always get a
    // non-null object.
    SeriesCollection legend = new SeriesCollection();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("EE", 5)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        // The table is built lazily and shared like the others. Its seven entries match the
        // capacity.
        if (LookupTables.StringCodeTable43 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(PdfNamedAction.DecryptString("V4", 5), 0);
            dictionary.Add(PdfNamedAction.DecryptString("wF", 5), 1);
            dictionary.Add(PdfNamedAction.DecryptString("vF", 5), 2);
            dictionary.Add(PdfNamedAction.DecryptString("k2", 5), 3);
            dictionary.Add(PdfNamedAction.DecryptString("wm", 5), 4);
            dictionary.Add(PdfNamedAction.DecryptString("yJ", 5), 5);
            dictionary.Add(PdfNamedAction.DecryptString("A1", 5), 6);
            LookupTables.StringCodeTable43 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable43.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            // ReadManualLayout returns null when its inner layout child is missing, and that null
            // is passed straight to ChartSeries.
            case 0: legend.ChartSeries(ReadManualLayout(ElementReader)); break;
            // Each entry child becomes a new OptionsHolder2, added in document order.
            case 1: legend.AddItem(ReadLegendEntry()); break;
            // When the attribute is missing, an empty string is passed to ParseLegendPosition,
            // which decides what position that gives.
            case 2: legend.LegendPosition(ChartEnumLookup.ParseLegendPosition(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ir", 5), ""))); break;
            // A missing attribute reads as true, so a flag element without a value counts as
            // visible.
            case 3: legend.LegendVisible(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ir", 5), true)); break;
            // The object returned by DataSeries() is filled in place by whichever ReadNumberFormat
            // overload matches its type.
            case 4: ReadNumberFormat(ElementReader, legend.DataSeries()); break;
            // In the same way, the object returned by SeriesLabels() is filled in place by the
            // matching ReadLabelsBlock overload.
            case 5: ReadLabelsBlock(ElementReader, legend.SeriesLabels()); break;
            case 6: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return legend;
}
/// <summary>
/// Private, so it does not call BeginElement. It keeps reading the element that the caller in
/// ReadDataLabel is positioned on. It reads an enabled flag (default true), a limit (default 0) and
/// a nested block into entry.Plot().
/// </summary>
private OptionsHolder2 ReadLegendEntry()
{
    OptionsHolder2 entry = new OptionsHolder2();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Bm", 11)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("/g", 11))
        {
            // A flag child without the attribute enables the entry.
            entry.IsEnabled(ElementReader.GetAttribute(PdfNamedAction.DecryptString("3G", 11), true));
        }
        else if (b == PdfNamedAction.DecryptString("Gj", 11))
        {
            // A limit child without the attribute sets the limit to 0.
            entry.Limit(ElementReader.GetAttribute(PdfNamedAction.DecryptString("3G", 11), 0));
        }
        else if (b == PdfNamedAction.DecryptString("", 11))
        {
            ReadLabelsBlock(ElementReader, entry.Plot());
        }
        else if (b == PdfNamedAction.DecryptString("", 11))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return entry;
}
/// <summary>
/// Collects every pivot-format child into an ElementTable in document order. Every other child is
/// treated as unknown.
/// </summary>
internal ElementTable ReadLayout(ChartXmlReader reader)
{
    BeginElement(reader);
    ElementTable table = new ElementTable();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Ck", 18)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("IW", 18))
        {
            // ReadPivotFormat is private and continues on the child just matched.
            table.Add(ReadPivotFormat());
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return table;
}
/// <summary>
/// Reads one pivot format at the current element through StringCodeTable44, which has six names.
/// They give a data label, an index (default 0), text properties, shape properties, a marker block
/// and one skipped name.
/// </summary>
private ChartPivotFormat ReadPivotFormat()
{
    ChartPivotFormat format = new ChartPivotFormat();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("FI", 1)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        // Built on first use and then shared, like the other tables.
        if (LookupTables.StringCodeTable44 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(PdfNamedAction.DecryptString("au", 1), 0);
            dictionary.Add(PdfNamedAction.DecryptString("hG", 1), 1);
            dictionary.Add(PdfNamedAction.DecryptString("iy", 1), 2);
            dictionary.Add(PdfNamedAction.DecryptString("gp", 1), 3);
            dictionary.Add(PdfNamedAction.DecryptString("fC", 1), 4);
            dictionary.Add(PdfNamedAction.DecryptString("eh", 1), 5);
            LookupTables.StringCodeTable44 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable44.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            // The DataLabel is constructed with a null attributes argument. ReadDataLabels instead
            // supplies its shared Options() object.
            case 0: format.SetDataLabel(ReadDataLabelItem(null)); break;
            case 1: format.SetIndex(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ay", 1), 0)); break;
            // Text properties, shape properties and the marker are filled in place on objects that
            // ChartPivotFormat already returns. Nothing new is stored for them.
            case 2: ReadLabelsBlock(ElementReader, format.GetTextProperties()); break;
            case 3: ReadNumberFormat(ElementReader, format.GetShapeProperties()); break;
            case 4: ReadLabelsBlock(ElementReader, format.GetMarker()); break;
            case 5: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return format;
}
/// <summary>
/// Reads a 3D view. Each recognized child carries one attribute. When that attribute is missing,
/// perspective and height percent fall back to 100, depth percent to 30, right-angle axes to true
/// and both rotations to 0.
/// </summary>
internal ChartView3D ReadView3D(ChartXmlReader reader)
{
    BeginElement(reader);
    // A property whose child never appears keeps the value ChartView3D's constructor gives it, not
    // the fallbacks used below.
    ChartView3D view = new ChartView3D();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("AA", 12)))
    {
        string str = ElementReader.GetLocalName();
        if (str == null)
        {
            ReadUnknownElement();
            continue;
        }
        if (LookupTables.StringCodeTable45 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(PdfNamedAction.DecryptString("fW", 12), 0);
            dictionary.Add(PdfNamedAction.DecryptString("ji", 12), 1);
            dictionary.Add(PdfNamedAction.DecryptString("jo", 12), 2);
            dictionary.Add(PdfNamedAction.DecryptString("jq", 12), 3);
            dictionary.Add(PdfNamedAction.DecryptString("jv", 12), 4);
            dictionary.Add(PdfNamedAction.DecryptString("jq", 12), 5);
            dictionary.Add(PdfNamedAction.DecryptString("jz", 12), 6);
            LookupTables.StringCodeTable45 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable45.TryGetValue(str, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            // For example, a perspective child without the attribute sets Perspective to 100,
            // while having no perspective child at all leaves the property as constructed.
            case 0: view.set_Perspective(ElementReader.GetAttribute(PdfNamedAction.DecryptString("AA", 12), 100)); break;
            case 1: view.set_HeightPercent(ElementReader.GetAttribute(PdfNamedAction.DecryptString("AA", 12), 100)); break;
            case 2: view.set_DepthPercent(ElementReader.GetAttribute(PdfNamedAction.DecryptString("AA", 12), 30)); break;
            case 3: view.set_RightAngleAxes(ElementReader.GetAttribute(PdfNamedAction.DecryptString("AA", 12), true)); break;
            case 4: view.set_RotationX(ElementReader.GetAttribute(PdfNamedAction.DecryptString("AA", 12), 0)); break;
            case 5: view.set_RotationY(ElementReader.GetAttribute(PdfNamedAction.DecryptString("AA", 12), 0)); break;
            case 6: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return view;
}
/// <summary>
/// Reads up to five on/off children into ChartDisplayOptions. Each flag becomes true when its child
/// is present without the attribute.
/// </summary>
internal ChartDisplayOptions ReadShowFlags(ChartXmlReader reader)
{
    BeginElement(reader);
    // Flags whose child is absent keep the constructor's values.
    ChartDisplayOptions options = new ChartDisplayOptions();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("FU", 5)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("II", 5))
        {
            options.SetShowTitle(ElementReader.GetAttribute(PdfNamedAction.DecryptString("II", 5), true));
        }
        else if (b == PdfNamedAction.DecryptString("Jb", 5))
        {
            options.SetShowLegend(ElementReader.GetAttribute(PdfNamedAction.DecryptString("II", 5), true));
        }
        else if (b == PdfNamedAction.DecryptString("Ji", 5))
        {
            options.SetShowGridlines(ElementReader.GetAttribute(PdfNamedAction.DecryptString("II", 5), true));
        }
        else if (b == PdfNamedAction.DecryptString("Jk", 5))
        {
            options.SetShowLabels(ElementReader.GetAttribute(PdfNamedAction.DecryptString("II", 5), true));
        }
        else if (b == PdfNamedAction.DecryptString("", 5))
        {
            options.SetShowAxes(ElementReader.GetAttribute(PdfNamedAction.DecryptString("II", 5), true));
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return options;
}
/// <summary>
/// Reads one indexed text item: an index child (default 0) and a text child taken as element text.
/// The item is returned even if neither child occurs.
/// </summary>
internal ChartIndexedText ReadIndexedText(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartIndexedText item = new ChartIndexedText();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("QH", 7)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("Pm", 7))
        {
            item.SetIndex(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Pm", 7), 0));
        }
        else if (b == PdfNamedAction.DecryptString("Pk", 7))
        {
            // Reads the element's text content rather than an attribute.
            item.SetText(ElementReader.ReadElementText());
        }
        else if (b == PdfNamedAction.DecryptString("", 7))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return item;
}
/// <summary>
/// Fills a ChartLayout in place. IsVisible(true) is set before any child is read, so the element's
/// presence alone marks the layout visible, even when it is empty.
/// </summary>
internal void ReadLabelsBlock(ChartXmlReader reader, ChartLayout layout)
{
    BeginElement(reader);
    layout.IsVisible(true);
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Ku", 5)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("Nw", 5))
        {
            // The secondary block is filled through whichever ReadLabelsBlock overload matches the
            // type that Secondary() returns.
            ReadLabelsBlock(ElementReader, layout.Secondary());
        }
        else if (b == PdfNamedAction.DecryptString("Kh", 5))
        {
            // The gap falls back to 150 when the child lacks the attribute.
            layout.Gap(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ku", 5), 150));
        }
        else if (b == PdfNamedAction.DecryptString("", 5))
        {
            // The primary block is filled in the same way, through the overload that matches
            // Primary().
            ReadLabelsBlock(ElementReader, layout.Primary());
        }
        else if (b == PdfNamedAction.DecryptString("", 5))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Collects integer values from repeated children in document order. For example, three children
/// holding 2, 0 and 5 give {2, 0, 5}. A child without the attribute adds 0.
/// </summary>
internal int[] ReadIndexList(ChartXmlReader reader)
{
    BeginElement(reader);
    IntArrayList list = new IntArrayList();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("AS", 9)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("IQ", 9))
        {
            list.Add(ElementReader.GetAttribute(PdfNamedAction.DecryptString("IQ", 9), 0));
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return list.ToArray();
}
/// <summary>
/// Reads an entry table, calling ReadEntry once for each matching child. Other children are
/// unknown.
/// </summary>
internal EntryTable2 ReadEntryTable(ChartXmlReader reader)
{
    BeginElement(reader);
    EntryTable2 table = new EntryTable2();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("DB", 16)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("Is", 16))
        {
            ReadEntry(table);
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return table;
}
/// <summary>
/// Private; reads one entry at the current element. The index and the style are gathered first and
/// stored only after the loop, so their child order does not matter. For example, a style child
/// followed by an index child holding 3 still stores the style at 3. With no index child, the entry
/// goes to 0.
/// </summary>
private void ReadEntry(EntryTable2 table)
{
    int num = 0;
    SeriesStyle style = new SeriesStyle();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("cE", 17)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("99", 17))
        {
            num = ElementReader.GetAttribute(PdfNamedAction.DecryptString("cE", 17), 0);
        }
        else if (b == PdfNamedAction.DecryptString("LC", 17))
        {
            ReadNumberFormat(ElementReader, style);
        }
        else
        {
            ReadUnknownElement();
        }
    }
    // Runs once per entry element, even when no child was recognized. In that case a freshly
    // constructed, unfilled style is stored at index 0.
    table.SetEntry(num, style);
}
/// <summary>
/// Reads a data table through StringCodeTable46, which has six names. Four boolean flags fall back
/// to true; shape properties and a text body are filled in place on objects the table already
/// holds. None of the six codes is skipped; any other name goes to ReadUnknownElement.
/// </summary>
internal ChartDataTableFormat ReadDataTable(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartDataTableFormat table = new ChartDataTableFormat();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("HN", 0)))
    {
        string str = ElementReader.GetLocalName();
        if (str == null)
        {
            ReadUnknownElement();
            continue;
        }
        // Built on first use and then shared across calls.
        if (LookupTables.StringCodeTable46 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(PdfNamedAction.DecryptString("ei", 0), 0);
            dictionary.Add(PdfNamedAction.DecryptString("QG", 0), 1);
            dictionary.Add(PdfNamedAction.DecryptString("bg", 0), 2);
            dictionary.Add(PdfNamedAction.DecryptString("fi", 0), 3);
            dictionary.Add(PdfNamedAction.DecryptString("DE", 0), 4);
            dictionary.Add(PdfNamedAction.DecryptString("fk", 0), 5);
            LookupTables.StringCodeTable46 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable46.TryGetValue(str, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            case 0: table.SetShowHorizontalBorder(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Nx", 0), true)); break;
            case 1: table.SetShowVerticalBorder(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ot", 0), true)); break;
            case 2: table.SetShowOutline(ElementReader.GetAttribute(PdfNamedAction.DecryptString("KK", 0), true)); break;
            case 3: table.SetShowKeys(ElementReader.GetAttribute(PdfNamedAction.DecryptString("PX", 0), true)); break;
            case 4: ReadNumberFormat(ElementReader, table.GetShapeProperties()); break;
            case 5: ReadLabelsBlock(ElementReader, table.GetTextBody()); break;
            default: ReadUnknownElement(); break;
        }
    }
    return table;
}
/// <summary>
/// Reads a point style from whatever element it starts on. It takes an index (default 0), picture
/// options and a shape style filled into point.Attributes(); one recognized child is skipped.
/// </summary>
internal ChartPointStyle ReadPointStyle(ChartXmlReader reader)
{
    BeginElement(reader);
    // The name is captured before the loop so that it still names this element while the children
    // are walked.
    string str = ElementReader.GetLocalName();
    ChartPointStyle point = new ChartPointStyle();
    while (ElementReader.ReadNextChild(str))
    {
        string c = ElementReader.GetLocalName();
        if (c == PdfNamedAction.DecryptString("vG", 16))
        {
            point.Index(ElementReader.GetAttribute(PdfNamedAction.DecryptString("vG", 16), 0));
        }
        else if (c == PdfNamedAction.DecryptString("wY", 16))
        {
            // ReadPictureOptions is internal and calls BeginElement itself on the child just
            // matched.
            point.Style(ReadPictureOptions(ElementReader));
        }
        else if (c == PdfNamedAction.DecryptString("uG", 16))
        {
            ReadNumberFormat(ElementReader, point.Attributes());
        }
        else if (c == PdfNamedAction.DecryptString("wv", 16))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return point;
}
/// <summary>
/// Reads a ChartSheet through StringCodeTable47. It takes a manual layout, an overlay flag (default
/// true), shape properties, text, a text block and one skipped name.
/// </summary>
internal ChartSheet ReadPosition(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartSheet title = new ChartSheet();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("yF", 18)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        if (LookupTables.StringCodeTable47 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(PdfNamedAction.DecryptString("dj", 18), 0);
            dictionary.Add(PdfNamedAction.DecryptString("Fk", 18), 1);
            dictionary.Add(PdfNamedAction.DecryptString("aT", 18), 2);
            dictionary.Add(PdfNamedAction.DecryptString("ed", 18), 3);
            dictionary.Add(PdfNamedAction.DecryptString("A2", 18), 4);
            dictionary.Add(PdfNamedAction.DecryptString("gK", 18), 5);
            LookupTables.StringCodeTable47 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable47.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            // The layout may be null when the manual-layout element has no inner layout child.
            case 0: title.SetLayout(ReadManualLayout(ElementReader)); break;
            case 1: title.SetOverlay(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 18), true)); break;
            // Unlike the text block in case 4, the shape properties are replaced by a fresh
            // SeriesStyle before reading, so a second occurrence does not add to the first.
            case 2: title.SetShapeProperties(new SeriesStyle()); ReadNumberFormat(ElementReader, title.GetShapeProperties()); break;
            case 3: title.SetText(ReadText(ElementReader)); break;
            // The object returned by GetTextBody() is filled in place, so ChartSheet must already
            // hold one.
            case 4: ReadLabelsBlock(ElementReader, title.GetTextBody()); break;
            case 5: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return title;
}
/// <summary>
/// Reads the current element's attributes, not its children. The name is kept as a raw string and
/// the visible flag comes from GetBoolValue. Any other attribute goes to ReadUnknownAttribute.
/// </summary>
internal LabelOptions ReadNumberFormatInfo(ChartXmlReader reader)
{
    BeginElement(reader);
    LabelOptions options = new LabelOptions();
    while (ElementReader.MoveToNextAttribute())
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("yw", 3))
        {
            options.set_Name(ElementReader.GetValue());
        }
        else if (b == PdfNamedAction.DecryptString("yC", 3))
        {
            options.set_Visible(ElementReader.GetBoolValue());
        }
        else
        {
            ReadUnknownAttribute();
        }
    }
    return options;
}
/// <summary>
/// Fills AxisScaling in place. Minimum, log base and maximum each fall back to 0 when their child
/// lacks the attribute. Orientation is parsed by ParseOrientation from the attribute or a fixed
/// fallback string.
/// </summary>
internal void ReadLabelsBlock(ChartXmlReader reader, AxisScaling scaling)
{
    BeginElement(reader);
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("FT", 13)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("Wh", 13))
        {
            // A missing minimum child leaves the value as constructed, while a present child
            // without the attribute writes 0, so the two cases differ.
            scaling.SetMinimum(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ws", 13), 0d));
        }
        else if (b == PdfNamedAction.DecryptString("WA", 13))
        {
            scaling.SetLogBase(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ws", 13), 0d));
        }
        else if (b == PdfNamedAction.DecryptString("Ws", 13))
        {
            scaling.SetMaximum(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ws", 13), 0d));
        }
        else if (b == PdfNamedAction.DecryptString("", 13))
        {
            scaling.SetOrientation(ChartEnumLookup.ParseOrientation(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ws", 13), PdfNamedAction.DecryptString("9V", 13))));
        }
        else if (b == PdfNamedAction.DecryptString("", 13))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Reads display units. It takes a built-in unit parsed by ParseBuiltInUnit, a numeric value
/// (default 0) and a label built by ReadDisplayUnitsLabel; one recognized child is skipped.
/// </summary>
internal ChartLayoutUnits ReadDisplayUnits(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartLayoutUnits units = new ChartLayoutUnits();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Gj", 17)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("JM", 17))
        {
            units.SetUnit(ChartEnumLookup.ParseBuiltInUnit(ElementReader.GetAttribute(PdfNamedAction.DecryptString("QW", 17), PdfNamedAction.DecryptString("9V", 17))));
        }
        else if (b == PdfNamedAction.DecryptString("YI", 17))
        {
            units.SetValue(ElementReader.GetAttribute(PdfNamedAction.DecryptString("QW", 17), 0d));
        }
        else if (b == PdfNamedAction.DecryptString("QS", 17))
        {
            // ReadDisplayUnitsLabel is private and continues on the child just matched, without
            // BeginElement.
            units.SetOptions(ReadDisplayUnitsLabel());
        }
        else if (b == PdfNamedAction.DecryptString("Ie", 17))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return units;
}
/// <summary>
/// Private; reads the display-units label at the current element into a new ChartProperties. It
/// takes a manual layout, a shape style, text, and a block read into label.Axes().
/// </summary>
private ChartProperties ReadDisplayUnitsLabel()
{
    ChartProperties label = new ChartProperties();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Di", 19)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("4p", 19))
        {
            label.SetChartFormat(ReadManualLayout(ElementReader));
        }
        else if (b == PdfNamedAction.DecryptString("3G", 19))
        {
            ReadNumberFormat(ElementReader, label.ShapeFormat());
        }
        else if (b == PdfNamedAction.DecryptString("/j", 19))
        {
            label.SetLayout(ReadText(ElementReader));
        }
        else if (b == PdfNamedAction.DecryptString("AS", 19))
        {
            ReadLabelsBlock(ElementReader, label.Axes());
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return label;
}
/// <summary>
/// Returns null unless the inner layout child appears. Each such child builds a new LayoutSettings,
/// so if there are two, the second one wins. Callers such as ReadDataLabelAttributes store the
/// result, null or not.
/// </summary>
internal LayoutSettings ReadManualLayout(ChartXmlReader reader)
{
    BeginElement(reader);
    LayoutSettings layout = null;
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("5r", 4)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("/P", 4))
        {
            layout = new LayoutSettings();
            // ReadLayoutValues is private and fills the fresh object from the child just matched.
            ReadLayoutValues(layout);
        }
        else if (b == PdfNamedAction.DecryptString("4q", 4))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return layout;
}
/// <summary>
/// Private; reads position, size, mode and target children into the given layout through
/// StringCodeTable48, which has ten names. Code 9 is skipped.
/// </summary>
private void ReadLayoutValues(LayoutSettings layout)
{
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Dj", 0)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        // Built on first use and then shared.
        if (LookupTables.StringCodeTable48 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
            dictionary.Add(PdfNamedAction.DecryptString("gN", 0), 0);
            dictionary.Add(PdfNamedAction.DecryptString("mO", 0), 1);
            dictionary.Add(PdfNamedAction.DecryptString("AX", 0), 2);
            dictionary.Add(PdfNamedAction.DecryptString("cQ", 0), 3);
            dictionary.Add(PdfNamedAction.DecryptString("fR", 0), 4);
            dictionary.Add(PdfNamedAction.DecryptString("fr", 0), 5);
            dictionary.Add(PdfNamedAction.DecryptString("dN", 0), 6);
            dictionary.Add(PdfNamedAction.DecryptString("A9", 0), 7);
            dictionary.Add(PdfNamedAction.DecryptString("CZ", 0), 8);
            dictionary.Add(PdfNamedAction.DecryptString("mI", 0), 9);
            LookupTables.StringCodeTable48 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable48.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            // Coordinates and sizes are doubles that fall back to 0 when the attribute is missing;
            // a width child without it sets Width(0), for example.
            case 0: layout.X(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), 0d)); break;
            case 1: layout.Y(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), 0d)); break;
            case 2: layout.Width(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), 0d)); break;
            case 3: layout.Height(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), 0d)); break;
            // All four mode children go through ParseLayoutMode. They differ only in which setter
            // receives the result.
            case 4: layout.XMode(ChartEnumLookup.ParseLayoutMode(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), PdfNamedAction.DecryptString("9V", 0)))); break;
            case 5: layout.HeightMode(ChartEnumLookup.ParseLayoutMode(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), PdfNamedAction.DecryptString("9V", 0)))); break;
            case 6: layout.WidthMode(ChartEnumLookup.ParseLayoutMode(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), PdfNamedAction.DecryptString("9V", 0)))); break;
            case 7: layout.YMode(ChartEnumLookup.ParseLayoutMode(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), PdfNamedAction.DecryptString("9V", 0)))); break;
            // The target has its own parser, ParseLayoutTarget.
            case 8: layout.Target(ChartEnumLookup.ParseLayoutTarget(ElementReader.GetAttribute(PdfNamedAction.DecryptString("5L", 0), PdfNamedAction.DecryptString("9V", 0)))); break;
            case 9: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
}
/// <summary>
/// Reads a text element that may carry rich text, a literal value or a data reference. Each child
/// sets its own part, so more than one of them can end up on one ChartText.
/// </summary>
internal ChartText ReadText(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartText text = new ChartText();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("OX", 5)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("Ic", 5))
        {
            // A new RecordRegistry is stored and then filled by DrawingReader.ReadRichText, which
            // receives the same name this branch matched.
            text.SetRichText(new RecordRegistry());
            Drawing.ReadRichText(ElementReader, text.GetRichText(), PdfNamedAction.DecryptString("Ic", 5));
        }
        else if (b == PdfNamedAction.DecryptString("vB", 5))
        {
            text.SetValue(ElementReader.ReadElementText());
        }
        else if (b == PdfNamedAction.DecryptString("Gp", 5))
        {
            // ReadDataReference calls BeginElement itself and takes its value type from this
            // child's name.
            text.SetReference(ReadDataReference(ElementReader));
        }
        else if (b == PdfNamedAction.DecryptString("Fp", 5))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return text;
}
/// <summary>
/// Reads a reference element whose own name sets the value type through GetValueType. The new
/// ChartSeriesValues is attached as Parent before the children are read, so the nested readers
/// below all fill that one object.
/// </summary>
internal ChartDataReference ReadDataReference(ChartXmlReader reader)
{
    BeginElement(reader);
    string str = ElementReader.GetLocalName();
    ChartDataReference reference = new ChartDataReference();
    // For example, an element name that GetValueType does not recognize gives
    // DmlChartValueType.None for the attached values.
    reference.Parent(new ChartSeriesValues(GetValueType(str), true));
    while (ElementReader.ReadNextChild(str))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("Cf", 13))
        {
            reference.Text(ElementReader.ReadElementText());
        }
        else if (b == PdfNamedAction.DecryptString("fQ", 13))
        {
            // Two different child names both fill reference.Parent() through the ChartSeriesValues
            // overload. If both appear, both write into the same object.
            ReadLabelsBlock(ElementReader, reference.Parent());
        }
        else if (b == PdfNamedAction.DecryptString("t2", 13))
        {
            ReadLabelsBlock(ElementReader, reference.Parent());
        }
        else if (b == PdfNamedAction.DecryptString("9V", 13))
        {
            // The level-based reader adds the point count and the multi-level labels to that same
            // object.
            ReadNumberFormat(ElementReader, reference.Parent());
        }
        else if (b == PdfNamedAction.DecryptString("tb", 13))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return reference;
}
/// <summary>
/// Maps a reference element name to a value type. Null and any name other than the three checked
/// give None. The comparison uses string ==, which is ordinal and case-sensitive in C#.
/// </summary>
private static DmlChartValueType GetValueType(string name)
{
    string str = name;
    if (str == null)
    {
        return DmlChartValueType.None;
    }
    if (str == PdfNamedAction.DecryptString("GD", 1))
    {
        return DmlChartValueType.MultiLvlString;
    }
    if (str == PdfNamedAction.DecryptString("zK", 1))
    {
        return DmlChartValueType.Numeric;
    }
    if (str == PdfNamedAction.DecryptString("Fc", 1))
    {
        return DmlChartValueType.String;
    }
    return DmlChartValueType.None;
}
/// <summary>
/// Reads the point count and level children into ChartSeriesValues. Each level child goes to
/// ReadLevel, which merges labels by point index across levels.
/// </summary>
internal void ReadNumberFormat(ChartXmlReader reader, ChartSeriesValues values)
{
    BeginElement(reader);
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("5D", 19)))
    {
        string str = ElementReader.GetLocalName();
        if (str == PdfNamedAction.DecryptString("UV", 19))
        {
            // The point count falls back to 0 when the attribute is missing.
            values.SetPointCount(ElementReader.GetAttribute(PdfNamedAction.DecryptString("UV", 19), 0));
        }
        else if (str == PdfNamedAction.DecryptString("TU", 19))
        {
            ReadLevel(values);
        }
        else if (str == PdfNamedAction.DecryptString("WP", 19))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Private; reads one level at the current element. Each point is read as a string value, and its
/// index selects a MultiLevelLabels holder in values.Entries(). For example, two levels that each
/// hold a point with index 0 and texts A then B leave entry 0 with labels A and B in that order.
/// </summary>
private void ReadLevel(ChartSeriesValues values)
{
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("", 17)))
    {
        string str = ElementReader.GetLocalName();
        if (str == PdfNamedAction.DecryptString("", 17))
        {
            ChartValue point = ReadValuePoint(ElementReader, DmlChartValueType.String);
            // Only the first level that mentions an index creates the holder; later levels add
            // their labels to it.
            if (values.Entries()[point.Index()] == null)
            {
                values.Entries()[point.Index()] = new MultiLevelLabels(point.Index());
            }
            // The cast requires any existing entry at that index to be a MultiLevelLabels. Any
            // other type there throws InvalidCastException.
            MultiLevelLabels labels = (MultiLevelLabels)values.Entries()[point.Index()];
            labels.AddLabel(point.Text());
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Reads series points from whatever element it starts on. Each point is read using the values
/// object's own type. For numeric series only, a second pass then gives points without their own
/// format code the result of values.Formula().
/// </summary>
internal void ReadLabelsBlock(ChartXmlReader reader, ChartSeriesValues values)
{
    BeginElement(reader);
    string str = ElementReader.GetLocalName();
    while (ElementReader.ReadNextChild(str))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("", 6))
        {
            // values.ValueType() decides whether ReadValuePoint builds a string point or a numeric
            // point.
            values.Add(ReadValuePoint(ElementReader, values.ValueType()));
        }
        else if (b == PdfNamedAction.DecryptString("", 6))
        {
            values.Assign(ElementReader.ReadElementText());
        }
        else if (b == PdfNamedAction.DecryptString("", 6))
        {
            // The point count falls back to 0 when the attribute is missing.
            values.SetPointCount(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 6), 0));
        }
        else if (b == PdfNamedAction.DecryptString("", 6))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    // String, multi-level and None series return here and skip the format pass.
    if (values.ValueType() != DmlChartValueType.Numeric)
    {
        return;
    }
    // Entries are enumerated as DictionaryEntry pairs, and every value is cast to
    // NumericDataValue, so any other entry type throws InvalidCastException.
    foreach (DictionaryEntry entry in values.Entries())
    {
        NumericDataValue value = (NumericDataValue)entry.Value;
        // For example, of two points, one read with a format code and one without, only the second
        // is given values.Formula().
        if (!InternalHelpers.IsNotNullOrEmpty(value.GetFormatCode()))
        {
            value.SetFormatCode(values.Formula());
        }
    }
}
/// <summary>
/// Reads one point. It first takes the attributes (index and format code) while the reader is on
/// the point element, then the children (the text). Only DmlChartValueType.String gives a
/// StringDataValue; every other type, including MultiLvlString and None, gives a NumericDataValue.
/// </summary>
internal ChartValue ReadValuePoint(ChartXmlReader reader, DmlChartValueType valueType)
{
    BeginElement(reader);
    // The index stays 0, and the text and format code stay null, when their attribute or child is
    // missing.
    int index = 0;
    string text = null;
    string formatCode = null;
    // Attributes are walked with MoveToNextAttribute before the child loop starts; unrecognized
    // ones go to ReadUnknownAttribute.
    while (ElementReader.MoveToNextAttribute())
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("", 5))
        {
            index = ElementReader.GetIntValue();
        }
        else if (b == PdfNamedAction.DecryptString("", 5))
        {
            formatCode = ElementReader.GetValue();
        }
        else
        {
            ReadUnknownAttribute();
        }
    }
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("", 5)))
    {
        string c = ElementReader.GetLocalName();
        if (c == PdfNamedAction.DecryptString("", 5))
        {
            // If the text child appears more than once, the last text read is kept.
            text = ElementReader.ReadElementText();
        }
        else
        {
            ReadUnknownElement();
        }
    }
    if (valueType == DmlChartValueType.String)
    {
        return new StringDataValue(index, text);
    }
    // The numeric value comes from InvariantConvert.ParseDoubleOrZero applied to the text. For
    // example, index 4 gives NumericDataValue(4, parsed text, formatCode).
    return new NumericDataValue(index, InvariantConvert.ParseDoubleOrZero(text), formatCode);
}
/// <summary>
/// Reads data-point formatting through StringCodeTable49, which has eight codes. Its two flags fall
/// back to true and the explosion and index values fall back to 0. A block goes into
/// point.Layout(), picture options are stored, a shape style goes into point.Style(), and code 7 is
/// skipped.
/// </summary>
internal DataLabelOptions ReadDataPointFormat(ChartXmlReader reader)
{
    BeginElement(reader);
    DataLabelOptions point = new DataLabelOptions();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Bm", 13)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        // Built on first use and then shared, like the other tables.
        if (LookupTables.StringCodeTable49 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 0);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 1);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 2);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 3);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 4);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 5);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 6);
            dictionary.Add(PdfNamedAction.DecryptString("", 13), 7);
            LookupTables.StringCodeTable49 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable49.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            case 0: point.SetInvertIfNegative(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Eg", 13), true)); break;
            case 1: point.SetExplosion(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Eg", 13), 0)); break;
            case 2: point.SetIndex(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Eg", 13), 0)); break;
            case 3: point.SetBubble3D(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Eg", 13), true)); break;
            // Filled in place by whichever ReadLabelsBlock overload matches the type that Layout()
            // returns.
            case 4: ReadLabelsBlock(ElementReader, point.Layout()); break;
            case 5: point.SetPictureOptions(ReadPictureOptions(ElementReader)); break;
            case 6: ReadNumberFormat(ElementReader, point.Style()); break;
            case 7: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return point;
}
/// <summary>
/// Reads picture options. Three apply flags fall back to true, the picture format is parsed by
/// ParsePictureFormat, and the stack unit falls back to 0.
/// </summary>
internal ChartPictureOptions ReadPictureOptions(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartPictureOptions options = new ChartPictureOptions();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("IW", 9)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("Iu", 9))
        {
            options.SetApplyToFront(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Iu", 9), true));
        }
        else if (b == PdfNamedAction.DecryptString("JH", 9))
        {
            options.SetApplyToSides(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Iu", 9), true));
        }
        else if (b == PdfNamedAction.DecryptString("JC", 9))
        {
            options.SetApplyToEnd(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Iu", 9), true));
        }
        else if (b == PdfNamedAction.DecryptString("", 9))
        {
            // The parser receives either the attribute value or the fixed fallback string.
            options.SetPictureFormat(ChartEnumLookup.ParsePictureFormat(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Iu", 9), PdfNamedAction.DecryptString("", 9))));
        }
        else if (b == PdfNamedAction.DecryptString("", 9))
        {
            options.SetStackUnit(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Iu", 9), 0d));
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return options;
}
/// <summary>
/// Fills a ChartMarkerFormat in place. The size falls back to 5, a shape style goes into
/// marker.Properties(), and the symbol is parsed by ParseMarkerStyle; one recognized child is
/// skipped.
/// </summary>
internal void ReadLabelsBlock(ChartXmlReader reader, ChartMarkerFormat marker)
{
    BeginElement(reader);
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Fj", 9)))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("WA", 9))
        {
            marker.Size(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ws", 9), 5));
        }
        else if (b == PdfNamedAction.DecryptString("98", 9))
        {
            ReadNumberFormat(ElementReader, marker.Properties());
        }
        else if (b == PdfNamedAction.DecryptString("Wh", 9))
        {
            marker.Symbol(ChartEnumLookup.ParseMarkerStyle(ElementReader.GetAttribute(PdfNamedAction.DecryptString("Ws", 9), PdfNamedAction.DecryptString("9V", 9))));
        }
        else if (b == PdfNamedAction.DecryptString("4p", 9))
        {
            SkipElement();
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Reads a data-labels group into an ObjectRegistry. Codes 0 to 13 from StringCodeTable50 are
/// group-level settings written into the shared labels.Options(). Code 14 fills labels.Root(), and
/// code 15 reads a single DataLabel built on those shared options and registers it.
/// </summary>
internal ObjectRegistry ReadDataLabels(ChartXmlReader reader)
{
    BeginElement(reader);
    ObjectRegistry labels = new ObjectRegistry();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("qb", 11)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        // Built on first use and then shared. Its sixteen entries match the capacity.
        if (LookupTables.StringCodeTable50 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
            dictionary.Add(PdfNamedAction.DecryptString("yR", 11), 0);
            dictionary.Add(PdfNamedAction.DecryptString("Fb", 11), 1);
            dictionary.Add(PdfNamedAction.DecryptString("A8", 11), 2);
            dictionary.Add(PdfNamedAction.DecryptString("eS", 11), 3);
            dictionary.Add(PdfNamedAction.DecryptString("fQ", 11), 4);
            dictionary.Add(PdfNamedAction.DecryptString("HW", 11), 5);
            dictionary.Add(PdfNamedAction.DecryptString("HV", 11), 6);
            dictionary.Add(PdfNamedAction.DecryptString("2q", 11), 7);
            dictionary.Add(PdfNamedAction.DecryptString("g9", 11), 8);
            dictionary.Add(PdfNamedAction.DecryptString("g8", 11), 9);
            dictionary.Add(PdfNamedAction.DecryptString("g7", 11), 10);
            dictionary.Add(PdfNamedAction.DecryptString("g6", 11), 11);
            dictionary.Add(PdfNamedAction.DecryptString("tp", 11), 12);
            dictionary.Add(PdfNamedAction.DecryptString("Do", 11), 13);
            dictionary.Add(PdfNamedAction.DecryptString("Dn", 11), 14);
            dictionary.Add(PdfNamedAction.DecryptString("J8", 11), 15);
            LookupTables.StringCodeTable50 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable50.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        // The same local name is looked up again in StringCodeTable51 inside
        // ReadDataLabelAttributes. A name that is in this table but not in that one ends up at
        // ReadUnknownElement.
        if (num >= 0 && num <= 13)
        {
            ReadDataLabelAttributes(labels.Options());
        }
        else if (num == 14)
        {
            ReadLabelsBlock(ElementReader, labels.Root());
        }
        else if (num == 15)
        {
            // Labels are registered in document order, and each DataLabel is constructed with the
            // same Options() object.
            labels.Register(ReadDataLabelItem(labels.Options()));
        }
        else
        {
            ReadUnknownElement();
        }
    }
    return labels;
}
/// <summary>
/// Private; each child of the current element is passed to ReadDataLabelAttributes and written into
/// label.GetAttributes(). There is no separate unknown branch here, because the attribute reader
/// handles unknown names itself.
/// </summary>
private DataLabel ReadDataLabelItem(DataLabelAttributes attributes)
{
    DataLabel label = new DataLabel(attributes);
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("Ki", 17)))
    {
        ReadDataLabelAttributes(label.GetAttributes());
    }
    return label;
}
/// <summary>
/// Handles the one child element at the reader's current position and writes its result into
/// attributes under a DmlChartDataLabelAttrs key. Every case returns, so the final
/// ReadUnknownElement runs only for a code that has no case.
/// </summary>
private void ReadDataLabelAttributes(DataLabelAttributes attributes)
{
    string str = ElementReader.GetLocalName();
    if (str == null)
    {
        ReadUnknownElement();
        return;
    }
    // Built on first use and shared by ReadDataLabels and ReadDataLabelItem through this method.
    if (LookupTables.StringCodeTable51 == null)
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
        dictionary.Add(PdfNamedAction.DecryptString("FR", 7), 0);
        dictionary.Add(PdfNamedAction.DecryptString("yy", 7), 1);
        dictionary.Add(PdfNamedAction.DecryptString("ye", 7), 2);
        dictionary.Add(PdfNamedAction.DecryptString("dN", 7), 3);
        dictionary.Add(PdfNamedAction.DecryptString("Fy", 7), 4);
        dictionary.Add(PdfNamedAction.DecryptString("xZ", 7), 5);
        dictionary.Add(PdfNamedAction.DecryptString("In", 7), 6);
        dictionary.Add(PdfNamedAction.DecryptString("Dc", 7), 7);
        dictionary.Add(PdfNamedAction.DecryptString("Hk", 7), 8);
        dictionary.Add(PdfNamedAction.DecryptString("mI", 7), 9);
        dictionary.Add(PdfNamedAction.DecryptString("Eq", 7), 10);
        dictionary.Add(PdfNamedAction.DecryptString("Ds", 7), 11);
        dictionary.Add(PdfNamedAction.DecryptString("4z", 7), 12);
        dictionary.Add(PdfNamedAction.DecryptString("CJ", 7), 13);
        dictionary.Add(PdfNamedAction.DecryptString("Hj", 7), 14);
        dictionary.Add(PdfNamedAction.DecryptString("Ir", 7), 15);
        LookupTables.StringCodeTable51 = dictionary;
    }
    int num;
    if (!LookupTables.StringCodeTable51.TryGetValue(str, out num))
    {
        ReadUnknownElement();
        return;
    }
    switch (num)
    {
        case 0:
            // Flags read this way fall back to true when the attribute is missing.
            attributes.SetAttribute(DmlChartDataLabelAttrs.Delete, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), true));
            return;
        case 1:
            // The position parser receives the attribute value or a fixed fallback string.
            attributes.SetAttribute(DmlChartDataLabelAttrs.DLblPos, ChartEnumLookup.ParseDataLabelPosition(ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), PdfNamedAction.DecryptString("Hf", 7))));
            return;
        case 2:
            attributes.SetAttribute(DmlChartDataLabelAttrs.Idx, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), 0));
            return;
        case 3:
            // The manual layout may be null, and it is stored under Layout as it is.
            attributes.SetAttribute(DmlChartDataLabelAttrs.Layout, ReadManualLayout(ElementReader));
            return;
        case 4:
            // ReadNumberFormatInfo reads attributes of the current child, not its children.
            attributes.SetAttribute(DmlChartDataLabelAttrs.NumFmt, ReadNumberFormatInfo(ElementReader));
            return;
        case 5:
            attributes.SetAttribute(DmlChartDataLabelAttrs.Separator, ElementReader.ReadElementText());
            return;
        case 6:
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), true));
            return;
        case 7:
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), true));
            return;
        case 8:
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), true));
            return;
        case 9:
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), true));
            return;
        case 10:
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), true));
            return;
        case 11:
            attributes.SetAttribute(DmlChartDataLabelAttrs.ShowVal, ElementReader.GetAttribute(PdfNamedAction.DecryptString("FR", 7), true));
            return;
        case 12:
            // The shape style and, in case 14, the text body are built fresh for each occurrence
            // and stored whole, unlike the in-place fills used elsewhere.
            SeriesStyle style = new SeriesStyle();
            ReadNumberFormat(ElementReader, style);
            attributes.SetAttribute(DmlChartDataLabelAttrs.SpPr, style);
            return;
        case 13:
            attributes.SetAttribute(DmlChartDataLabelAttrs.Tx, ReadText(ElementReader));
            return;
        case 14:
            ChartTextBody textBody = new ChartTextBody();
            ReadLabelsBlock(ElementReader, textBody);
            attributes.SetAttribute(DmlChartDataLabelAttrs.TxPr, textBody);
            return;
        case 15:
            SkipElement();
            return;
    }
    ReadUnknownElement();
}
/// <summary>
/// Reads error bars through StringCodeTable52, which has nine codes. Bar type, direction and value
/// type are parsed from strings that fall back to empty. It also reads the plus and custom-plus
/// value blocks, a caps flag (default true), a shape style into ValueSeries(), a standard value
/// (default 0) and one skipped code.
/// </summary>
internal ChartErrorBars ReadErrorBars(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartErrorBars errorBars = new ChartErrorBars();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("", 10)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        if (LookupTables.StringCodeTable52 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 0);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 1);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 2);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 3);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 4);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 5);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 6);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 7);
            dictionary.Add(PdfNamedAction.DecryptString("", 10), 8);
            LookupTables.StringCodeTable52 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable52.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            case 0: errorBars.BarType(ChartEnumLookup.ParseErrorBarType(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 10), ""))); break;
            case 1: errorBars.Direction(ChartEnumLookup.ParseErrorBarDirection(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 10), ""))); break;
            case 2: errorBars.ValueType(ChartEnumLookup.ParseErrorValueType(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 10), ""))); break;
            // Both value blocks are filled in place through the ReadLabelsBlock overload that
            // matches their type.
            case 3: ReadLabelsBlock(ElementReader, errorBars.PlusValues()); break;
            case 4: ReadLabelsBlock(ElementReader, errorBars.CustomPlusValues()); break;
            case 5: errorBars.ShowCaps(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 10), true)); break;
            case 6: ReadNumberFormat(ElementReader, errorBars.ValueSeries()); break;
            case 7: errorBars.StandardValue(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 10), 0d)); break;
            case 8: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return errorBars;
}
/// <summary>
/// Fills a ChartDataSource from whatever element it starts on. The first branch installs a new
/// string ChartSeriesValues as Source and the second a numeric one; each then reads points into it.
/// The third branch, which matches any of three names, stores a Fallback from ReadDataReference,
/// and that method takes the value type from the child's own name.
/// </summary>
internal void ReadLabelsBlock(ChartXmlReader reader, ChartDataSource source)
{
    BeginElement(reader);
    string str = ElementReader.GetLocalName();
    while (ElementReader.ReadNextChild(str))
    {
        string b = ElementReader.GetLocalName();
        if (b == PdfNamedAction.DecryptString("", 0))
        {
            // The new values object replaces any earlier Source before it is filled, so the last
            // such child wins.
            source.set_Source(new ChartSeriesValues(DmlChartValueType.String, false));
            ReadLabelsBlock(ElementReader, source.get_Source());
        }
        else if (b == PdfNamedAction.DecryptString("", 0))
        {
            source.set_Source(new ChartSeriesValues(DmlChartValueType.Numeric, false));
            ReadLabelsBlock(ElementReader, source.get_Source());
        }
        else if (b == PdfNamedAction.DecryptString("", 0) || b == PdfNamedAction.DecryptString("", 0) || b == PdfNamedAction.DecryptString("", 0))
        {
            source.set_Fallback(ReadDataReference(ElementReader));
        }
        else
        {
            ReadUnknownElement();
        }
    }
}
/// <summary>
/// Reads a ChartTrendline through StringCodeTable53, which has twelve codes. Its three double
/// values fall back to 0 and its two flags to true, while order and period are integers falling
/// back to 0. It also reads a label from element text, a shape style into Format(), a block from
/// ReadTrendlineLabel and a kind parsed by ParseTrendlineType.
/// </summary>
internal ChartTrendline ReadTextBody(ChartXmlReader reader)
{
    BeginElement(reader);
    ChartTrendline trendline = new ChartTrendline();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("", 15)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        // Built on first use and then shared.
        if (LookupTables.StringCodeTable53 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 0);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 1);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 2);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 3);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 4);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 5);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 6);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 7);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 8);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 9);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 10);
            dictionary.Add(PdfNamedAction.DecryptString("", 15), 11);
            LookupTables.StringCodeTable53 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable53.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            case 0: trendline.Spacing(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), 0d)); break;
            case 1: trendline.IsVisible(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), true)); break;
            case 2: trendline.IsSmoothed(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), true)); break;
            case 3: trendline.Intercept(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), 0d)); break;
            case 4: trendline.Offset(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), 0d)); break;
            case 5: trendline.Label(ElementReader.ReadElementText()); break;
            case 6: trendline.Order(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), 0)); break;
            case 7: trendline.Period(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), 0)); break;
            case 8: ReadNumberFormat(ElementReader, trendline.Format()); break;
            // ReadTrendlineLabel is private and continues on the child just matched, without
            // BeginElement.
            case 9: trendline.Data(ReadTrendlineLabel()); break;
            case 10: trendline.Kind(ChartEnumLookup.ParseTrendlineType(ElementReader.GetAttribute(PdfNamedAction.DecryptString("", 15), ""))); break;
            case 11: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return trendline;
}
/// <summary>
/// Private; reads a trendline label into a new ResourceSet through StringCodeTable54. It takes a
/// manual layout, number-format info read from attributes, a shape style into Fonts(), text and a
/// block into Images(); one code is skipped.
/// </summary>
private ResourceSet ReadTrendlineLabel()
{
    ResourceSet label = new ResourceSet();
    while (ElementReader.ReadNextChild(PdfNamedAction.DecryptString("aU", 5)))
    {
        string b = ElementReader.GetLocalName();
        if (b == null)
        {
            ReadUnknownElement();
            continue;
        }
        if (LookupTables.StringCodeTable54 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(PdfNamedAction.DecryptString("cQ", 5), 0);
            dictionary.Add(PdfNamedAction.DecryptString("Fg", 5), 1);
            dictionary.Add(PdfNamedAction.DecryptString("eh", 5), 2);
            dictionary.Add(PdfNamedAction.DecryptString("cZ", 5), 3);
            dictionary.Add(PdfNamedAction.DecryptString("eE", 5), 4);
            dictionary.Add(PdfNamedAction.DecryptString("jk", 5), 5);
            LookupTables.StringCodeTable54 = dictionary;
        }
        int num;
        if (!LookupTables.StringCodeTable54.TryGetValue(b, out num))
        {
            ReadUnknownElement();
            continue;
        }
        switch (num)
        {
            // The manual layout may be null when its inner layout child is missing.
            case 0: label.Style(ReadManualLayout(ElementReader)); break;
            case 1: label.Paint(ReadNumberFormatInfo(ElementReader)); break;
            case 2: ReadNumberFormat(ElementReader, label.Fonts()); break;
            case 3: label.Text(ReadText(ElementReader)); break;
            case 4: ReadLabelsBlock(ElementReader, label.Images()); break;
            case 5: SkipElement(); break;
            default: ReadUnknownElement(); break;
        }
    }
    return label;
}
}
