/*
 * Reads the user-shape anchors of a chart from an XML part and appends them to the chart object.
 * LoadXml hands a value from the chart to iqt().ᜁ(), loads the document at the given path, and
 * wraps it in a reader that becomes the shared writer field. ReadAnchors then walks that reader,
 * building one anchor per child element. Each anchor gets an origin point, an extent point and a
 * target, and the targets are built through a ChartRoot that is created on first use. Shape and
 * layout targets also receive one default run property set built from theme values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.Actions;

internal class ChartPartBuilder : ChartPartBase
{
    /// <summary>
    /// Maps each child element name to a case index for ReadAnchor; being static, it is filled once
    /// on the first child read and shared by every builder.
    /// </summary>
    private static Dictionary<string, int> anchorElements;
    private ChartRoot root;
    private RunProperties defaultRunProperties;

    public ChartPartBuilder(ParserContext context) : base(context)
    {
    }

    /// <summary>
    /// Created on first access from iqt() and reused for every target that this builder reads.
    /// </summary>
    private ChartRoot Root
    {
        get
        {
            if (root == null)
            {
                root = new ChartRoot(iqt());
            }

            return root;
        }
    }

    /// <summary>
    /// Built once per builder: the Latin font comes from the theme's minor font, the fill comes
    /// from the theme's Text1 color, and the same instance is handed to every text container.
    /// </summary>
    private RunProperties DefaultRunProperties
    {
        get
        {
            if (defaultRunProperties == null)
            {
                defaultRunProperties = new RunProperties();
                defaultRunProperties.SetLatinFont(new NullContentOperation());
                defaultRunProperties.GetLatinFont().ᜁ(iqt().ᜂ().ᜀ(ThemeFont.MinorAscii));
                // When NameComparer.ᜋ returns false for the theme font value, a fixed font name is
                // used instead.
                if (!NameComparer.ᜋ(defaultRunProperties.GetLatinFont().ᜀ()))
                {
                    defaultRunProperties.GetLatinFont().ᜁ(PdfNamedAction.b("", 12));
                }

                defaultRunProperties.SetFill(new LazyStyleProxy(iqt().ᜂ().ᜀ(ThemeColor.Text1)));
            }

            return defaultRunProperties;
        }
    }

    /// <summary>
    /// When ᜃ returns null for the path, no anchors are added and the chart is left unchanged.
    /// </summary>
    internal void LoadXml(ChartData2 chart, string path)
    {
        iqt().ᜁ().ᜀ(chart.ᜋ());
        XmlDocument document = iqt().ᜁ().ᜃ(path);
        if (document != null)
        {
            ActionContext3 context = new ActionContext3(XmlHelper.ᜀ(document), (Hashtable)null);
            // SetWriter stores the reader in the base writer field that every Read method below
            // uses, so it must run before ReadAnchors.
            SetWriter(context);
            ReadAnchors(chart);
        }

        // Runs whether or not a document was loaded, so it always follows the call made with the
        // chart's value at the start.
        iqt().ᜁ().ᜀ();
    }

    private void ReadAnchors(ChartData2 chart)
    {
        // Each pass reads one anchor and appends it, so anchors keep document order.
        while (writer.ᜁ(PdfNamedAction.b("", 2)))
        {
            UserShapeAnchor anchor = ReadAnchor();
            chart.ᜀ().Add(anchor);
        }
    }

    private UserShapeAnchor ReadAnchor()
    {
        // The anchor's element name both picks the absolute or relative type and ends the child
        // loop below.
        string anchorName = writer.ᜎ();
        UserShapeAnchor anchor = new UserShapeAnchor(ParseAnchorType(anchorName));
        while (writer.ᜁ(anchorName))
        {
            string name = writer.ᜎ();
            // A null name goes to ClosePartAndFlush and the loop continues, the same as an unknown
            // name.
            if (name == null)
            {
                ClosePartAndFlush();
                continue;
            }

            if (anchorElements == null)
            {
                Dictionary<string, int> elements = new Dictionary<string, int>(8);
                elements.Add(PdfNamedAction.b("", 13), 0);
                elements.Add(PdfNamedAction.b("", 13), 1);
                elements.Add(PdfNamedAction.b("", 13), 2);
                elements.Add(PdfNamedAction.b("", 13), 3);
                elements.Add(PdfNamedAction.b("", 13), 4);
                elements.Add(PdfNamedAction.b("", 13), 5);
                elements.Add(PdfNamedAction.b("", 13), 6);
                elements.Add(PdfNamedAction.b("", 13), 7);
                anchorElements = elements;
            }

            int index;
            // An unrecognised child is handed to ClosePartAndFlush, so it does not end the anchor.
            if (!anchorElements.TryGetValue(name, out index))
            {
                ClosePartAndFlush();
                continue;
            }

            // Cases 1 and 2 both set Extent, and cases 3 and 4 both build a shape. A later child
            // of the same kind overwrites the earlier value, so Target holds the last target read.
            // Case 7 reads no value.
            switch (index)
            {
                case 0:
                    anchor.Origin = ReadPoint();
                    break;
                case 1:
                case 2:
                    anchor.Extent = ReadPoint();
                    break;
                case 3:
                case 4:
                    anchor.Target = ReadShape();
                    break;
                case 5:
                    anchor.Target = ReadContentLayout();
                    break;
                case 6:
                    anchor.Target = ReadChartPart();
                    break;
                case 7:
                    OpenPartAndFlush();
                    break;
                default:
                    ClosePartAndFlush();
                    break;
            }
        }

        return anchor;
    }

    /// <summary>
    /// A missing coordinate child leaves 0. For example, a point with only an x child holding 12.5
    /// gives PointF(12.5, 0).
    /// </summary>
    private PointF ReadPoint()
    {
        string elementName = writer.ᜎ();
        float x = 0f;
        float y = 0f;
        while (writer.ᜁ(elementName))
        {
            string name = writer.ᜎ();
            // Each coordinate accepts either of two element names, compared after the null check.
            if (name != null && (name == PdfNamedAction.b("", 11) || name == PdfNamedAction.b("", 11)))
            {
                x = (float)sprᴖ.ParseDoubleOrZero(writer.ᜂ());
            }
            else if (name != null && (name == PdfNamedAction.b("", 11) || name == PdfNamedAction.b("", 11)))
            {
                y = (float)sprᴖ.ParseDoubleOrZero(writer.ᜂ());
            }
            else
            {
                ClosePartAndFlush();
            }
        }

        return new PointF(x, y);
    }

    private ChartElement3 ReadChartPart()
    {
        // Unlike shapes and layouts, a chart part gets no default run properties.
        ChartPart part = Root.ᜀ().ᜀ(writer);
        return part;
    }

    private ChartElement3 ReadContentLayout()
    {
        ContentLayout layout = Root.ᜀ(writer);
        // layout.ᜂ() may be null; ApplyDefaultRunProperties then does nothing.
        ApplyDefaultRunProperties(layout.ᜂ());
        return layout;
    }

    private ChartElement3 ReadShape()
    {
        sprΎ shape = Root.ᜁ().ᜀ(writer);
        ApplyDefaultRunProperties(shape.ᜀ());
        return shape;
    }

    private void ApplyDefaultRunProperties(PageRenderer renderer)
    {
        if (renderer == null)
        {
            return;
        }

        // Every container on the renderer's surface is given the same shared DefaultRunProperties
        // object.
        foreach (ContentContainer container in renderer.Surface.ᜂ())
        {
            container.Registry.ᜈ().ᜀ(DefaultRunProperties);
        }
    }

    /// <summary>
    /// Only a match on the first string gives Absolute; any other name, including null, gives
    /// Relative.
    /// </summary>
    private static DmlChartUserShapeAnchorType ParseAnchorType(string name)
    {
        string kind = name;
        if (kind != null)
        {
            if (kind == PdfNamedAction.b("", 13))
            {
                return DmlChartUserShapeAnchorType.Absolute;
            }

            if (kind == PdfNamedAction.b("", 13))
            {
                return DmlChartUserShapeAnchorType.Relative;
            }
        }

        return DmlChartUserShapeAnchorType.Relative;
    }
}
