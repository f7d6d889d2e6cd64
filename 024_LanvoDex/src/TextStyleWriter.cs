/*
 * Writes one styled glyph run into a page content stream through the xqu writer, while tracking
 * whether a text object is open, the text origin, the current pen position and a pending tag.
 * WriteSpan drives the order: an optional strikeout line, StartDecoration, font choice,
 * positioning, rendering mode and colours, bold or italic widths, glyph output, then
 * EndDecoration. Most steps that change settings call EndText first, and BeginText reopens the
 * text object only when glyphs are written.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;

partial class TextStyleWriter
{
    #region Private fields
    /// <summary>
    /// Used unchanged as the horizontal shear term of the text matrix when the font handle's nel()
    /// is true.
    /// </summary>
    const float ItalicSkew = 0.34906587f;
    const float OutlineWidth = 0.5f;
    static string[] excludedFonts = new string[0];
    private PdfPageContext page;
    /// <summary>
    /// StartDecoration sets it and WriteSpan clears it at the end; while set, UpdateTextPosition
    /// writes a full text matrix.
    /// </summary>
    private bool stateReset;
    /// <summary>
    /// Guards BeginText and EndText so each writes its operator once per open and close pair.
    /// </summary>
    private bool inTextObject;
    private PointF textOrigin;
    /// <summary>
    /// textOrigin is the last point written as a matrix or offset, while currentPosition also
    /// advances by each run's width.
    /// </summary>
    private PointF currentPosition;
    private string pendingTag;
    /// <summary>
    /// Set from the run's hzr() in WriteSpan and written again on every SetRenderingMode call.
    /// </summary>
    private float runSpacing;
    #endregion

    #region Ctor
    /// <summary>
    /// An entry matches only if it is stored in lower case, because it is compared with ordinal
    /// Equals against the lower-cased name.
    /// </summary>
    internal bool MatchesExcluded(string fontName)
    {
        string name = fontName.Replace(PdfNamedAction.b("", 6), "");
        name = fontName.Replace(PdfNamedAction.b("", 6), "");
        foreach(string entry in excludedFonts)
        {
            if (entry.Equals(name.ToLower()))
            {
                return true;
            }
        }
        return false;
    }

    TextStyleWriter()
    {
    }

    internal TextStyleWriter(PdfPageContext context, ContentWriter2 writer)
    {
        page = context;
        xqu = writer;
    }
    #endregion

    #region Public methods
    internal void WriteSpan(GlyphRun run)
    {
        // Draw a strikeout line through the run
        if (run.hzg().whi() == FontStyle.Strikeout)
        {
            // The line runs from hzp() to hzp() plus the run width at hzo() minus a third of the
            // run height; with height 12 and hzo() 100 that is y 96.
            page.anwx().aaga(xqu);
            page.anwx().aaga(run.hzg().who() / 25.4f, xqu);
            xqu.ncl(PdfNamedAction.b("", 15), NumberFormatter.aafo(run.hzi().ydn()), PdfNamedAction.b("", 15));
            xqu.ncl(PdfNamedAction.b("", 15), NumberFormatter.aafo(run.hzp()), NumberFormatter.aafo(run.hzo() - run.hzm().Height / 3f));
            xqu.ncl(PdfNamedAction.b("", 15), NumberFormatter.aafo(run.hzp() + run.hzm().Width), NumberFormatter.aafo(run.hzo() - run.hzm().Height / 3f));
            xqu.nck(PdfNamedAction.b("", 15));
            page.anwx().aafz(xqu);
        }

        StartDecoration();
        bool embed = true;

        if(page.anwr().ajxx() == PdfCompliance.PdfA1b)
        {
            embed = true;  
        }

        FontInstance font = run.hzg();
        FontHandle handle = page.anws().ncy(font.whn(), font.whi(), embed);
        runSpacing = run.hzr();

        // The zero operand is written here only when neither hyu nor hyt is set, since each of
        // those writes its own width below.
        if (!run.hyu && !run.hyt)
        {
            xqu.ncl(PdfNamedAction.b("", 15), 0, PdfNamedAction.b("", 15));
        }

        SetFont(handle, font.who());
        UpdateTextPosition(handle, run);

        // Outlined drawing is chosen when hzj().ydl() is false or the handle's nem() is true;
        // otherwise mode 0 fills with the hzi() colour.
        bool outlined = !run.hzj().ydl() || handle.nem();
        if (outlined)
        {
            EndText();
            if (run.hzi().ydl())
            {
                SetRenderingMode(1);
            }
            else
            {
                SetRenderingMode(2);
                page.anwx().aaga(run.hzi().ydn(), false, xqu);
            }

            if (!handle.nem())
            {
                xqu.ncl(PdfNamedAction.b("", 15), NumberFormatter.aafo(OutlineWidth));
                page.anwx().aaga(run.hzj().ydn(), true, xqu);
            }
            else
            {
                // The stroke width scales with the size, so a 12-unit font gives 12 / 30 = 0.4
                // instead of the fixed 0.5.
                float lineWidth = run.hzg().who() / 30f;
                xqu.ncl(PdfNamedAction.b("", 15), NumberFormatter.aafo(lineWidth));
                Color strokeColor = run.hzi().ydl() ? run.hzj().ydn() : run.hzi().ydn();
                page.anwx().aaga(strokeColor, true, xqu);
            }
        }
        else
        {
            if (stateReset || page.anwx().aaga().aagx() != run.hzi().ydn() || page.anwx().aaga().aahb() != 0)
            {
                EndText();
            }
            SetRenderingMode(0);
            page.anwx().aaga(run.hzi().ydn(), false, xqu);
        }

        if (run.hyu)
        {
            // For a 20-unit font, bold writes 2 and italic writes 12.
            float boldWidth = run.hzg().who() * 0.1f;
            xqu.ncl(PdfNamedAction.b("", 15), NumberFormatter.aafo(boldWidth), PdfNamedAction.b("", 15));
        }

        if (run.hyt)
        {
            float italicWidth = run.hzg().who() * 0.6f;
            xqu.ncl(PdfNamedAction.b("", 15), NumberFormatter.aafo(italicWidth), PdfNamedAction.b("", 15));
        }

        WriteGlyphs(run, handle, embed);
        // UpdateTextPosition skips repositioning when the next run starts exactly here.
        currentPosition.X += run.hzm().Width;
        stateReset = false;
        EndDecoration();
    }


    internal void StartDecoration()
    {
        xqu.nck(PdfNamedAction.b("", 17));
        stateReset = true;
        pendingTag = PdfNamedAction.b("", 17);
    }

    /// <summary>
    /// Closes any open text object before the closing operator, so the text object stays nested
    /// inside the decoration.
    /// </summary>
    internal void EndDecoration()
    {
        EndText();
        xqu.nck(PdfNamedAction.b("", 2));
    }
    #endregion

    #region Private methods
    /// <summary>
    /// A full matrix is written after a reset or when nel() holds for the run's font or the state's
    /// font. Nothing is written when the run starts at currentPosition, and otherwise an offset
    /// from textOrigin is written.
    /// </summary>
    private void UpdateTextPosition(FontHandle font, GlyphRun run)
    {
        if (stateReset || font.nel() || page.anwx().aaga().aaha().nel())
        {
            EndText();
            SetTextMatrix(font, run);
            return;
        }

        if (run.hzh() == currentPosition)
        {
            return;
        }

        EndText();
        // Offsets are measured from textOrigin, and Y is negated to match the −1 vertical scale.
        // From origin (10,50) to (40,62) the offsets are 30 and 12, which are written as 30 and
        // −12.
        float offsetX = run.hzh().X - textOrigin.X;
        float offsetY = run.hzh().Y - textOrigin.Y;

        // If the Y offset differs from the stored aagy(), an X change writes both offsets and
        // stores the new Y; with no X change, offsetY goes to aafz and the tag changes instead.
        if (offsetY != page.anwx().aaga().aagy())
        {
            if (run.hzh().X != textOrigin.X)
            {
                xqu.ncl(PdfNamedAction.b("", 1), NumberFormatter.aafo(offsetX), NumberFormatter.aafo(-offsetY));
                page.anwx().aaga().aagz(offsetY);
            }
            else
            {
                page.anwx().aafz(offsetY, xqu);
                pendingTag = PdfNamedAction.b("", 1);
            }
        }
        else if (run.hzh().X != textOrigin.X)
        {
            xqu.ncl(PdfNamedAction.b("", 1), NumberFormatter.aafo(offsetX), NumberFormatter.aafo(-offsetY));
        }
        else
        {
            pendingTag = PdfNamedAction.b("", 1);
        }

        // Both points reset to the run's start, and WriteSpan then advances currentPosition by the
        // width.
        textOrigin = run.hzh();
        currentPosition = run.hzh();
    }

    /// <summary>
    /// Every mode change rewrites runSpacing, so WriteSpan sets runSpacing before any call here.
    /// </summary>
    private void SetRenderingMode(int mode)
    {
        EndText();
        page.anwx().aafz(mode, xqu);
        page.anwx().aagb(runSpacing, xqu);
    }

    private void SetFont(FontHandle font, float size)
    {
        EndText();
        page.anwx().aaga(font, size, xqu);
    }

    /// <summary>
    /// Writes the matrix (1, 0, shearX, −1, x, y), which flips the vertical axis, slants glyphs
    /// only when nel() holds, and places the origin at the run's start.
    /// </summary>
    private void SetTextMatrix(FontHandle font, GlyphRun run)
    {
        float scaleX;
        float shearY;
        float shearX;
        float scaleY;
        scaleX = 1;
        shearY = 0;
        if (!(font.nel()))
        {
            shearX = 0;
        }
        else
        {
            shearX = ItalicSkew;
        }
        scaleY = -1 ;

        xqu.nci(scaleX, shearY, shearX, scaleY, run.hzh().X, run.hzh().Y, PdfNamedAction.b("", 17));
        textOrigin = run.hzh();
        currentPosition = run.hzh();
    }

    private void WriteGlyphs(GlyphRun run, FontHandle font, bool asBytes)
    {
        BeginText();
        if (asBytes)
        {
            WriteGlyphBytes(run, (ImageSource)font);
        }
        else
        {
            WriteEncodedText(run, (ResourceReference)font);
        }
    }

    private void BeginText()
    {
        if (inTextObject)
        {
            return;
        }
        xqu.ncj(PdfNamedAction.b("", 0));
        inTextObject = true;
    }

    private void EndText()
    {
        if (!inTextObject)
        {
            return;
        }

        // After pendingTag is written, it reverts to its default so that a tag set for one text
        // object does not carry over to the next.
        xqu.ncl(PdfNamedAction.b("", 7), pendingTag);
        pendingTag = PdfNamedAction.b("", 7);
        inTextObject = false;
    }

    private void WriteEncodedText(GlyphRun run, ResourceReference resource)
    {
        // The text goes to the resource's anwl before the writer outputs it.
        resource.anwl(run.__n2ac878b0e2180616993b4b6a());
        xqu.ncl(run.__n2ac878b0e2180616993b4b6a());
    }

    private void WriteGlyphBytes(GlyphRun run, ImageSource source)
    {
        byte[] glyphBytes = source.anwa(run.__n2ac878b0e2180616993b4b6a());
        xqu.nci(glyphBytes);
    }

    #endregion
}
