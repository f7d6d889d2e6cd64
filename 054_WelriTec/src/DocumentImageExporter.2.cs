using System;
using WelriTec.Documents;
using WelriTec;
using System.Drawing;
using System.IO;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

internal class DocumentImageExporter
{
    ToPdfParameterList _to;
    /// <summary>
    /// Created on first read and then reused, so settings made through this property carry over to
    /// every later export. Setting null makes the next read create a fresh default list.
    /// </summary>
    public ToPdfParameterList ToPdfParameters
    {
        get
        {
            if (this._to != null)
            {
                return this._to;
            }
            return this._to = new ToPdfParameterList();
        }
        set
        {
            this._to = value;
        }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentImageExporter"/> class.
    /// </summary>
    public DocumentImageExporter(int startPage, int endPage, Stream vStream, ImageFormat type)
    {


        if (type == ImageFormat.Emf)
        {
            if (vStream == null)
            {
                vStream = new MemoryStream();
            }
        }
    }

    public DocumentImageExporter()
    {
    }

    public DocumentImageExporter(int from, int to, String path, ImageFormat type)
        : this(from, to, (Stream)null, type)
    { }

    /// <summary>
    /// Convert to Image with parameter IsHidden
    /// </summary>
    /// <param name="document"></param>
    /// <param name="type"></param>
    /// <param name="isHidden"></param>
    internal void ExportWithHiddenFlag(Document document, ImageType type, bool isHidden)
    {
        // A new parameter list is built for each call, so ToPdfParameters is neither read nor
        // changed here. Only IsHidden is set and every other option keeps its default.
        RenderWithParameters(document, type, new ToPdfParameterList() { IsHidden = isHidden });
    }

    /// <summary>
    /// Convert all page of document to Image with the given parameters.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="type"></param>
    /// <param name="toPdfParameterList"></param>
    internal void RenderWithParameters(Document document, ImageType type, ToPdfParameterList toPdfParameterList)
    {
        DocumentPaginator layouter = new DocumentPaginator();
        layouter.SetPdfParameters(toPdfParameterList);
        layouter.Initialize(document);
        layouter.RenderPagesToImages(type);
    }



    /// <summary>
    /// Convert document to image stream.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public Image[] GetPageImages(Document document, ImageType type)
    {
        // Passes no metafile stream, so images are returned only as the array.
        return GetPageImagesToStream(document, type, null);
    }


    /// <summary>
    /// Convert document to image stream.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="type"></param>
    /// <param name="emfStream"></param>
    /// <returns></returns>
    public Image[] GetPageImagesToStream(Document document, ImageType type, MemoryStream emfStream)
    {
        using (DocumentPaginator layouter = new DocumentPaginator())
        {
            // Uses the shared ToPdfParameters, so options set on this exporter apply to the
            // render.
            layouter.SetPdfParameters(ToPdfParameters);
            layouter.SetImageType(type);
            layouter.Initialize(document);
            return layouter.RenderPages(0, -1, type, emfStream, true);
        }

    }

    public Stream SaveImageToStream(int i, Document document, System.Drawing.Imaging.ImageFormat format)
    {
        Stream stream = null;
        Image[] images = null;
        MemoryStream memoryStream = new MemoryStream();
        using (DocumentPaginator layouter = new DocumentPaginator())
        {
            layouter.SetPdfParameters(ToPdfParameters);
            layouter.Initialize(document);
            // For Emf, the layouter's page stream is returned as is and memoryStream stays unused.
            // Other formats render to a metafile Image first and are then re-encoded into the
            // requested format.
            if (format == System.Drawing.Imaging.ImageFormat.Emf)
            {
                stream = layouter.RenderPagesToStream(i, 1, ImageType.Metafile, null);
                return stream;
            }
            images = layouter.RenderPages(i, 1, ImageType.Metafile, null, true);
            // Returns null instead of throwing when no image exists at index i.
            if (images == null || i >= images.Length || images[i] == null)
            {
                stream = null;
            }
            else
            {
                // Image.Save leaves the stream position at its end, so callers must rewind the
                // stream before reading it.
                images[i].Save(memoryStream, format);
                stream = memoryStream;
            }
        }
        return stream;
    }


    /// <summary>
    /// Get the specified pages of document to image stream.
    /// </summary>
    /// <param name="startPage"></param>
    /// <param name="endPage"></param>
    /// <param name="document"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public Image[] GetPageImageRange(int startPage, int endPage, Document document, ImageType type)
    {
        DocumentPaginator layouter = new DocumentPaginator();
        layouter.SetPdfParameters(ToPdfParameters);
        layouter.SetImageType(type);
        layouter.Initialize(document);
        return layouter.RenderPages(startPage, endPage, type, null, true);
    }
}
