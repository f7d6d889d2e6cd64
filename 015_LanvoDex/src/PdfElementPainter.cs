/*
 * Writes one page's content as nested elements through a FormattedWriter, using the XpsWriterBase
 * package for escaping, font part names and unique link names. WriteTransform opens an outer page
 * element and an inner scaled element, and CloseBlock closes both, so every element call must fall
 * between that pair. WriteElement leaves its element open on every path, so each call needs a
 * matching WriteEnd. IsPrinting chooses how geometry is rendered, and WriteStyle and FlushPending
 * share the actionPending flag.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Drawing.Drawing2D;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class PdfElementPainter
{
    /// <summary>
    /// Selects PathContentWriter output instead of Serializer output for geometry, and is passed to
    /// StateApplier.WriteAction.
    /// </summary>
    internal bool IsPrinting;
    /// <summary>
    /// Despite the name, this is the floor that ToPageSize applies to both page width and page
    /// height.
    /// </summary>
    private const double PageHeightOffset = 48;

    /// <summary>
    /// Holds the index passed to the most recent WriteTransform.
    /// </summary>
    int curPageIndex;

    //set when an action stream was opened by the last style
    bool actionPending;

    #region Constructors

    readonly XpsWriterBase _package;
    readonly FormattedWriter xps;
    /// <summary>
    /// Chooses between BeginDocument/EndDocument and StartElement/EndElement for the outer page
    /// element, adds two attributes, and picks the hyperlink format.
    /// </summary>
    readonly bool drawPageBorders;

    internal PdfElementPainter(XpsWriterBase package, FormattedWriter xps, bool drawPageBorders)
    {
        this._package = package;
        this.xps = xps;
        this.drawPageBorders = drawPageBorders;
    }
    #endregion

    #region Page - open and close the page canvas
    /// <summary>
    /// Opens two elements, the page element and then a scaled inner element; CloseBlock must close
    /// them in reverse order.
    /// </summary>
    internal void WriteTransform(int pageIndex, float width, float height)
    {
        curPageIndex = pageIndex;

        // CloseBlock mirrors this choice, so the flag must not change between the two calls.
        if (drawPageBorders)
        {
            xps.BeginDocument(PdfNamedAction.b("", 4));
        }
        else
        {
            xps.StartElement(PdfNamedAction.b("", 4));
        }

        if (drawPageBorders)
        {
            xps.WriteAttribute(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
            xps.WriteAttribute(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }

        xps.WriteAttribute(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        // Width and height both pass through ToPageSize, so neither is written below 48.
        xps.WriteEntry(PdfNamedAction.b("", 4), ToPageSize(width));
        xps.WriteEntry(PdfNamedAction.b("", 4), ToPageSize(height));
        xps.WriteAttribute(PdfNamedAction.b("", 4), string.Format(PdfNamedAction.b("", 4), pageIndex));

        // The comment is written only when the context value is non-empty and page borders are on.
        if (DataUtilities.IsNonEmpty(_package.Context().aome()) && drawPageBorders)
        {
            xps.Writer().WriteComment(string.Format(PdfNamedAction.b("", 4), _package.Context().aome()));
        }

        //points (72 per inch) to device units (96 per inch)
        xps.StartElement(PdfNamedAction.b("", 4));
        // 1.3333334 is 96/72, so a 612-point page width maps to 816 device units.
        TransformMatrix scale = new TransformMatrix();
        scale.ahbg(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
        xps.WriteEntry(PdfNamedAction.b("", 4), scale);
    }

    //page sizes never go below the minimum
    private static double ToPageSize(float value)
    {
        double size = PdfValueConverter.ToPdfUnit((double)value);
        if (!(size > PageHeightOffset))
        {
            return PageHeightOffset;
        }
        return size;
    }

    /// <summary>
    /// Closes the inner scaled element first, then the outer element with EndDocument or EndElement
    /// to match how WriteTransform opened it.
    /// </summary>
    internal void CloseBlock()
    {
        xps.EndElement();
        if (drawPageBorders)
        {
            xps.EndDocument();
            return;
        }
        xps.EndElement();
    }
    #endregion

    #region Elements
    /// <summary>
    /// Opens an element and writes the optional link, the transform and the geometry, but never
    /// closes it; WriteEnd does that.
    /// </summary>
    internal void WriteElement(ChartSeriesElement page)
    {
        xps.StartElement(PdfNamedAction.b("", 16));

        if (page.Format() != null)
        {
            xps.WriteAttribute(PdfNamedAction.b("", 16), FormatHyperlink(page.Format()));
        }

        // The transform block runs only when TransformMatrix.ahbe(page.Effect(), null) returns
        // true.
        if (TransformMatrix.ahbe(page.Effect(), null))
        {
            if (page.Effect().ahay() != 0f && page != null)
            {
                ChartElement container = page;
                if (container != null && container.hvh() > 0 && container.hvg(0) is PathGeometry2)
                {
                    PathGeometry2 firstPath = container.hvg(0) as PathGeometry2;
                    if (firstPath.Style() is PsLinearGradientBrush)
                    {
                        //move the horizontal offset into the transform
                        TransformMatrix matrix = page.Effect();
                        // All six matrix components are copied unchanged except the fifth, which
                        // gains offset.X; offset.Y is discarded, and the entry below then writes
                        // page.Effect().
                        PointF offset = matrix.ahbg(matrix.ahay());
                        page.Data(new TransformMatrix(matrix.ahax(), matrix.ahay(), matrix.ahaz(), matrix.ahba(), matrix.ahbb() + offset.X, matrix.ahbc()));
                    }
                }
            }

            xps.WriteEntry(PdfNamedAction.b("", 16), page.Effect());
        }

        // Returning here still leaves the element open, so the caller's WriteEnd stays required.
        if (!EmptyChecks.HasContent((IProviderFactory)page))
        {
            return;
        }

        if (page.__n4e07408562bedb8b60ce05c1() != null && page.__n4e07408562bedb8b60ce05c1().hvk().Count > 0)
        {
            ArrayList kids = page.__n4e07408562bedb8b60ce05c1().hvk();
            PathBuilder4 kid = (PathBuilder4)kids[0];
            // Only the start point of the first figure is checked; X = 2e7 skips the geometry
            // attribute, while later figures are not examined.
            PointF pageOrigin = kid.StartPoint();

            //we can't handle geometry with such a large origin
            if (Math.Abs(pageOrigin.X) > 1e7 || Math.Abs(pageOrigin.Y) > 1e7)
            {
                return;
            }
        }

        // Printing renders the geometry with PathContentWriter using true; otherwise
        // Serializer.aiwu produces the attribute.
        if (IsPrinting)
        {
            PathContentWriter pathWriter = new PathContentWriter();
            xps.WriteAttribute(PdfNamedAction.b("", 16), pathWriter.Render(page.__n4e07408562bedb8b60ce05c1(), true));
            return;
        }

        Serializer serializer = new Serializer();
        xps.WriteAttribute(PdfNamedAction.b("", 16), serializer.aiwu(page.__n4e07408562bedb8b60ce05c1()));
    }

    /// <summary>
    /// Closes the element opened by WriteElement.
    /// </summary>
    internal void WriteEnd()
    {
        xps.EndElement();
    }

    internal void WriteStyle(PathGeometry2 textStyle)
    {
        // Records whether StateApplier opened a stream, so that FlushPending knows whether to
        // close it.
        actionPending = StateApplier.WriteAction(xps, _package, textStyle, IsPrinting);
    }

    internal void FlushPending()
    {
        // The flag is not cleared here, so it stays set until the next WriteStyle replaces it.
        if (actionPending)
        {
            StateApplier.WriteCloseStream(xps);
        }
    }
    #endregion

    #region Image Support
    /// <summary>
    /// Writes a self-contained element: an optional link, a rectangular geometry, an optional
    /// masked copy, and then an inner element with the raw image data.
    /// </summary>
    internal void WriteImage(EmbeddedImage image)
    {
        xps.StartElement(PdfNamedAction.b("", 18));

        if (image.GetLink() != null)
        {
            xps.WriteAttribute(PdfNamedAction.b("", 18), FormatHyperlink(image.GetLink()));
        }

        // For example, location (10,20) and size (100,50) give a rectangle spanning x 10–110 and y
        // 20–70.
        PathGeometry2 invokeRectangle = PathGeometry2.FromRect2(new RectangleF(image.GetLocation(), image.GetSize()));

        if (IsPrinting)
        {
            PathContentWriter pathWriter = new PathContentWriter();
            // This render passes false, while the element and text paths pass true.
            xps.WriteAttribute(PdfNamedAction.b("", 18), pathWriter.Render(invokeRectangle, false));
        }
        else
        {
            Serializer serializer = new Serializer();
            xps.WriteAttribute(PdfNamedAction.b("", 18), serializer.aiwu(invokeRectangle));
        }

        if (image.GetAction() != null)
        {
            // When an action is present, the masked PNG is written first and the unmasked data is
            // still written afterwards.
            WriteMaskedImage(image);
        }

        xps.StartElement(PdfNamedAction.b("", 18));
        BrushRenderer.WriteImage(xps, _package, image.GetData(), image.GetOwner(), image.GetBounds(), WrapMode.Clamp, null);
        xps.EndElement();
        xps.EndElement();
    }

    //the mask is applied to the bitmap, which is then written as png
    private void WriteMaskedImage(EmbeddedImage image)
    {
        xps.StartElement(PdfNamedAction.b("", 11));

        // Both using blocks dispose the bitmap and the stream once the PNG bytes have been handed
        // to BrushRenderer.
        using (BitmapWrapper bitmap = new BitmapWrapper(image.GetData()))
        {
            bitmap.ApplyColorKeyMask(image.GetAction());
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.SaveToStream(stream, FileFormat.Png);
                BrushRenderer.WriteImage(xps, _package, stream.ToArray(), image.GetOwner(), image.GetBounds(), WrapMode.Clamp, null);
            }
        }

        xps.EndElement();
    }
    #endregion

    #region Text Support
    /// <summary>
    /// Escapes the text through the writer and then through the package for the typeface; if the
    /// result is empty, it returns before writing any element.
    /// </summary>
    internal void WriteAnnotation(TextElement5 text)
    {
        string pdfString = xps.EscapeText(text.Text());
        pdfString = _package.EscapeText(text.Page().Typeface(), pdfString);
        string indices = _package.JoinValues(text.Page().Typeface(), pdfString);

        if (!DataUtilities.IsNonEmpty(pdfString))
        {
            return;
        }

        // A string that already starts with this prefix has the prefix prepended once more.
        if (pdfString.StartsWith(PdfNamedAction.b("", 4)))
        {
            pdfString = string.Concat(PdfNamedAction.b("", 4), pdfString);
        }

        xps.StartElement(PdfNamedAction.b("", 4));
        PointF origin = text.Location();
        xps.WriteEntry(PdfNamedAction.b("", 4), origin.X);
        origin = text.Location();
        xps.WriteEntry(PdfNamedAction.b("", 4), origin.Y);
        xps.WriteAttribute(PdfNamedAction.b("", 4), pdfString);

        if (text.Container() != null)
        {
            // The summary is built from the container, scaled by the font size.
            ReportFormatter formatter = new ReportFormatter(text.Container());
            xps.WriteAttribute(PdfNamedAction.b("", 4), formatter.BuildSummary(text.Page().Size()));
        }

        if (text.FontName() != "")
        {
            xps.WriteAttribute(PdfNamedAction.b("", 4), text.FontName());
        }

        if (DataUtilities.IsNonEmpty(indices))
        {
            xps.WriteAttribute(PdfNamedAction.b("", 4), indices);
        }

        //fill colour, else border colour, else black
        ArgbColor color;
        if (!text.FillColor().IsEmpty())
        {
            color = text.FillColor();
        }
        else if (!text.BorderColor().IsEmpty())
        {
            color = text.BorderColor();
        }
        else
        {
            color = ArgbColor.ArgbMinus16777216;
        }

        xps.WriteEntry(PdfNamedAction.b("", 4), color);
        xps.WriteEntry(PdfNamedAction.b("", 4), text.Page().Size());
        // The font is referenced through the part name that the package assigns to the typeface.
        string fontUri = _package.GetPartName(text.Page().Typeface());
        xps.WriteAttribute(PdfNamedAction.b("", 4), fontUri);

        // The attribute is omitted when the font needs no simulation.
        string simulations = GetStyleSimulations(text.Page());
        if (DataUtilities.IsNonEmpty(simulations))
        {
            xps.WriteAttribute(PdfNamedAction.b("", 4), simulations);
        }

        if (TransformMatrix.ahbe(text.Effect(), null))
        {
            xps.WriteEntry(PdfNamedAction.b("", 4), text.Effect());
        }

        if (text.__n4e07408562bedb8b60ce05c1() != null)
        {
            if (IsPrinting)
            {
                PathContentWriter pathWriter = new PathContentWriter();
                xps.WriteAttribute(PdfNamedAction.b("", 4), pathWriter.Render(text.__n4e07408562bedb8b60ce05c1(), true));
            }
            else
            {
                Serializer serializer = new Serializer();
                xps.WriteAttribute(PdfNamedAction.b("", 4), serializer.aiwu(text.__n4e07408562bedb8b60ce05c1()));
            }
        }

        // Font() returns a link here, which is formatted like the element and image links.
        if (text.Font() != null)
        {
            xps.WriteAttribute(PdfNamedAction.b("", 4), FormatHyperlink(text.Font()));
        }

        xps.EndElement();
    }

    /// <summary>
    /// Writes a closed element whose position is X and Y formatted through InvariantConvert and
    /// whose colour is ArgbZero.
    /// </summary>
    internal void WriteTextPosition(string pdfString, PointF origin)
    {
        xps.StartElement(PdfNamedAction.b("", 14));
        xps.WriteAttribute(PdfNamedAction.b("", 14), pdfString);
        string position = string.Format(PdfNamedAction.b("", 14), InvariantConvert.FormatFloatPatternC(origin.X), InvariantConvert.FormatFloatPatternC(origin.Y));
        xps.WriteAttribute(PdfNamedAction.b("", 14), position);
        xps.WriteEntry(PdfNamedAction.b("", 14), ArgbColor.ArgbZero);
        xps.EndElement();
    }

    //bold and italic are simulated when the font lacks them
    private static string GetStyleSimulations(FontMetrics metrics)
    {
        if (metrics.NeedsSyntheticBold() && metrics.NeedsSyntheticItalic())
        {
            return PdfNamedAction.b("", 3);
        }

        if (metrics.NeedsSyntheticBold())
        {
            return PdfNamedAction.b("", 3);
        }

        if (metrics.NeedsSyntheticItalic())
        {
            return PdfNamedAction.b("", 3);
        }

        return "";
    }
    #endregion

    #region Hyperlinks
    /// <summary>
    /// A non-jump link returns its destination unchanged; a jump inserts the package's unique name
    /// for the destination into one of two formats, chosen by drawPageBorders.
    /// </summary>
    private string FormatHyperlink(PsHyperlink link)
    {
        if (!link.IsJump())
        {
            return link.Destination();
        }

        string format;
        if (drawPageBorders)
        {
            format = PdfNamedAction.b("", 6);
        }
        else
        {
            format = PdfNamedAction.b("", 6);
        }

        return string.Format(format, _package.GetUniqueName(link.Destination()));
    }
    #endregion
}
