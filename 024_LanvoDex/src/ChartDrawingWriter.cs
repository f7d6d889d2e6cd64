/*
 * Turns a chart drawing's XML into anchors on a DrawingPart. SaveDrawing reads the XML while the
 * part's name is pushed on the package. ReadDrawing then walks the root's children, and ReadAnchor
 * builds one anchor per child, choosing a point, shape, group or item reader by each grandchild's
 * name. Shapes and groups come from the lazily built StyleCollection, and the lazily built default
 * text style is set on each series of their charts. ReadAnchor and ReadPoint loop over the
 * children of the element the shared reader is on and skip any child they don't handle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartDrawingWriter : ActionParserBase
{
    /// <summary>
    /// Maps anchor child element names to the switch cases in ReadAnchor. It is static, so it is
    /// filled on the first named child seen and then shared by every writer.
    /// </summary>
    private static Dictionary<string, int> anchorChildNames;

    private StyleCollection styles;
    private ChartTextStyle textStyle;

    public ChartDrawingWriter(IComponentProvider provider)
        : base(provider)
    {
    }

    /// <summary>
    /// Created from the current document on first access and kept for the rest of the writer's
    /// life.
    /// </summary>
    private StyleCollection Styles
    {
        get
        {
            if (styles == null)
                styles = new StyleCollection(GetDocument());
            return styles;
        }
    }

    private ChartTextStyle TextStyle
    {
        get
        {
            if (textStyle == null)
            {
                // Built on first use. The Latin typeface comes from the theme's minor font and
                // falls back to a fixed name when the theme gives none. The color comes from the
                // theme's first text color.
                textStyle = new ChartTextStyle();
                textStyle.SetFormat(new DefaultLineFormat());
                textStyle.GetLatinFont().SetTypeface(GetDocument().GetTheme().GetFont(ThemeFont.MinorAscii));
                if (!StringUtil.IsNotEmpty(textStyle.GetLatinFont().GetTypeface()))
                    textStyle.GetLatinFont().SetTypeface(PdfNamedAction.b("", 8));
                textStyle.SetFormat(new ChartItemWrapper(GetDocument().GetTheme().GetColor(ThemeColor.Text1)));
            }
            return textStyle;
        }
    }

    /// <summary>
    /// Reads the drawing xml of a chart and fills the drawing part with its anchors.
    /// </summary>
    internal void SaveDrawing(DrawingPart drawing, string path)
    {
        // The drawing part's name stays pushed while its XML is read. It is popped afterwards,
        // also when no XML is found at path.
        GetDocument().GetPackage().PushPart(drawing.GetPartName());
        XmlDocument document = GetDocument().GetPackage().ReadXml(path);
        if (document != null)
        {
            ActionContext context = new ActionContext(XmlBuilder.CreateReader(document), (Hashtable)null);
            SetContext(context);
            ReadDrawing(drawing);
        }
        GetDocument().GetPackage().PopPart();
    }

    private void ReadDrawing(DrawingPart drawing)
    {
        // Each child of the root becomes one anchor, appended in document order.
        while (ReaderHelper.ReadNextChild(PdfNamedAction.b("", 11)))
        {
            FontEntry anchor = ReadAnchor();
            drawing.GetAnchors().Add(anchor);
        }
    }

    private FontEntry ReadAnchor()
    {
        string parentName = ReaderHelper.GetName();
        // The anchor's type comes from the element's own name, and its children then fill it in.
        FontEntry anchor = new FontEntry(ParseAnchorType(parentName));
        while (ReaderHelper.ReadNextChild(parentName))
        {
            string name = ReaderHelper.GetName();
            int index;
            if (name != null)
            {
                if (anchorChildNames == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(8);
                    names.Add(PdfNamedAction.b("", 19), 0);
                    names.Add(PdfNamedAction.b("", 19), 1);
                    names.Add(PdfNamedAction.b("", 19), 2);
                    names.Add(PdfNamedAction.b("", 19), 3);
                    names.Add(PdfNamedAction.b("", 19), 4);
                    names.Add(PdfNamedAction.b("", 19), 5);
                    names.Add(PdfNamedAction.b("", 19), 6);
                    names.Add(PdfNamedAction.b("", 19), 7);
                    anchorChildNames = names;
                }
                // Cases 1 and 2 both set the secondary point, and cases 3 and 4 both read a shape.
                // Each case ends with continue, so the element it handled is not also skipped.
                if (anchorChildNames.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            anchor.SetPrimary(ReadPoint());
                            continue;
                        case 1:
                        case 2:
                            anchor.SetSecondary(ReadPoint());
                            continue;
                        case 3:
                        case 4:
                            anchor.SetPrimary(ReadShape());
                            continue;
                        case 5:
                            anchor.SetPrimary(ReadGroup());
                            continue;
                        case 6:
                            anchor.SetPrimary(ReadItems());
                            continue;
                        case 7:
                            ReadExtensions();
                            continue;
                    }
                }
            }
            // Null names and names missing from the table are skipped here.
            SkipElement();
        }
        return anchor;
    }

    private PointF ReadPoint()
    {
        string parentName = ReaderHelper.GetName();
        // Coordinates missing from the XML stay 0. For example, an element with only a y child of
        // 5 gives PointF(0, 5). Values are parsed as double and narrowed to float.
        float x = 0f;
        float y = 0f;
        while (ReaderHelper.ReadNextChild(parentName))
        {
            string name = ReaderHelper.GetName();
            if (name != null && (name == PdfNamedAction.b("", 0) || name == PdfNamedAction.b("", 0)))
                x = (float)NumberFormat2.ParseDouble(ReaderHelper.GetValue());
            else if (name != null && (name == PdfNamedAction.b("", 0) || name == PdfNamedAction.b("", 0)))
                y = (float)NumberFormat2.ParseDouble(ReaderHelper.GetValue());
            else
                SkipElement();
        }
        return new PointF(x, y);
    }

    private IChartItem ReadItems()
    {
        ItemCollection items = Styles.GetItemReader().Read(ReaderHelper);
        return items;
    }

    private IChartItem ReadGroup()
    {
        PageObjectFactory group = Styles.ReadGroup(ReaderHelper);
        // The group's template and all of its nested children get the default text style.
        ApplyGroupStyle(group);
        return group;
    }

    private void ApplyGroupStyle(PageObjectFactory group)
    {
        ApplyTextStyle(group.GetTemplate());
        // Nested groups recurse, so styling reaches every depth, and a shape styles its parent's
        // chart.
        foreach (IChartItem item in group.GetChildren())
        {
            if (item is PageObjectFactory)
                ApplyGroupStyle((PageObjectFactory)item);
            if (item is ChildShapeRenderer)
                ApplyTextStyle(((ChildShapeRenderer)item).Parent());
        }
    }

    private IChartItem ReadShape()
    {
        ChildShapeRenderer shape = Styles.GetShapeReader().Read(ReaderHelper);
        ApplyTextStyle(shape.Parent());
        return shape;
    }

    private void ApplyTextStyle(PageCacheItem item)
    {
        // A shape or template without a parent item is left unstyled.
        if (item == null)
            return;
        // The same cached TextStyle instance is passed to the text body of each series.
        foreach (SeriesItem series in item.GetChart().GetSeries())
            series.GetTextBody().GetProperties().SetFormat(TextStyle);
    }

    private static DmlChartUserShapeAnchorType ParseAnchorType(string name)
    {
        // Only the one matching name gives Absolute. Any other name, including null, gives
        // Relative.
        if (name != null && name == PdfNamedAction.b("", 8))
            return DmlChartUserShapeAnchorType.Absolute;
        return DmlChartUserShapeAnchorType.Relative;
    }
}
