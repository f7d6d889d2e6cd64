/*
 * Turns an XmlDocument into a RenderedPage. It writes the XML to a memory stream, reads it back,
 * finds a named top-level element, and sends the first recognised child element to one of four
 * loaders. The loaders are created lazily and share one service container. ReadChartContent sets
 * keepOriginalSize, and RenderPage reads it afterwards to choose between keeping the page size and
 * scaling the chart to fit. The reader field is replaced on each RenderPage call and shared by the
 * read methods.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class DocumentRenderer
{
    /// <summary>
    /// Container holding the parent, page and resources, handed to every loader and to the font
    /// metrics.
    /// </summary>
    private readonly IServiceResolver services;
    private ChartLoader layout;
    private ThemeColorMap canvas;
    private RenderOptions options;
    private StyleSheet2 styles;
    /// <summary>
    /// True only when the chart element's keyword maps to index 0 or 1; decides sizing and whether
    /// bounds are applied.
    /// </summary>
    private bool keepOriginalSize;
    private XmlDocumentReader reader;

    public DocumentRenderer(ParentContext parent, PageHandle page, ResourceProvider resources)
    {
        ServiceContainer container = new ServiceContainer();
        container.Register(parent);
        container.Register(page);
        container.Register(resources);
        this.services = container;
    }

    /// <summary>
    /// Created on first access. After SetCanvas(null), the next access creates a fresh one, and the
    /// same holds for the other three loaders.
    /// </summary>
    internal ThemeColorMap Canvas
    {
        get
        {
            if (this.canvas == null)
            {
                this.canvas = new ThemeColorMap(this.services);
            }
            return this.canvas;
        }
    }

    internal void SetCanvas(ThemeColorMap value)
    {
        this.canvas = value;
    }

    internal StyleSheet2 Styles
    {
        get
        {
            if (this.styles == null)
            {
                this.styles = new StyleSheet2(this.services);
            }
            return this.styles;
        }
    }

    internal void SetStyles(StyleSheet2 value)
    {
        this.styles = value;
    }

    internal ChartLoader Layout
    {
        get
        {
            if (this.layout == null)
            {
                this.layout = new ChartLoader(this.services);
            }
            return this.layout;
        }
    }

    internal void SetLayout(ChartLoader value)
    {
        this.layout = value;
    }

    internal RenderOptions Options
    {
        get
        {
            if (this.options == null)
            {
                this.options = new RenderOptions(this.services);
            }
            return this.options;
        }
    }

    internal void SetOptions(RenderOptions value)
    {
        this.options = value;
    }

    /// <summary>
    /// Returns null when no matching top-level element or recognised child is found.
    /// </summary>
    public RenderedPage RenderPage(XmlDocument document, SizeF pageSize, RectangleF bounds, PsUnits units)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            XmlHelper.WriteToStream(document, memoryStream);
            // Rewinds after writing so the reader starts at the first byte rather than at the end
            // of the stream.
            memoryStream.Seek(0L, SeekOrigin.Begin);
            this.reader = new XmlDocumentReader(memoryStream);
            ChartDocument chart = this.ReadChart();
            if (chart == null)
            {
                return null;
            }
            FontMetrics2 metrics = new FontMetrics2(this.services);
            metrics.SetSize(pageSize);
            // The cast assumes the chart builds a ShapeGroup2; any other shape type throws
            // InvalidCastException.
            ShapeGroup2 shape = (ShapeGroup2)chart.CreateShape(metrics);
            RectangleF shapeBounds = this.GetBounds(shape);
            RenderedPage result = new RenderedPage(shape, shapeBounds);
            if (this.keepOriginalSize)
            {
                result.SetSize(pageSize);
            }
            else
            {
                Element2 element = chart.GetElement();
                // Converts the chart element's own width and height with UnitConverter so
                // FitToSize can scale them into pageSize.
                float width = (float)UnitConverter.Convert(element.Width);
                float height = (float)UnitConverter.Convert(element.Height);
                result.FitToSize(width, height, pageSize);
            }
            result.SetUnits(units);
            // Bounds are applied only on the fitting path; a drawing kept at its original size
            // ignores the bounds argument.
            if (!this.keepOriginalSize)
            {
                result.SetBounds(bounds);
            }
            return result;
        }
    }

    private RectangleF GetBounds(ShapeGroup2 shape)
    {
        // Bounds are measured on the built shape, not taken from the element's declared size.
        BoundsCalculator2 calculator = new BoundsCalculator2();
        return calculator.CalculateBounds(shape);
    }

    private ChartDocument ReadChart()
    {
        int num5 = 19;
        // Elements whose local name is not the expected one are skipped, and the loop continues
        // until a match is found or the reader runs out.
        while (this.reader.TryReadElement(PdfNamedAction.DecodeString("ဈẽ", num5)))
        {
            string name = this.reader.GetLocalName();
            if (name != null && name == PdfNamedAction.DecodeString("ဈẽ", num5))
            {
                return this.ReadChartContent();
            }
            this.reader.SkipElement();
        }
        return null;
    }

    private ChartDocument ReadChartContent()
    {
        int num7 = 4;
        // Skip the element's attributes.
        while (this.reader.MoveToNextAttribute())
        {
        }
        while (this.reader.TryReadElement(PdfNamedAction.DecodeString("Ưưư", num7)))
        {
            string text = this.reader.GetLocalName();
            if (text != null)
            {
                // The name-to-index table is built only once and stored in KeywordTable, so all
                // instances share it after the first call.
                if (KeywordTable.ChartTypes == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 0);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 1);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 2);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 3);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 4);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 5);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 6);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 7);
                    dictionary.Add(PdfNamedAction.DecodeString("Ưưư", num7), 8);
                    KeywordTable.ChartTypes = dictionary;
                }
                int num;
                if (KeywordTable.ChartTypes.TryGetValue(text, out num))
                {
                    // Indices 0 and 1 load a drawing at its original size. Each other index
                    // selects one loader path and turns on fitting. Indices 5 and 6 go through the
                    // canvas extension, and 7 and 8 go through the canvas itself.
                    switch (num)
                    {
                        case 0:
                        case 1:
                            this.keepOriginalSize = true;
                            return this.Canvas.LoadDrawing(this.reader);
                        case 2:
                            this.keepOriginalSize = false;
                            return this.Styles.Load(this.reader);
                        case 3:
                            this.keepOriginalSize = false;
                            return this.Layout.LoadChart(this.reader);
                        case 4:
                            this.keepOriginalSize = false;
                            return this.Options.Load(this.reader);
                        case 5:
                        case 6:
                            this.keepOriginalSize = false;
                            return this.Canvas.GetExtension().Load(this.reader);
                        case 7:
                        case 8:
                            this.keepOriginalSize = false;
                            return this.Canvas.Load(this.reader);
                    }
                }
            }
            // A child that is unnamed or not in the table is skipped. If no child matches, the
            // method returns null and RenderPage returns null as well.
            this.reader.SkipElement();
        }
        return null;
    }
}
