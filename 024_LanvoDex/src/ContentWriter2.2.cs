/*
 * Turns layout content into calls on a ContentStream3: a page header with clamped size and a fixed
 * scale, then elements with optional transforms and paths, images, text runs and shapes. The
 * writeDocument flag, fixed at construction, changes the header calls, how CloseElement ends, and
 * which format GetHyperlinkTarget uses for named destinations. UseFlattened picks PdfPathWriter or
 * PathContentWriter for every path written. WriteImage, WriteText and WriteTextAt end with
 * stream.altb, while WriteElement ends without one. WriteShape and FlushPending share the
 * hasPendingShape flag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class ContentWriter2
{
    /// <summary>
    /// Floor that ClampDimension applies to the page width and height written by WriteScaledLine.
    /// </summary>
    private const double MinimumDimension = 48d;

    private readonly DocumentContext3 context;

    private readonly ContentStream3 stream;

    private readonly bool writeDocument;

    /// <summary>
    /// Read by WriteElement, WriteImage, WriteText and WriteShape. When true, paths go through
    /// PdfPathWriter.RenderToString; otherwise they go through PathContentWriter.ExportPath.
    /// </summary>
    internal bool UseFlattened;

    private int pageNumber;

    /// <summary>
    /// Holds the result of the most recent WriteShape, so FlushPending runs only after a shape call
    /// that returned true.
    /// </summary>
    private bool hasPendingShape;

    internal ContentWriter2(
        DocumentContext3 context,
        ContentStream3 stream,
        bool writeDocument)
    {
        this.context = context;
        this.stream = stream;
        this.writeDocument = writeDocument;
    }

    /// <summary>
    /// Writes the page header in a fixed order: an opening call that depends on writeDocument, two
    /// extra pairs only when writeDocument is set, then the clamped width and height, the formatted
    /// page number, an optional comment and the scale matrix.
    /// </summary>
    internal void WriteScaledLine(int page, float width, float height)
    {
        pageNumber = page;
        if (writeDocument)
        {
            stream.alsz(PdfNamedAction.b("", 16));
        }
        else
        {
            stream.alsy(PdfNamedAction.b("", 16));
        }

        if (writeDocument)
        {
            stream.galtenix(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            stream.galtenix(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
        }

        stream.galtenix(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
        stream.asyz(PdfNamedAction.b("", 16), ClampDimension(width));
        stream.asyz(PdfNamedAction.b("", 16), ClampDimension(height));
        stream.galtenix(PdfNamedAction.b("", 16), string.Format(PdfNamedAction.b("", 16), page));
        // The comment is written only when writeDocument is set and the context value has text, so
        // an empty value adds nothing.
        if (GeneralUtils.HasText(context.yrk().atri()) && writeDocument)
        {
            stream.alsy().WriteComment(string.Format(PdfNamedAction.b("", 16), context.yrk().atri()));
        }

        stream.alsy(PdfNamedAction.b("", 16));
        // The matrix gets the same factor on both axes, prepended to a new TransformMatrix2, and
        // is written last in the header.
        TransformMatrix2 matrix = new TransformMatrix2();
        matrix.alhg(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
        stream.asyz(PdfNamedAction.b("", 16), matrix);
    }

    /// <summary>
    /// Returns the formatted value, raised to MinimumDimension when it is not larger. For example,
    /// if Format gives 30 the result is 48, and if it gives 100 the result is 100.
    /// </summary>
    private static double ClampDimension(float value)
    {
        double formatted = PdfFormatter.Format((double)value);
        // The negated comparison also sends NaN to the minimum, because any comparison with NaN is
        // false.
        if (!(formatted > MinimumDimension))
        {
            return MinimumDimension;
        }

        return formatted;
    }

    /// <summary>
    /// Always starts with one altb. With writeDocument set it then calls the no-argument galtenix;
    /// otherwise it calls altb a second time.
    /// </summary>
    internal void CloseElement()
    {
        stream.altb();
        if (writeDocument)
        {
            stream.galtenix();
            return;
        }

        stream.altb();
    }

    internal void WriteElement(LayoutElement2 element)
    {
        stream.alsy(PdfNamedAction.b("", 19));
        if (element.GetPageContext() != null)
        {
            PrepareHyperlink(element.GetPageContext());
            stream.galtenix(PdfNamedAction.b("", 19), GetHyperlinkTarget(element.GetPageContext()));
        }

        // The element transform is written only when alhe with null is true. It may first be
        // rebuilt for a gradient fill.
        if (TransformMatrix2.alhe(element.Page(), null))
        {
            if (element.Page().algy() != 0f)
            {
                ContainerNode2 container = element;
                // The rebuild applies only when the first child is a LineShape whose izs result is
                // a LinearGradientBrush2. In that case the fifth matrix component is shifted by
                // the X of the point alhe returns for algy, and the other five are copied
                // unchanged.
                if (container != null && container.Count() > 0 && container.izg(0) is LineShape)
                {
                    LineShape shape = container.izg(0) as LineShape;
                    if (shape.izs() is LinearGradientBrush2)
                    {
                        TransformMatrix2 matrix = element.Page();
                        PointF offset = matrix.alhe(matrix.algy());
                        element.SetParentElement(new TransformMatrix2(matrix.algx(), matrix.algy(), matrix.algz(), matrix.alha(), matrix.alhb() + offset.X, matrix.alhc()));
                    }
                }
            }

            stream.asyz(PdfNamedAction.b("", 19), element.Page());
        }

        // If the element has no non-empty entries, only the opening and the optional hyperlink and
        // transform have been written, and no path follows.
        if (!ActionHelper.HasNonEmptyEntries((IPageSource)element))
        {
            return;
        }

        if (element.__n4e07408562bedb8b60ce05c1() != null && element.__n4e07408562bedb8b60ce05c1().GetChildren().Count > 0)
        {
            ArrayList children = element.__n4e07408562bedb8b60ce05c1().GetChildren();
            PdfPath2 path = (PdfPath2)children[0];
            PointF origin = path.Origin();
            // A first path origin beyond 10,000,000 on either axis stops the method before any
            // path is written. Only children[0] is checked, and the cast fails if it is not a
            // PdfPath2.
            if (Math.Abs(origin.X) > 10000000.0)
            {
                return;
            }

            if (Math.Abs(path.Origin().Y) > 10000000.0)
            {
                return;
            }
        }

        if (UseFlattened)
        {
            PdfPathWriter pathWriter = new PdfPathWriter();
            stream.galtenix(PdfNamedAction.b("", 19), pathWriter.RenderToString(element.__n4e07408562bedb8b60ce05c1(), true));
            return;
        }

        PathContentWriter exporter = new PathContentWriter();
        stream.galtenix(PdfNamedAction.b("", 19), exporter.ExportPath(element.__n4e07408562bedb8b60ce05c1()));
    }

    internal void CloseGroup()
    {
        stream.altb();
    }

    /// <summary>
    /// Each call replaces the pending flag with the renderer's result, so only the latest shape
    /// decides whether FlushPending acts.
    /// </summary>
    internal void WriteShape(LineShape shape)
    {
        hasPendingShape = ShapeRenderer2.aqdj(stream, context, shape, UseFlattened);
    }

    /// <summary>
    /// The flag is not cleared here, so a second call repeats the flush unless WriteShape runs in
    /// between.
    /// </summary>
    internal void FlushPending()
    {
        if (hasPendingShape)
        {
            ShapeRenderer2.aqdj((PdfCanvas3)stream);
        }
    }

    /// <summary>
    /// The image outline is the rectangle from Position and Size. It is written as a path, then
    /// optional bitmap data from WriteImageData, then a second opening around PdfPainter.Paint. The
    /// two altb calls at the end close the two openings.
    /// </summary>
    internal void WriteImage(PaperImage image)
    {
        stream.alsy(PdfNamedAction.b("", 7));
        if (image.Style() != null)
        {
            PrepareHyperlink(image.Style());
            stream.galtenix(PdfNamedAction.b("", 7), GetHyperlinkTarget(image.Style()));
        }

        LineShape outline = LineShape.__n1253e9373e781b7500266caa(new RectangleF(image.Position(), image.Size()));
        if (UseFlattened)
        {
            PdfPathWriter pathWriter = new PdfPathWriter();
            stream.galtenix(PdfNamedAction.b("", 7), pathWriter.RenderToString(outline, false));
        }
        else
        {
            PathContentWriter exporter = new PathContentWriter();
            stream.galtenix(PdfNamedAction.b("", 7), exporter.ExportPath(outline));
        }

        // Format info triggers an extra paint of the image, converted to PNG, before the plain
        // paint below.
        if (image.FormatInfo() != null)
        {
            WriteImageData(image);
        }

        stream.alsy(PdfNamedAction.b("", 7));
        PdfPainter.Paint(stream, context, image.ImageData(), image.Parent2(), image.Bounds(), WrapMode.Clamp, null);
        stream.altb();
        stream.altb();
    }

    /// <summary>
    /// The text is taken from stream.altj and transformed by the context using the font's zae.
    /// mappedText is derived from that result before the empty check.
    /// </summary>
    internal void WriteText(TextElement2 element)
    {
        string text = stream.altj(element.__n482d9673cfee5de391f97fde());
        text = context.__n6b86b273ff34fce19d6b804e(element.jaq().zae(), text);
        string mappedText = context.yrl(element.jaq().zae(), text);
        // Empty text returns before any stream call, so nothing is opened and no altb is needed.
        if (!GeneralUtils.HasText(text))
        {
            return;
        }

        // When the text begins with this prefix, the prefix is added once more in front.
        if (text.StartsWith(PdfNamedAction.b("", 17)))
        {
            text = string.Concat(PdfNamedAction.b("", 17), text);
        }

        stream.alsy(PdfNamedAction.b("", 17));
        stream.asyz(PdfNamedAction.b("", 17), element.jat().X);
        stream.asyz(PdfNamedAction.b("", 17), element.jat().Y);
        stream.alth(PdfNamedAction.b("", 17), text, false);
        if (element.jbf() != null)
        {
            StyleValueWriter styleWriter = new StyleValueWriter(element.jbf());
            stream.galtenix(PdfNamedAction.b("", 17), styleWriter.FormatCssValue(element.jaq().zal(), element.__n482d9673cfee5de391f97fde()));
        }

        if (element.jbh() != "")
        {
            stream.galtenix(PdfNamedAction.b("", 17), element.jbh());
        }

        if (GeneralUtils.HasText(mappedText))
        {
            stream.galtenix(PdfNamedAction.b("", 17), mappedText);
        }

        // The color comes from jar when its abhh is false, otherwise from jas when its abhh is
        // false. If both are true it falls back to ArgbColor.abbx.
        ArgbColor color;
        if (!element.jar().abhh())
        {
            color = element.jar();
        }
        else if (!element.jas().abhh())
        {
            color = element.jas();
        }
        else
        {
            color = ArgbColor.abbx;
        }

        stream.asyz(PdfNamedAction.b("", 17), color);
        stream.asyz(PdfNamedAction.b("", 17), element.jaq().zal());
        string fontFamily = context.yrl(element.jaq().zae());
        stream.alth(PdfNamedAction.b("", 17), fontFamily, false);
        // A style entry is written only when the font sets zai, zaj or both. Otherwise an empty
        // string comes back and nothing is added.
        string fontStyle = GetFontStyleName(element.jaq());
        if (GeneralUtils.HasText(fontStyle))
        {
            stream.alth(PdfNamedAction.b("", 17), fontStyle, false);
        }

        // The transform, path and hyperlink come after the font entries. Each is written only when
        // present.
        if (TransformMatrix2.alhe(element.Page(), null))
        {
            stream.asyz(PdfNamedAction.b("", 17), element.Page());
        }

        if (element.__n4e07408562bedb8b60ce05c1() != null)
        {
            if (UseFlattened)
            {
                PdfPathWriter pathWriter = new PdfPathWriter();
                stream.alth(PdfNamedAction.b("", 17), pathWriter.RenderToString(element.__n4e07408562bedb8b60ce05c1(), true), false);
            }
            else
            {
                PathContentWriter exporter = new PathContentWriter();
                stream.alth(PdfNamedAction.b("", 17), exporter.ExportPath(element.__n4e07408562bedb8b60ce05c1()), false);
            }
        }

        if (element.jba() != null)
        {
            PrepareHyperlink(element.jba());
            stream.alth(PdfNamedAction.b("", 17), GetHyperlinkTarget(element.jba()), false);
        }

        stream.altb();
    }

    /// <summary>
    /// Writes text at a point with both coordinates formatted by NumberFormatter2.atfq and the
    /// fixed color ArgbColor.abhb, inside a single opening and altb pair.
    /// </summary>
    internal void WriteTextAt(string text, PointF position)
    {
        stream.alsy(PdfNamedAction.b("", 0));
        stream.galtenix(PdfNamedAction.b("", 0), text);
        string coordinates = string.Format(PdfNamedAction.b("", 0), NumberFormatter2.atfq(position.X), NumberFormatter2.atfq(position.Y));
        stream.galtenix(PdfNamedAction.b("", 0), coordinates);
        stream.asyz(PdfNamedAction.b("", 0), ArgbColor.abhb);
        stream.altb();
    }

    private static string GetFontStyleName(FontDescriptor2 font)
    {
        if (font.zai() && font.zaj())
        {
            return PdfNamedAction.b("", 15);
        }

        if (font.zai())
        {
            return PdfNamedAction.b("", 15);
        }

        if (font.zaj())
        {
            return PdfNamedAction.b("", 15);
        }

        return "";
    }

    /// <summary>
    /// Targets that are not named destinations pass through unchanged. Named ones go through the
    /// context's transform and then into a format string.
    /// </summary>
    private string GetHyperlinkTarget(PsHyperlink link)
    {
        if (!link.IsNamedDestination())
        {
            return link.Target();
        }

        string format;
        if (writeDocument)
        {
            format = PdfNamedAction.b("", 7);
        }
        else
        {
            format = PdfNamedAction.b("", 7);
        }

        return string.Format(format, context.__n6b86b273ff34fce19d6b804e(link.Target()));
    }

    /// <summary>
    /// Applies the image's color-mode options to a copy of the bitmap and saves it as PNG into
    /// memory. Those bytes are painted with the same parent, bounds and clamp mode as the plain
    /// image. Both disposables are released before the closing altb.
    /// </summary>
    private void WriteImageData(PaperImage image)
    {
        stream.alsy(PdfNamedAction.b("", 19));
        using (BitmapImage bitmap = new BitmapImage(image.ImageData()))
        {
            bitmap.ApplyColorModeOptions(image.FormatInfo());
            using (MemoryStream buffer = new MemoryStream())
            {
                bitmap.SaveToStream(buffer, FileFormat.Png);
                PdfPainter.Paint(stream, context, buffer.ToArray(), image.Parent2(), image.Bounds(), WrapMode.Clamp, null);
            }
        }

        stream.altb();
    }

    private void PrepareHyperlink(PsHyperlink link)
    {
    }
}
