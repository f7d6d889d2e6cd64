/*
 * Writes a tree of content elements to a stream by acting as a visitor. Each Visit or End callback
 * passes its element to the content writer of a DocumentWriter2 that wraps the stream and the page
 * resources. Elements enter through VisitElement, which lets each element call back the matching
 * method. Marked sections, graphics-state groups and text blocks are therefore written as paired
 * begin and end calls around their children. Raster pictures are written directly, while Emf and
 * Wmf pictures are converted into a content stream and visited again through this same writer.
 * Flush pushes buffered output to the stream.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Base;

internal class ContentStreamWriter : IElementVisitor
{
    private readonly OperatorBuffer operatorBuffer;
    private PageResources resources;
    private DocumentWriter2 writer;

    /// <summary>
    /// The resources may be null; VisitPaint checks for null before reading SimplifyPaint.
    /// </summary>
    public ContentStreamWriter(Stream stream, PageResources resources)
    {
        this.resources = resources;
        writer = new DocumentWriter2(stream, resources);
        operatorBuffer = new OperatorBuffer(new OperatorBufferHandler(), false);
    }

    public override void VisitElement(ContentElement element)
    {
        // Double dispatch: the element chooses the Visit method for its own type and passes itself
        // back to this writer.
        element.Accept(this);
    }

    public override void Flush()
    {
        writer.Flush();
    }

    public override void VisitMarkedSection(MarkedSection section)
    {
        // The section size is handed to the writer at the start; EndMarkedSection closes the
        // section.
        writer.BeginSection(section.GetSize());
    }

    public override void EndMarkedSection(MarkedSection section)
    {
        writer.EndSection();
    }

    public override void VisitGraphicsState(ContentStream content)
    {
        writer.GetContentWriter().BeginGroup(content);
    }

    public override void EndGraphicsState(ContentStream content)
    {
        writer.GetContentWriter().EndGroup(content);
    }

    public override void VisitImage(FloatingElement image)
    {
        writer.GetContentWriter().WriteImage(image);
    }

    public override void VisitPath(ShapePath path)
    {
        writer.GetContentWriter().WritePath(path);
    }

    public override void VisitPathFill(ShapePath path)
    {
        writer.GetContentWriter().FillPath(path);
    }

    public override void VisitText(PathFigure2 text)
    {
        writer.GetContentWriter().BeginText(text);
    }

    public override void EndText(PathFigure2 text)
    {
        writer.GetContentWriter().EndText(text);
    }

    public override void VisitPaint(PointList points)
    {
        // When resources are present and SimplifyPaint is on, the simplified form replaces the
        // normal paint output, and the return keeps both from being written.
        if (resources != null && resources.SimplifyPaint)
        {
            writer.GetContentWriter().WriteSimplifiedPaint(points);
            return;
        }
        writer.GetContentWriter().WritePaint(points);
    }

    public override void VisitFont(FontElement font)
    {
        writer.GetContentWriter().WriteFont(font);
    }

    public override void VisitAnnotation(AnnotationElement annotation)
    {
        writer.GetContentWriter().WriteAnnotation(annotation);
    }

    public override void VisitColor(ColorElement color)
    {
        writer.GetContentWriter().WriteColor(color);
    }

    public override void VisitLink(PsHyperlink link)
    {
        writer.GetContentWriter().WriteLink(link);
    }

    public override void VisitPicture(BitmapElement picture)
    {
        // The link is written before the picture for every format, including formats that are then
        // dropped by the default case.
        if (picture.GetLink() != null)
        {
            VisitLink(picture.GetLink());
        }
        // Unknown and raster formats are written as they are, Emf and Wmf continue to the
        // conversion below, and any other format writes nothing more.
        switch (picture.GetFormat())
        {
            case FileFormat.Unknown:
            case FileFormat.Jpeg:
            case FileFormat.Png:
            case FileFormat.Bmp:
            case FileFormat.Tiff:
            case FileFormat.Gif:
                writer.GetContentWriter().WritePicture(picture);
                return;
            case FileFormat.Emf:
            case FileFormat.Wmf:
                break;
            default:
                return;
        }
        // The metafile bytes are read into a fresh cache marked ready, then converted at the
        // picture's placement by the enhanced-metafile converter or, otherwise, by ImageCodec.
        ByteReader reader = new ByteReader(picture.GetData());
        PageCache cache = new PageCache();
        cache.IsReady = true;
        ContentStream content;
        if (reader.IsEnhancedMetafile())
        {
            EnhancedMetadorraRener converter = new EnhancedMetadorraRener(reader, cache);
            content = converter.Convert(picture.GetPlacement(), false);
        }
        else
        {
            ImageCodec codec = new ImageCodec(reader, cache);
            content = codec.Convert(picture.GetPlacement(), false);
        }
        // A conversion that returns null leaves the picture out without error.
        if (content == null)
        {
            return;
        }
        // The converted stream carries the picture's link and is visited by this writer, so its
        // shapes pass through the same Visit methods as page content.
        content.SetLink(picture.GetLink());
        content.Accept(this);
    }

    public override void VisitShading(MarkerElement shading)
    {
        writer.GetContentWriter().WriteShading(shading);
    }

    public override void VisitPattern(BookmarkElement pattern)
    {
        writer.GetContentWriter().WritePattern(pattern);
    }

    public override void VisitBrush(BrushElement brush)
    {
        writer.GetContentWriter().WriteBrush(brush);
    }

    public DocumentWriter2 GetOperatorWriter()
    {
        return writer;
    }
}
