/*
 * Writes text runs into a PDF content stream while tracking open text-object state, a pending
 * operator, and the last and current pen positions. WriteTextElement drives each run:
 * BeginDeferredStyle, font lookup, SetFont, MoveToPosition, render mode and colour, then
 * WriteGlyphs, which opens a text object, and finally EndDeferredStyle. Each helper that changes
 * graphics state calls EndText first, so state operators are never written inside an open text
 * object. Positions persist between runs, so a run placed where the previous one ended needs no
 * move operator.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class TextElementRenderer
{
    private TextElementRenderer()
    {
    }
    /// <summary>
    /// Lowercases the replaced text and compares it with each entry of pageNames. Because the
    /// candidates are not lowercased, only lowercase entries can match. With pageNames as
    /// initialised here, the method returns false.
    /// </summary>
    internal bool ContainsPageName(string value)
    {
        int key = 9;
        string text = value.Replace(PdfNamedAction.DecodeString(@"%Ȅ<\", key), @"\t");
        text = value.Replace(PdfNamedAction.DecodeString(@"?ȉ\", key), @"\a");
        foreach (string candidate in pageNames)
        {
            if (candidate.Equals(text.ToLower()))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// One instance writes every run of a page into this context and content stream.
    /// </summary>
    internal TextElementRenderer(PdfPageContext context, ContentStream contentStream)
    {
        this.context = context;
        this.contentStream = contentStream;
    }
    internal void WriteTextElement(TextRun5 run)
    {
        int key = 7;
        bool useGlyphEncoding = false;
        // Matches only a style equal to Strikeout alone, so combined flags skip the line. The
        // width is size/25.4; a 12pt font gives about 0.472. The line is drawn at Top minus a
        // third of the height. Save and Restore keep this width and colour from reaching the text.
        if (run.Font().Style() == FontStyle.Strikeout)
        {
            this.context.GraphicsState().Save(this.contentStream);
            this.context.GraphicsState().SetLineWidth(run.Font().Size() / 25.4f, this.contentStream);
            this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString("", key), DataWriter2.Format(run.ForeColor().GetColor()), PdfNamedAction.DecodeString("", key));
            this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString("", key), DataWriter2.Format(run.Left()), DataWriter2.Format(run.Top() - run.Size().Height / 3f));
            this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString("", key), DataWriter2.Format(run.Left() + run.Size().Width), DataWriter2.Format(run.Top() - run.Size().Height / 3f));
            this.contentStream.WriteRaw(PdfNamedAction.DecodeString("", key));
            this.context.GraphicsState().Restore(this.contentStream);
        }
        this.BeginDeferredStyle();
        // The flag ends up true on every path, so the font is requested with glyph encoding and
        // WriteGlyphs takes the encoded branch.
        useGlyphEncoding = true;
        if (this.context.Document().Compliance() == PdfCompliance.PdfA1b)
        {
            useGlyphEncoding = true;
        }
        FontMetrics2 font = run.Font();
        FontHandle handle = this.context.Fonts().GetFont(font.FamilyName, font.Style, useGlyphEncoding);
        this.outlineWidth = run.OutlineWidth();
        if (!run.IsSubscript && !run.IsSuperscript)
        {
            // Writes the same operator pair as the subscript branch below, but with 0, so ordinary
            // runs get a zero offset.
            this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString(@"ȑV,8͡D\", key), 0, PdfNamedAction.DecodeString(@"ȑV.8͡D\", key));
        }
        this.SetFont(handle, font.Size);
        this.MoveToPosition(handle, run);
        // True when no outline colour is given or when the font simulates bold. Either case takes
        // the stroked path below.
        bool applyOutline = !run.OutlineColor().IsSpecified() || handle.SimulatesBold();
        if (applyOutline)
        {
            this.EndText();
            // A specified foreground colour selects mode 1; otherwise mode 2 is used and the
            // foreground is also set as the fill colour.
            if (run.ForeColor().IsSpecified())
            {
                this.SetRenderMode(1);
            }
            else
            {
                this.SetRenderMode(2);
                this.context.GraphicsState().SetColor(run.ForeColor().GetColor(), false, this.contentStream);
            }
            if (!handle.SimulatesBold())
            {
                this.contentStream.WriteRawWithOperand(PdfNamedAction.DecodeString(@"ȑV,8͡DV8͡\", key), DataWriter2.Format(ThinStrokeWidth));
                this.context.GraphicsState().SetColor(run.OutlineColor().GetColor(), true, this.contentStream);
            }
            else
            {
                // The stroke width scales with the font; a 12pt font gives 0.4.
                float width = run.Font().Size() / 30f;
                this.contentStream.WriteRawWithOperand(PdfNamedAction.DecodeString(@"ȑV,8͡DV\", key), DataWriter2.Format(width));
                Color color;
                if (run.ForeColor().IsSpecified())
                {
                    color = run.OutlineColor().GetColor();
                }
                else
                {
                    color = run.ForeColor().GetColor();
                }
                this.context.GraphicsState().SetColor(color, true, this.contentStream);
            }
        }
        else
        {
            // The text object is closed only when a deferred style, a fill colour change or a
            // non-zero render mode requires new state operators.
            if (this.styleDeferred || this.context.GraphicsState().Current().FillColor() != run.ForeColor().GetColor() || this.context.GraphicsState().Current().RenderMode() != 0)
            {
                this.EndText();
            }
            this.SetRenderMode(0);
            this.context.GraphicsState().SetColor(run.ForeColor().GetColor(), false, this.contentStream);
        }
        if (run.IsSubscript)
        {
            // The subscript offset is 10% of the font size, for example 1.2 for 12pt. A
            // superscript uses 60%, or 7.2 for 12pt.
            float num = run.Font().Size() * 0.1f;
            this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString(@"ȑV,8͡D\", key), DataWriter2.Format(num), PdfNamedAction.DecodeString(@"ȑV.8͡D\", key));
        }
        if (run.IsSuperscript)
        {
            float num2 = run.Font().Size() * 0.6f;
            this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString(@"ȑV)8͡D\", key), DataWriter2.Format(num2), PdfNamedAction.DecodeString(@"ȑV+8͡D\", key));
        }
        this.WriteGlyphs(run, handle, useGlyphEncoding);
        // Advances the pen by the run width, so a following run starting exactly there skips the
        // move in MoveToPosition.
        this.currentPosition.X += run.Size().Width;
        this.styleDeferred = false;
        this.EndDeferredStyle();
    }
    /// <summary>
    /// Writes an opening operator and stores the same string as pendingOperator. It also sets
    /// styleDeferred, which forces the next MoveToPosition to write a full text matrix.
    /// </summary>
    internal void BeginDeferredStyle()
    {
        int key = 13;
        this.contentStream.WriteRaw(PdfNamedAction.DecodeString(@"ȕW1Ȍ\", key));
        this.styleDeferred = true;
        this.pendingOperator = PdfNamedAction.DecodeString(@"ȕW1Ȍ\", key);
    }
    /// <summary>
    /// Closes any open text object before writing the closing string, so the pair written by
    /// BeginDeferredStyle stays balanced.
    /// </summary>
    internal void EndDeferredStyle()
    {
        int key = 14;
        this.EndText();
        this.contentStream.WriteRaw(PdfNamedAction.DecodeString(@"ȟW<\", key));
    }
    /// <summary>
    /// Writes a full matrix when a style is deferred or when either the new or the current font
    /// simulates italic. Otherwise it writes offsets relative to lastPosition. For example, from
    /// (10,20) to (10,34) with a leading of 14, dx is 0 and dy equals the leading, so only
    /// pendingOperator changes. The y offset is written negated, matching the -1 vertical scale in
    /// WriteTextMatrix.
    /// </summary>
    private void MoveToPosition(FontHandle handle, TextRun5 run)
    {
        int key = 19;
        if (this.styleDeferred || handle.SimulatesItalic() || this.context.GraphicsState().Current().Font().SimulatesItalic())
        {
            this.EndText();
            this.WriteTextMatrix(handle, run);
            return;
        }
        if (run.Location() == this.currentPosition)
        {
            return;
        }
        this.EndText();
        PointF location = run.Location();
        float num = location.X - this.lastPosition.X;
        location = run.Location();
        float num2 = location.Y - this.lastPosition.Y;
        if (num2 == this.context.GraphicsState().Current().Leading())
        {
            if (num != 0f)
            {
                this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString(@"̻W7\", key), DataWriter2.Format(num), DataWriter2.Format(-num2));
            }
            else
            {
                this.pendingOperator = PdfNamedAction.DecodeString(@"̻WW7\", key);
            }
        }
        else
        {
            if (num != 0f)
            {
                this.contentStream.WriteRawWithOperands(PdfNamedAction.DecodeString(@"̻W7\", key), DataWriter2.Format(num), DataWriter2.Format(-num2));
                // Records the new vertical step as the leading so a later run with the same step
                // can reuse it.
                this.context.GraphicsState().Current().UpdateLeading(num2);
            }
            else
            {
                this.context.GraphicsState().SetLeading(num2, this.contentStream);
                this.pendingOperator = PdfNamedAction.DecodeString(@"̻WW7\", key);
            }
        }
        this.lastPosition = run.Location();
        this.currentPosition = run.Location();
    }
    /// <summary>
    /// Also re-applies the outline width taken from the current run.
    /// </summary>
    private void SetRenderMode(int mode)
    {
        this.EndText();
        this.context.GraphicsState().SetTextRenderMode(mode, this.contentStream);
        this.context.GraphicsState().SetOutlineWidth(this.outlineWidth, this.contentStream);
    }
    private void SetFont(FontHandle handle, float size)
    {
        this.EndText();
        this.context.GraphicsState().SetFont(handle, size, this.contentStream);
    }
    /// <summary>
    /// Writes the matrix [1 0 c -1 x y], where c is SkewFactor only for simulated italic, shearing
    /// the glyphs. Both positions are reset to the run location.
    /// </summary>
    private void WriteTextMatrix(FontHandle handle, TextRun5 run)
    {
        int key = 3;
        float a = 1f;
        float b = 0f;
        float num = 0f;
        if (handle.SimulatesItalic())
        {
            num = SkewFactor;
        }
        float d = -1f;
        this.contentStream.WriteMatrix(a, b, num, d, run.Location().X, run.Location().Y, PdfNamedAction.DecodeString(@"̨WW3ȏ\", key));
        this.lastPosition = run.Location();
        this.currentPosition = run.Location();
    }
    /// <summary>
    /// Casts the handle according to the flag; a handle of the other type raises
    /// InvalidCastException.
    /// </summary>
    private void WriteGlyphs(TextRun5 run, FontHandle handle, bool useGlyphEncoding)
    {
        this.BeginText();
        if (useGlyphEncoding)
        {
            this.WriteEncodedText(run, (GlyphEncodedFont)handle);
            return;
        }
        this.WriteCharsetText(run, (CharsetFont)handle);
    }
    /// <summary>
    /// Writes the opening string once per text object; repeated calls while a text object is open
    /// do nothing.
    /// </summary>
    private void BeginText()
    {
        int key = 16;
        if (!this.inTextObject)
        {
            this.contentStream.WriteText(PdfNamedAction.DecodeString(@"ȯW6:͹Ⱦ\\ȠȨ\", key));
            this.inTextObject = true;
        }
    }
    /// <summary>
    /// Does nothing when no text object is open, so callers can invoke it freely. Otherwise it
    /// writes the pending operator, then resets it to the default string.
    /// </summary>
    private void EndText()
    {
        int key = 6;
        if (this.inTextObject)
        {
            this.contentStream.WriteRawWithOperand(PdfNamedAction.DecodeString(@"͘WW3Ȏ\", key), this.pendingOperator);
            this.pendingOperator = PdfNamedAction.DecodeString(@"͘WW3Ȏ\", key);
            this.inTextObject = false;
        }
    }
    private void WriteCharsetText(TextRun5 run, CharsetFont font)
    {
        // Marks the characters on the font before the text is written.
        font.MarkUsedChars(run.Text());
        this.contentStream.WriteName(run.Text());
    }
    private void WriteEncodedText(TextRun5 run, GlyphEncodedFont font)
    {
        byte[] array = font.EncodeText(run.Text());
        this.contentStream.WriteData(array);
    }
    private const float SkewFactor = 0.34906587f;
    private const float ThinStrokeWidth = 0.5f;
    /// <summary>
    /// Empty unless reassigned, so ContainsPageName finds no match.
    /// </summary>
    private static string[] pageNames = new string[0];
    private PdfPageContext context;
    private ContentStream contentStream;
    /// <summary>
    /// Set by BeginDeferredStyle and cleared after each run; while set, MoveToPosition writes a
    /// full matrix.
    /// </summary>
    private bool styleDeferred;
    private bool inTextObject;
    /// <summary>
    /// lastPosition is the base for relative offsets; currentPosition additionally advances by each
    /// run width.
    /// </summary>
    private PointF lastPosition;
    private PointF currentPosition;
    private string pendingOperator;
    private float outlineWidth;
}
