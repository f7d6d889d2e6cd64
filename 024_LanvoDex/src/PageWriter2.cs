/*
 * Walks render elements as a visitor and writes each one into a ContentWriter's output, either
 * through Open or through Add depending on the element kind. VisitValue opens a block and
 * VisitBlock closes it, raising the changed event first so handlers see the still-open block.
 * Metafile images are turned into content by a renderer chosen by metafile type, and that content
 * is then visited by this same writer. Finish must come last because it closes the writer.
 */
using System;

internal class PageWriter2 : RenderState
{
    private readonly StreamPool streamPool;
    private CompressionOptions options;

    private ChangeHandler2 changed;

    private ContentWriter writer;

    public override void Visit3(PdfElement2 element)
    {
        // Double dispatch: the element calls back the Visit method that matches its own type.
        element.Accept(this);
    }

    public override void Finish()
    {
        writer.Close();
    }

    public override void VisitValue(RenderContext2 context)
    {
        writer.BeginBlock(context.Bounds());
    }

    public override void VisitBlock(RenderContext2 context)
    {
        // The buffer hands handlers the writer, its output and the index of the current block.
        ContentBuffer buffer = new ContentBuffer();
        buffer.Set(writer);
        buffer.Set(writer.Output());
        // Index of the last block in the list; with three blocks this gives 2.
        buffer.Set(writer.Blocks().Count() - 1);
        RaiseChanged(buffer);
        // EndBlock runs only after every handler returns, so a handler that throws leaves the
        // block open.
        writer.EndBlock();
    }

    public override void VisitContent(PdfAnnotation content)
    {
        writer.Output().Open(content);
    }

    public override void ExitContent(PdfAnnotation content)
    {
        writer.Output().Add(content);
    }

    public override void VisitText(PdfText text)
    {
        writer.Output().Add(text);
    }

    public override void VisitImage(GraphicsPath3 path)
    {
        writer.Output().Open(path);
    }

    public override void VisitDeferred(GraphicsPath3 path)
    {
        writer.Output().Add(path);
    }

    public override void VisitShape(BezierSegment2 segment)
    {
        writer.Output().Add(segment);
    }

    public override void ExitShape(BezierSegment2 segment)
    {
        writer.Output().Open(segment);
    }

    public override void VisitPicture(IPointList picture)
    {
        // Without options, or with EmbedPictures off, a picture is opened instead of added.
        if (options == null || !options.EmbedPictures)
        {
            writer.Output().Open(picture);
            return;
        }

        writer.Output().Add(picture);
    }

    public override void VisitLine(BezierSequence line)
    {
        writer.Output().Add(line);
    }

    public override void VisitTable(BezierShape table)
    {
        writer.Output().Add(table);
    }

    public override void VisitGroup(ArcShape group)
    {
        writer.Output().Add(group);
    }

    public override void ExitForm(FormItem form)
    {
        writer.Output().Add(form);
    }

    public override void VisitMetafile(ImageElement image)
    {
        MetafileSource source = null;
        LayoutOptions layout = null;
        PdfAnnotation content = null;
        // The form, when present, is visited before the image itself is handled.
        if (image.Form() != null)
        {
            Visit(image.Form());
        }

        switch (image.Format())
        {
            case LanvoDex.General.Paper.Base.FileFormat.Unknown:
            case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
            case LanvoDex.General.Paper.Base.FileFormat.Png:
            case LanvoDex.General.Paper.Base.FileFormat.Bmp:
            case LanvoDex.General.Paper.Base.FileFormat.Tiff:
            case LanvoDex.General.Paper.Base.FileFormat.Gif:
                // Raster formats and Unknown are written as they are, with no rendering.
                writer.Output().Add(image);
                return;
            case LanvoDex.General.Paper.Base.FileFormat.Emf:
            case LanvoDex.General.Paper.Base.FileFormat.Wmf:
                source = new MetafileSource(image.Data());
                layout = new LayoutOptions();
                // Every metafile branch below shares this scaled layout.
                layout.SetScaled(true);
                content = null;
                // WMF is checked first; an EMF that is neither EmfOnly nor EmfPlusOnly falls to
                // the last branch.
                if (source.IsWmf())
                {
                    WmfPlayer player = new WmfPlayer(source, layout);
                    content = player.Render(image.Size(), false);
                }
                else if (source.MetafileType() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.EmfOnly)
                {
                    BrushRenderer brushRenderer = new BrushRenderer(source, layout);
                    content = brushRenderer.Render(image.Size(), false);
                }
                else if (source.MetafileType() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.EmfPlusOnly)
                {
                    PathRenderer pathRenderer = new PathRenderer(source, layout);
                    if (image.IsCropped())
                    {
                        // Cropping is set on the shared layout after the renderer is made but
                        // before Render, and only in the EMF+ branch.
                        layout.Cropped = true;
                    }

                    content = pathRenderer.Render(image.Size(), false);
                }
                else
                {
                    TextRenderer textRenderer = new TextRenderer(source, layout);
                    content = textRenderer.Render(image.Size(), false);
                }
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Xml:
            case LanvoDex.General.Paper.Base.FileFormat.MacPICT:
            default:
                // XML, PICT and any other format produce no output at all.
                return;
        }

        if (content != null)
        {
            // The rendered content is tied to the image's form, then walked by this writer like
            // any other element.
            content.SetPage(image.Form());
            ((PdfElement2)content).Accept(this);
        }
    }

    public override void VisitHyperlink(HyperlinkItem2 hyperlink)
    {
        writer.Output().Add(hyperlink);
    }

    public override void VisitNote(NoteItem note)
    {
        writer.Output().Add(note);
    }

    public override void VisitComment(AnnotationElement comment)
    {
        writer.Output().Add(comment);
    }

    public PageWriter2(System.IO.Stream stream, CompressionOptions compression)
    {
        // The stream is owned by the ContentWriter from here on; Finish closes it through the
        // writer.
        options = compression;
        writer = new ContentWriter(stream, compression);
        streamPool = new StreamPool(new LayoutParams(), false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void AddChanged(ChangeHandler2 handler)
    {
        ChangeHandler2 previous;
        ChangeHandler2 current = changed;
        // Lock-free add: the combined delegate is stored only if the field still holds the value
        // read; otherwise the loop retries with the newer value.
        do
        {
            previous = current;
            ChangeHandler2 value = (ChangeHandler2)Delegate.Combine(previous, handler);
            // CompareExchange returns the field's prior value, so a match with previous means the
            // swap took effect.
            current = System.Threading.Interlocked.CompareExchange(ref changed, value, previous);
        } while (current != previous);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void RemoveChanged(ChangeHandler2 handler)
    {
        ChangeHandler2 previous;
        ChangeHandler2 current = changed;
        do
        {
            previous = current;
            // Removing a handler that was never added leaves the delegate unchanged, and the loop
            // still ends after one pass.
            ChangeHandler2 value = (ChangeHandler2)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref changed, value, previous);
        } while (current != previous);
    }

    internal void RaiseChanged(ContentBuffer buffer)
    {
        if (changed != null)
        {
            // Handlers get this writer as sender.
            changed(this, buffer);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ContentWriter Writer()
    {
        return writer;
    }
}
