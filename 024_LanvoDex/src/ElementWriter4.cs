/*
 * Streams a visited content tree into a PageStreamWriter, one page per canvas. A canvas begin
 * opens a page sized to the canvas, element visits then begin or write elements on the current
 * page, and the canvas end raises Visited before closing that page, so canvas visits must bracket
 * element visits. Raster images are written directly, while EMF and WMF images are replayed into a
 * layout tree that goes back through this same visitor.
 */
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class ElementWriter4 : ContentVisitor
{
    private readonly ImageTileCache tileCache;
    private CompressionSettings settings;
    private PageStreamWriter writer;

    internal event NotifyHandler Visited;

    internal void OnVisited(NotifyArgs args)
    {
        if (Visited != null)
        {
            Visited(this, args);
        }
    }

    public ElementWriter4(Stream stream, CompressionSettings settings)
    {
        this.settings = settings;
        writer = new PageStreamWriter(stream, settings);
        tileCache = new ImageTileCache(new ImageResolver(), false);
    }

    /// <summary>
    /// Hands the element to its own Accept with this visitor, so the element's runtime type picks
    /// which visit method runs.
    /// </summary>
    public override void Visit3(ChartElement element)
    {
        element.Accept(this);
    }

    public override void Flush()
    {
        writer.Flush();
    }

    public override void VisitBegin(Canvas4 canvas)
    {
        writer.BeginPage(canvas.PageSize());
    }

    /// <summary>
    /// Handlers run before EndPage, so they still see the page open. The index is the page count
    /// minus one, so with three pages listed it is 2.
    /// </summary>
    public override void VisitEnd(Canvas4 canvas)
    {
        NotifyArgs args = new NotifyArgs();
        args.Assign(writer);
        args.Assign(writer.CurrentPage());
        args.Assign(writer.Pages().Count() - 1);
        OnVisited(args);
        writer.EndPage();
    }

    public override void VisitAdd(LayoutNode node)
    {
        writer.CurrentPage().BeginElement(node);
    }

    public override void VisitRemove(LayoutNode node)
    {
        writer.CurrentPage().WriteElement(node);
    }

    public override void VisitRemoveItem(TextElement element)
    {
        writer.CurrentPage().WriteElement(element);
    }

    public override void VisitAddItem(ChartPath path)
    {
        writer.CurrentPage().BeginElement(path);
    }

    public override void Accept(ChartPath path)
    {
        writer.CurrentPage().WriteElement(path);
    }

    public override void VisitSet(PathFigure2 figure)
    {
        writer.CurrentPage().WriteElement(figure);
    }

    public override void VisitUnset(PathFigure2 figure)
    {
        writer.CurrentPage().BeginElement(figure);
    }

    /// <summary>
    /// With Flatten set the element is written at once. With no settings, or Flatten off, it is
    /// only begun, like the other container visits.
    /// </summary>
    public override void VisitContent(PathElement element)
    {
        if (settings != null && settings.Flatten)
        {
            writer.CurrentPage().WriteElement(element);
            return;
        }
        writer.CurrentPage().BeginElement(element);
    }

    public override void VisitText(BezierList list)
    {
        writer.CurrentPage().WriteElement(list);
    }

    public override void VisitClip(BezierCommand command)
    {
        writer.CurrentPage().WriteElement(command);
    }

    public override void VisitPath(ArcCommand command)
    {
        writer.CurrentPage().WriteElement(command);
    }

    public override void VisitRestore(LinkElement2 link)
    {
        writer.CurrentPage().WriteElement(link);
    }

    /// <summary>
    /// The clip goes through Visit before the image is handled, so it is emitted ahead of the image
    /// content.
    /// </summary>
    public override void VisitImage(ImageElement2 image)
    {
        if (image.Clip() != null)
        {
            Visit(image.Clip());
        }
        FileFormat format = image.Format();
        // Raster formats, Unknown included, are written directly. Xml, MacPICT and any unlisted
        // format produce no output. Only Emf and Wmf fall through to the replay below.
        switch (format)
        {
            case FileFormat.Unknown:
            case FileFormat.Jpeg:
            case FileFormat.Png:
            case FileFormat.Bmp:
            case FileFormat.Tiff:
            case FileFormat.Gif:
                writer.CurrentPage().WriteElement(image);
                return;
            case FileFormat.Xml:
            case FileFormat.MacPICT:
                return;
            case FileFormat.Emf:
            case FileFormat.Wmf:
                break;
            default:
                return;
        }
        PageContext3 context = new PageContext3(image.Data());
        RenderOptions4 options = new RenderOptions4();
        options.SetVectorOutput(true);
        LayoutNode node = null;
        // The replay path is picked in order: placeable files first, then EMF-only, then
        // EMF+-only, and every other metafile kind through PageRenderer.
        if (context.IsPlaceable())
        {
            MetafilePlayerBase player = new MetafilePlayerBase(context, options);
            node = player.Render(image.Bounds(), false);
        }
        else if (context.MetafileType() == MfMetafileType.EmfOnly)
        {
            EmfRenderer emfRenderer = new EmfRenderer(context, options);
            node = emfRenderer.Render(image.Bounds(), false);
        }
        else if (context.MetafileType() == MfMetafileType.EmfPlusOnly)
        {
            EmfPlusRenderer emfPlusRenderer = new EmfPlusRenderer(context, options);
            if (image.PreferGdi())
            {
                // PreferGdi is set on the shared options object after the renderer is built but
                // before Render runs.
                options.PreferGdi = true;
            }
            node = emfPlusRenderer.Render(image.Bounds(), false);
        }
        else
        {
            PageRenderer pageRenderer = new PageRenderer(context, options);
            node = pageRenderer.Render(image.Bounds(), false);
        }
        // A null result writes nothing. Otherwise the node is parented to the image's clip and
        // visited like any other element, so its paths and text pass through the visit methods
        // above.
        if (node != null)
        {
            node.Parent(image.Clip());
            ((ChartElement)node).Accept(this);
        }
    }

    public override void VisitShading(AnnotationElement element)
    {
        writer.CurrentPage().WriteElement(element);
    }

    public override void VisitForm(FieldElement element)
    {
        writer.CurrentPage().WriteElement(element);
    }

    public override void VisitAnnotation(BorderElement element)
    {
        writer.CurrentPage().WriteElement(element);
    }

    public PageStreamWriter OutputWriter
    {
        get { return writer; }
    }
}
