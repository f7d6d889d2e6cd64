/*
 * Writes an element tree out as a PDF through a PdfDocument2 built over the given stream. Entering
 * a PageElement opens a page and leaving it ends that page. Every other handler sends its element
 * to the page returned by GetCurrentPage, using either Write or Emit. Reset calls Finish on the
 * document, so it belongs after the last page. EMF and WMF images are converted into a
 * DocumentNode and fed back through this same writer.
 */
using System;
using System.Text;

using System.IO;

#region ContentStreamWriter

internal class ContentStreamWriter : ElementVisitor
{
    #region Fields

    private  readonly RecordScaler recordScaler;
    /// <summary>
    /// May be null; only Enter(Polyline) reads it after construction, and its null check sends a
    /// polyline to Emit in that case.
    /// </summary>
    private ExportOptions options;
    private PdfDocument2 document;

    #endregion

    #region Constructors

    public ContentStreamWriter(System.IO.Stream stream, ExportOptions options)
    {
        this.options = options;
        document = new PdfDocument2(stream, options);
        this.recordScaler = new RecordScaler(new MetafileRenderingOptions(), false);
    }
    #endregion

    #region Methods

    /// <summary>
    /// The node's Accept picks the Enter or Exit overload for its own type, so this call alone
    /// drives the whole walk.
    /// </summary>
    public override void VisitNode(ElementNode node)
    {
        node.Accept(this);
    }

    /// <summary>
    /// This finishes the output document instead of clearing state, so the writer is not reusable
    /// for a second document afterwards.
    /// </summary>
    public override void Reset()
    {
        document.Finish();
    }

    public override void Enter(PageElement page)
    {
        document.AddPage(page.Size);
    }

    public override void Exit(PageElement page)
    {
        document.EndPage();
    }

    public override void Enter(DocumentNode node)
    {
        document.GetCurrentPage().Write(node);
    }

    public override void Exit(DocumentNode node)
    {
        document.GetCurrentPage().Emit(node);
    }

    public override void Enter(TextElement2 text)
    {
        document.GetCurrentPage().Write(text);
    }

    /// <summary>
    /// The order here is the reverse of DocumentNode: Emit runs on Enter and Write runs on Exit.
    /// The same holds for PathFigure2 below.
    /// </summary>
    public override void Enter(PathShape path)
    {
        document.GetCurrentPage().Emit(path);
    }

    public override void Exit(PathShape path)
    {
        document.GetCurrentPage().Write(path);
    }

    public override void Enter(PathFigure2 figure)
    {
        document.GetCurrentPage().Emit(figure);
    }

    public override void Exit(PathFigure2 figure)
    {
        document.GetCurrentPage().Write(figure);
    }

    public override void Enter(Polyline polyline)
    {
        // Write is used only when options exist and FlushPending is set. Otherwise, including when
        // options is null, the polyline goes to Emit.
        if (options != null && options.FlushPending)
        {
            document.GetCurrentPage().Write(polyline);
            return;
        }
        document.GetCurrentPage().Emit(polyline);
    }

    public override void Enter(ElementList4 list)
    {
        document.GetCurrentPage().Write(list);
    }

    public override void Enter(BezierCurveElement curve)
    {
        document.GetCurrentPage().Write(curve);
    }

    public override void Enter(ArcElement arc)
    {
        document.GetCurrentPage().Write(arc);
    }

    /// <summary>
    /// There is no Enter handler for GraphicsState. Enter(ImageElement) also calls this method
    /// directly, so an image's context is written before the image itself.
    /// </summary>
    public override void Exit(GraphicsState state)
    {
        document.GetCurrentPage().Write(state);
    }

    public override void Enter(ImageElement image)
    {
        if (image.Context != null)
            Exit(image.Context);
        // Unknown and raster formats are written as they are. Xml and MacPICT write nothing, and
        // so does any format not listed here.
        switch (image.Format)
        {
            case LanvoDex.General.Paper.Base.FileFormat.Unknown:
                document.GetCurrentPage().Write(image);
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Xml:
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Emf:
            case LanvoDex.General.Paper.Base.FileFormat.Wmf:
                {
                    // The metafile bytes are converted into a DocumentNode at the image's size and
                    // given the image's context. Visiting that node with this writer places its
                    // drawing commands on the current page.
                    MetafileImage reader = new MetafileImage(image.Data);

                    MetafileImportSettings settings = new MetafileImportSettings();
                    settings.SetEnabled(true);
                    MetadorraRener converter = new MetadorraRener(reader, settings);
                    DocumentNode node = converter.Convert(image.Size, false);
                    node.SetSettings(image.Context);
                    node.Accept(this);
                    break;
                }
            case LanvoDex.General.Paper.Base.FileFormat.MacPICT:
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
            case LanvoDex.General.Paper.Base.FileFormat.Png:
            case LanvoDex.General.Paper.Base.FileFormat.Bmp:
            case LanvoDex.General.Paper.Base.FileFormat.Tiff:
            case LanvoDex.General.Paper.Base.FileFormat.Gif:
                document.GetCurrentPage().Write(image);
                break;
        }
    }

    public override void Enter(PositionedText text)
    {
        document.GetCurrentPage().Write(text);
    }

    public override void Enter(MarkerElement marker)
    {
        document.GetCurrentPage().Write(marker);
    }

    public override void Enter(LayerElement layer)
    {
        document.GetCurrentPage().Write(layer);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Exposes the underlying document so callers can reach the output once Reset has finished it.
    /// </summary>
    public PdfDocument2 Buffer
    {
        get { return this.document; }
    }
    #endregion
}

#endregion
