/*
 * Writes one text element at a time into a page content stream, each inside a text block opened by
 * BeginText and closed by EndText. RenderLine drives the steps in order: an optional strikeout
 * line drawn in a saved graphics state, font selection, positioning, rendering mode and colours
 * for fill, outline or synthetic bold, sub- or superscript rise, and then the text itself. The
 * writer's state object is checked so that unchanged colours and modes are not written again. The
 * fields lineOrigin and currentPosition track where the last element ended, so the next element
 * can be moved relative to it. OpenSection and CloseSection bracket the text bytes, and
 * lastOperator decides what CloseSection emits.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;

internal partial class TextLineRenderer
{
    /// <summary>
    /// Horizontal shear written into the text matrix when the resolved font is a synthetic italic;
    /// for other fonts the shear is 0.
    /// </summary>
    private const float ItalicSkew = 0.34906587f;
    private const float DefaultOutlineWidth = 0.5f;
    /// <summary>
    /// Compared against lower-cased names in ContainsIgnoredName; the static constructor leaves it
    /// empty, so that check returns false until entries are added.
    /// </summary>
    private static string[] ignoredNames;
    private PageWriter pageWriter;
    /// <summary>
    /// True from BeginText until the end of RenderLine; while it is true, UpdatePosition writes an
    /// absolute text matrix instead of a relative move.
    /// </summary>
    private bool textBlockStarted;
    /// <summary>
    /// Set by OpenSection and cleared by CloseSection, so neither one emits twice.
    /// </summary>
    private bool sectionOpen;
    /// <summary>
    /// lineOrigin is the base for relative moves; currentPosition advances by each element's width,
    /// so an element starting exactly there needs no move.
    /// </summary>
    private PointF lineOrigin;
    private PointF currentPosition;
    private string lastOperator;
    /// <summary>
    /// Copied from each element and reapplied every time the rendering mode is set.
    /// </summary>
    private float characterSpacing;

    private TextLineRenderer()
    {
    }

    /// <summary>
    /// Strips every "/" and lower-cases the result, then compares it exactly with each entry. For
    /// example, "/Helvetica" becomes "helvetica", which matches an entry "helvetica" but not
    /// "Helvetica", because entries are not lower-cased.
    /// </summary>
    internal bool ContainsIgnoredName(string name)
    {
        string text;
        bool result;
        string text2 = name.Replace("/", "");
        text2 = name.Replace("/", "");
        string[] array = ignoredNames;
        for (int i = 0; i < array.Length; i++)
        {
            text = array[i];
            if (text.Equals(text2.ToLower()))
            {
                result = true;
                return result;
            }
        }
        result = false;
        return result;
    }

    internal TextLineRenderer(PageWriter writer, ContentStream stream)
    {
        this.pageWriter = writer;
        this.contentStream = stream;
    }

    internal void RenderLine(PdfTextElement element)
    {
        bool useEncoder;
        TextStyle style;
        FontHandle2 font;
        bool outlined;
        // The strikeout is drawn before the text block, between save and restore, so its line
        // width and colour do not carry into the text state. The width is the font size / 25.4, so
        // 12 gives about 0.472.
        if (element.GetStyle().GetFontStyle().HasFlag(FontStyle.Strikeout))
        {
            this.pageWriter.GetStateWriter().SaveState(this.contentStream);
            this.pageWriter.GetStateWriter().SetLineWidth(element.GetStyle().GetFontSize() / 25.4f, this.contentStream);
            this.contentStream.Write(PdfNamedAction.DecryptString("", 3), NumberFormatter2.Format(element.GetFill().GetColor()), PdfNamedAction.DecryptString("", 3));
            // The line sits at Y minus half the height minus 2; for example, Y=100 and height 14
            // give 91.
            this.contentStream.Write(PdfNamedAction.DecryptString("", 3), NumberFormatter2.Format(element.GetX()), NumberFormatter2.Format(element.GetY() - element.GetSize().Height / 2f - 2f));
            this.contentStream.Write(PdfNamedAction.DecryptString("", 3), NumberFormatter2.Format(element.GetX() + element.GetSize().Width), NumberFormatter2.Format(element.GetY() - element.GetSize().Height / 2f - 2f));
            this.contentStream.WriteOperator(PdfNamedAction.DecryptString("", 3));
            this.pageWriter.GetStateWriter().RestoreState(this.contentStream);
        }
        // BeginText sets textBlockStarted, so UpdatePosition writes a full text matrix for this
        // element.
        this.BeginText();
        useEncoder = true;
        if (this.pageWriter.GetDocument().GetCompliance() == PdfCompliance.PdfA1b)
        {
            useEncoder = true;
        }
        style = element.GetStyle();
        font = this.pageWriter.GetFonts().Resolve(style.GetFontName(), style.GetFontStyle(), useEncoder);
        this.characterSpacing = element.GetCharacterSpacing();
        // The rise reset is written only for normal text; subscript and superscript write their
        // own rise further down.
        if (!element.IsSubscript && !element.IsSuperscript)
        {
            this.contentStream.Write(PdfNamedAction.DecryptString("", 3), 0, PdfNamedAction.DecryptString("", 3));
        }
        this.SetFont(font, style.GetFontSize());
        this.UpdatePosition(font, element);
        // Synthetic bold is produced by stroking the glyphs, so it takes the same path as an
        // explicit outline.
        outlined = !element.GetOutline().IsEmpty() || font.IsSyntheticBold();
        if (outlined)
        {
            this.CloseSection();
            if (element.GetFill().IsEmpty())
            {
                // Uses rendering mode 1 (stroke only) when there is no fill, and mode 2 (fill then
                // stroke) with the fill colour when there is one.
                this.SetRenderingMode(1);
            }
            else
            {
                this.SetRenderingMode(2);
                this.pageWriter.GetStateWriter().SetColor(element.GetFill().GetColor(), false, this.contentStream);
            }
            if (!font.IsSyntheticBold())
            {
                this.contentStream.Write(PdfNamedAction.DecryptString("", 3), NumberFormatter2.Format(DefaultOutlineWidth));
                this.pageWriter.GetStateWriter().SetColor(element.GetOutline().GetColor(), true, this.contentStream);
            }
            else
            {
                // The stroke width is the font size / 30, so 15 gives 0.5. The stroke uses the
                // fill colour when present, so the glyphs thicken in their own colour.
                float boldWidth = element.GetStyle().GetFontSize() / 30f;
                this.contentStream.Write(PdfNamedAction.DecryptString("", 3), NumberFormatter2.Format(boldWidth));
                Color strokeColor = !element.GetFill().IsEmpty() ? element.GetFill().GetColor() : element.GetOutline().GetColor();
                this.pageWriter.GetStateWriter().SetColor(strokeColor, true, this.contentStream);
            }
        }
        else
        {
            // Closes any open section before the mode and colour operators whenever the block has
            // just started, the fill colour differs, or the mode is not 0.
            if (this.textBlockStarted
                || this.pageWriter.GetStateWriter().GetState().GetFillColor() != element.GetFill().GetColor()
                || this.pageWriter.GetStateWriter().GetState().GetRenderingMode() != 0)
            {
                this.CloseSection();
            }
            this.SetRenderingMode(0);
            this.pageWriter.GetStateWriter().SetColor(element.GetFill().GetColor(), false, this.contentStream);
        }
        if (element.IsSubscript)
        {
            // The subscript rise is 0.1 × the size (10 gives 1); the superscript rise is 0.6 × the
            // size (10 gives 6).
            float lowRise = element.GetStyle().GetFontSize() * 0.1f;
            this.contentStream.Write(PdfNamedAction.DecryptString("", 3), NumberFormatter2.Format(lowRise), PdfNamedAction.DecryptString("", 3));
        }
        if (element.IsSuperscript)
        {
            float highRise = element.GetStyle().GetFontSize() * 0.6f;
            this.contentStream.Write(PdfNamedAction.DecryptString("", 3), NumberFormatter2.Format(highRise), PdfNamedAction.DecryptString("", 3));
        }
        this.WriteText(element, font, useEncoder);
        // Advances the tracked position so a following element that starts here skips its move.
        this.currentPosition.X += element.GetSize().Width;
        this.textBlockStarted = false;
        this.EndText();
    }

    internal void BeginText()
    {
        this.contentStream.WriteOperator(PdfNamedAction.DecryptString("", 15));
        this.textBlockStarted = true;
        this.lastOperator = PdfNamedAction.DecryptString("", 15);
    }

    internal void EndText()
    {
        this.CloseSection();
        this.contentStream.WriteOperator(PdfNamedAction.DecryptString("", 12));
    }

    /// <summary>
    /// There are three cases: at a block start or with synthetic italic, an absolute matrix is
    /// written; at an unchanged position, nothing is written; otherwise a move relative to
    /// lineOrigin is written.
    /// </summary>
    private void UpdatePosition(FontHandle2 font, PdfTextElement element)
    {
        float offsetX;
        float offsetY;
        if (this.textBlockStarted
            || font.IsSyntheticItalic()
            || this.pageWriter.GetStateWriter().GetState().GetFont().IsSyntheticItalic())
        {
            this.CloseSection();
            this.SetTextMatrix(font, element);
            return;
        }
        if (element.GetPosition() == this.currentPosition)
        {
            return;
        }
        this.CloseSection();
        // Y is written negated because the text matrix flips the vertical axis. Example: origin
        // (10,20) and element (10,34) give offsetY 14. If the leading is already 14, only
        // lastOperator is set; otherwise NextLine is called with 14.
        offsetX = element.GetPosition().X - this.lineOrigin.X;
        offsetY = element.GetPosition().Y - this.lineOrigin.Y;
        if (offsetY != this.pageWriter.GetStateWriter().GetState().GetLeading())
        {
            if (element.GetPosition().X != this.lineOrigin.X)
            {
                this.contentStream.Write(PdfNamedAction.DecryptString("", 4), NumberFormatter2.Format(offsetX), NumberFormatter2.Format(-offsetY));
                // Records the new leading so a later line with the same spacing takes the cheaper
                // branch.
                this.pageWriter.GetStateWriter().GetState().SetLeading(offsetY);
            }
            else
            {
                this.pageWriter.GetStateWriter().NextLine(offsetY, this.contentStream);
                this.lastOperator = PdfNamedAction.DecryptString("", 4);
            }
        }
        else if (element.GetPosition().X != this.lineOrigin.X)
        {
            this.contentStream.Write(PdfNamedAction.DecryptString("", 4), NumberFormatter2.Format(offsetX), NumberFormatter2.Format(-offsetY));
        }
        else
        {
            this.lastOperator = PdfNamedAction.DecryptString("", 4);
        }
        this.lineOrigin = element.GetPosition();
        this.currentPosition = element.GetPosition();
    }

    /// <summary>
    /// Closes any open section first, so the mode change is never written inside it; the character
    /// spacing is then reapplied.
    /// </summary>
    private void SetRenderingMode(int mode)
    {
        this.CloseSection();
        this.pageWriter.GetStateWriter().SetRenderingMode(mode, this.contentStream);
        this.pageWriter.GetStateWriter().SetCharacterSpacing(this.characterSpacing, this.contentStream);
    }

    private void SetFont(FontHandle2 font, float size)
    {
        this.CloseSection();
        this.pageWriter.GetStateWriter().SetFont(font, size, this.contentStream);
    }

    /// <summary>
    /// Writes the matrix [1 0 shear -1 x y]; the -1 flips the vertical axis. It also resets both
    /// tracked points to the element's position.
    /// </summary>
    private void SetTextMatrix(FontHandle2 font, PdfTextElement element)
    {
        float scaleX = 1f;
        float shearY = 0f;
        float shearX = font.IsSyntheticItalic() ? ItalicSkew : 0f;
        float scaleY = -1f;
        float offsetX = element.GetPosition().X;
        float offsetY = element.GetPosition().Y;
        this.contentStream.WriteMatrix(scaleX, shearY, shearX, scaleY, offsetX, offsetY, PdfNamedAction.DecryptString("", 6));
        this.lineOrigin = element.GetPosition();
        this.currentPosition = element.GetPosition();
    }

    /// <summary>
    /// Opens a section, then writes either the encoder's bytes or the raw text through the
    /// resource.
    /// </summary>
    private void WriteText(PdfTextElement element, FontHandle2 font, bool useEncoder)
    {
        this.OpenSection();
        if (useEncoder)
        {
            this.WriteEncodedText(element, (ImageEncoder)(object)font);
            return;
        }
        this.WriteResourceText(element, (ResourceRef)(object)font);
    }

    private void OpenSection()
    {
        if (this.sectionOpen)
        {
            return;
        }
        this.contentStream.WriteKeyword(PdfNamedAction.DecryptString("", 7));
        this.sectionOpen = true;
    }

    private void CloseSection()
    {
        if (!this.sectionOpen)
        {
            return;
        }
        // Emits a fixed token followed by lastOperator, then resets lastOperator for the next
        // section.
        this.contentStream.Write(PdfNamedAction.DecryptString("", 0), this.lastOperator);
        this.lastOperator = PdfNamedAction.DecryptString("", 0);
        this.sectionOpen = false;
    }

    private void WriteResourceText(PdfTextElement element, ResourceRef resource)
    {
        // Adds the text to the resource before writing it unchanged to the stream.
        resource.AddText(element.GetText());
        this.contentStream.Write(element.GetText());
    }

    private void WriteEncodedText(PdfTextElement element, ImageEncoder encoder)
    {
        // The encoder turns the string into bytes, which are written as they are.
        byte[] bytes = encoder.Encode(element.GetText());
        this.contentStream.WriteBytes(bytes);
    }

    static TextLineRenderer()
    {
        ignoredNames = new string[0];
    }
}
