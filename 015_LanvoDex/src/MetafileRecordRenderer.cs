/*
 * Draws a tree of drawing elements into a PDF by visiting each one and forwarding it to the
 * current page of a PdfDocumentWriter. Visiting a SizedShape adds a page of that size and
 * processing it closes the page, so the draws made between those two calls land on that page.
 * Reset writes the finished document. Embedded metafile images are played back into a drawing
 * result, which is then visited through this same renderer so that its elements reach the page the
 * image sits on.
 */
using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
internal class MetafileRecordRenderer : Dispatcher
{
    private readonly MetadorraRener converter;
    private PdfWriterSettings settings;
    private PdfDocumentWriter documentWriter;
    public MetafileRecordRenderer(Stream stream, PdfWriterSettings writerSettings)
    {
        settings = writerSettings;
        documentWriter = new PdfDocumentWriter(stream, writerSettings);
        converter = new MetadorraRener(new RenderingOptions(), false);
    }
    public override void Visit(PathElement2 element) =>  element.Accept(this);
    public override void Reset() => documentWriter.WriteDocument();
    public override void Visit(SizedShape shape) => documentWriter.AddPage(shape.Size());
    public override void Process(SizedShape shape) => documentWriter.ClosePage();
    public override void Visit(ChartSeriesElement element) => documentWriter.CurrentPage().Draw(element);
    public override void Process(ChartSeriesElement element) => documentWriter.CurrentPage().DrawAlternate(element);
    public override void Visit(TextElement5 element) => documentWriter.CurrentPage().Draw(element);
    public override void Visit(PathGeometry2 geometry) => documentWriter.CurrentPage().DrawAlternate(geometry);
    public override void Process(PathGeometry2 geometry) => documentWriter.CurrentPage().Draw(geometry);
    public override void Visit(PathBuilder4 builder) => documentWriter.CurrentPage().DrawAlternate(builder);
    public override void Process(PathBuilder4 builder) => documentWriter.CurrentPage().Draw(builder);
    public override void Visit(PointListElement element)
    {
        // With no settings, or with EmbedFonts turned off, the element takes the alternate drawing
        // path.
        if (settings == null || !settings.EmbedFonts)
            documentWriter.CurrentPage().DrawAlternate(element);
        else
            documentWriter.CurrentPage().Draw(element);
    }
    public override void Visit(ObjectList list) => documentWriter.CurrentPage().Draw(list);
    public override void Visit(QuadrilateralShape shape) => documentWriter.CurrentPage().Draw(shape);
    public override void Visit(ArcPathBuilder builder) => documentWriter.CurrentPage().Draw(builder);
    public override void Process(PsHyperlink hyperlink) => documentWriter.CurrentPage().Draw(hyperlink);
    public override void Visit(EmbeddedImage image)
    {
        // A linked image has its hyperlink drawn before the image itself.
        if (image.GetLink() != null)
        {
            Process(image.GetLink());
        }
        // Raster formats and Unknown are drawn directly and return, and any other format except
        // EMF and WMF is dropped. Only EMF and WMF break out of the switch into the metafile
        // playback below.
        switch (image.GetFormat())
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                break;
            case FileFormat.Unknown:
            case FileFormat.Jpeg:
            case FileFormat.Png:
            case FileFormat.Bmp:
            case FileFormat.Tiff:
            case FileFormat.Gif:
                documentWriter.CurrentPage().Draw(image);
                return;
            default:
                return;
        }
        MetafileImage metafile = new MetafileImage(image.GetData());
        PageRecorder recorder = new PageRecorder();
        recorder.IsFrozen(true);
        ChartSeriesElement renderer;
        // A placeable file, an EMF-only file and an EMF+-only file each use a different player,
        // and every other metafile goes to MetafileRenderer2. All of them capture at the image's
        // size.
        if (metafile.IsPlaceable())
        {
            renderer = new MetafilePlayer2(metafile, recorder).TryCapture(image.GetSize(), false);
        }
        else if (metafile.GetMetafileType() == MfMetafileType.EmfOnly)
        {
            renderer = new FieldLayoutBuilder(metafile, recorder).TryCapture(image.GetSize(), false);
        }
        else if (metafile.GetMetafileType() == MfMetafileType.EmfPlusOnly)
        {
            EmfCommentRecordHandler handler = new EmfCommentRecordHandler(metafile, recorder);
            // Only on the EMF+-only path does a visible image also mark the recorder as exported.
            if (image.GetVisible())
            {
                recorder.isExported = true;
            }
            renderer = handler.TryCapture(image.GetSize(), false);
        }
        else
        {
            renderer = new MetafileRenderer2(metafile, recorder).TryCapture(image.GetSize(), false);
        }
        // When playback captures nothing, nothing is drawn for the image, though its link has
        // already been emitted.
        if (renderer == null)
        {
            return;
        }
        renderer.Format(image.GetLink());
        // Re-enters this visitor so that the captured elements are drawn on the current page.
        renderer.Accept((Dispatcher)this);
    }
    public override void Visit(LocatedText text) => documentWriter.CurrentPage().Draw(text);
    public override void Visit(TextMarker marker) => documentWriter.CurrentPage().Draw(marker);
    public override void Visit(PsLine line) => documentWriter.CurrentPage().Draw(line);
    [System.Runtime.CompilerServices.SpecialName]
    public PdfDocumentWriter Writer() => documentWriter;
}
