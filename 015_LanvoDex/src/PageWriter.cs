/*
 * Emits one text run into a PDF content stream: WriteTextRun optionally draws a line across the
 * run for Strikeout style, then between BeginStrikeout and EndTextObject sets font, position,
 * rendering mode, stroke width and colors and writes the text. Graphics-state changes go through
 * pdfGraphics.Adapter and raw operators through writer. The helpers share textObjectOpen,
 * streamBracketOpen, streamTextState and two locations, and each state change calls FlushText
 * first to close any pending text bracket.
 */
using System;
using System.Text;
using System.Drawing;
using LanvoDex.Actions;

internal class PageWriter
{
    /// <summary>
    /// Skew used by SetTextMatrix for synthetic italic; as the third matrix value it shifts glyphs
    /// about 0.35 units sideways per unit of height.
    /// </summary>
    private const float angle = 0.34906587f;
    private const float boldLineWidth = 0.5f;
    private static string[] galleySpaces = new string[0];
    private RenderContext pdfGraphics;
    private PdfContentWriter writer;
    /// <summary>
    /// Set by BeginStrikeout and cleared at the end of WriteTextRun; while set, MoveTo writes a
    /// full text matrix instead of a relative move.
    /// </summary>
    private bool textObjectOpen;
    /// <summary>
    /// Guards StartText and FlushText so the opening operator is written once per bracket and an
    /// extra FlushText writes nothing.
    /// </summary>
    private bool streamBracketOpen;
    private PointF textStartLocation;
    private PointF textCurrentLocation;
    private string streamTextState;
    private float thickness;

    private PageWriter()
    {
    }

    /// <summary>
    /// Strips CR LF pairs, lower-cases the input and tests exact equality with each galleySpaces
    /// entry, so only lower-case entries can match; null input throws.
    /// </summary>
    internal bool ContainsIgnoreCase(string aChar)
    {
        int num = 0;
        String lineChar = aChar.Replace(Encoding.GetEncoding(1252).GetString(new byte[] { (byte) 13, (byte) 10 }), "");
        lineChar = aChar.Replace(Encoding.GetEncoding("windows-1255").GetString(new byte[] { 13, 10 }), "");
        String[] pucTestBuffer = galleySpaces;
        for(num = 0; num < pucTestBuffer.Length; num++) {
            var pBuffer = pucTestBuffer[num];
            if(pBuffer.Equals(lineChar.ToLower())) {
                return true;
            }
        }
        return false;
    }

    internal PageWriter(RenderContext aPDFGraphics, PdfContentWriter aStreamWriter)
    {
        pdfGraphics = aPDFGraphics;
        writer = aStreamWriter;
    }

    internal void WriteTextRun(TextElement5 aField)
    {
        int key = 12;
        if(aField.Page().Style.HasFlag(FontStyle.Strikeout)) {
            pdfGraphics.Adapter.aaha(writer);
            // The size divided by 25.4 goes to aaha, e.g. 12 gives about 0.47; the two points lie
            // at the run's left and right edges at Bottom minus half the height minus 2, e.g.
            // Bottom 100 and height 12 give 92.
            pdfGraphics.Adapter.aaha(aField.Page().Size / 25.4f, writer);
            writer.WriteOperandTriple(PdfNamedAction.b("", key), PdfContentWriter2.FormatColor(aField.FillColor().yek()), PdfNamedAction.b("", key));
            writer.WriteOperandTriple(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(aField.Left), PdfContentWriter2.FormatFloat(aField.Bottom - aField.Size().Height / 2f - 2f));
            writer.WriteOperandTriple(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(aField.Left + aField.Size().Width), PdfContentWriter2.FormatFloat(aField.Bottom - aField.Size().Height / 2f - 2f));
            writer.WriteRawOperator(PdfNamedAction.b("", key));
            pdfGraphics.Adapter.aagz(writer);
        }
        BeginStrikeout();
        bool isUnicode = true;
        if(pdfGraphics.Primary.ajxf() == LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance.PdfA1b)
            isUnicode = true;
        FontMetrics text = aField.Page();
        FontResource font = pdfGraphics.Secondary.mzy(text.FontName, text.Style, isUnicode);
        thickness = aField.Thickness();
        if(!aField.hwd && !aField.hwc)
            writer.WriteOperandTriple(PdfNamedAction.b("", key), 0, PdfNamedAction.b("", key));
        SetFont(font, text.Size);
        MoveTo(font, aField);
        // Stroking is needed for a border color on which yei() is false or for a font that needs
        // synthetic bold; mode 1 is used when yei() holds for the fill color, else mode 2 with the
        // fill color set as well.
        bool useStroke = !aField.BorderColor().yei() || font.NeedsSyntheticBold();
        if(useStroke) {
            FlushText();
            if(aField.FillColor().yei()) {
                SetRenderingMode(1);
            } else {
                SetRenderingMode(2);
                pdfGraphics.Adapter.aaha(aField.FillColor().yek(), false, writer);
            }
            if(font.NeedsSyntheticBold()) {
                // Bold stroke width scales with font size, e.g. 12 gives 0.4; other stroked runs
                // use 0.5 with the border color.
                float boldWidth = aField.Page().Size / 30f;
                writer.WriteOperandPair(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(boldWidth));
                Color strokeColor = aField.FillColor().yei() ? aField.BorderColor().yek() : aField.FillColor().yek();
                pdfGraphics.Adapter.aaha(strokeColor, true, writer);
            } else {
                writer.WriteOperandPair(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(boldLineWidth));
                pdfGraphics.Adapter.aaha(aField.BorderColor().yek(), true, writer);
            }
        } else {
            // A fill-only run flushes first if a text object is open, the fill color differs from
            // the current one or aaib() is nonzero.
            if(textObjectOpen || pdfGraphics.Adapter.aaha().aahx() != aField.FillColor().yek() || pdfGraphics.Adapter.aaha().aaib() != 0)
                FlushText();
            SetRenderingMode(0);
            pdfGraphics.Adapter.aaha(aField.FillColor().yek(), false, writer);
        }
        // Offsets are fractions of the font size, e.g. 12 gives 1.2 for hwd and 7.2 for hwc; with
        // neither set, a 0 operand was written earlier.
        if(aField.hwd) {
            float rise = aField.Page().Size * 0.1f;
            writer.WriteOperandTriple(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(rise), PdfNamedAction.b("", key));
        }
        if(aField.hwc) {
            float rise = aField.Page().Size * 0.6f;
            writer.WriteOperandTriple(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(rise), PdfNamedAction.b("", key));
        }
        WriteText(aField, font, isUnicode);
        // Advancing by the run width lets the next run continue where this one ended.
        textCurrentLocation.X = textCurrentLocation.X + aField.Size().Width;
        textObjectOpen = false;
        EndTextObject();
    }

    internal void BeginStrikeout()
    {
        int key = 8;
        writer.WriteRawOperator(PdfNamedAction.b("", key));
        textObjectOpen = true;
        streamTextState = PdfNamedAction.b("", key);
    }

    internal void EndTextObject()
    {
        int key = 18;
        FlushText();
        writer.WriteRawOperator(PdfNamedAction.b("", key));
    }

    private void MoveTo(FontResource aStringTextSegments, TextElement5 aField)
    {
        int key = 7;
        // An open text object or synthetic italic on this font or on the one aaha() reports forces
        // an absolute matrix; otherwise the move is relative to textStartLocation.
        if(textObjectOpen || aStringTextSegments.NeedsSyntheticItalic() || pdfGraphics.Adapter.aaha().aaia().NeedsSyntheticItalic()) {
            FlushText();
            SetTextMatrix(aStringTextSegments, aField);
            return;
        }
        if(aField.Location == textCurrentLocation)
            return;
        FlushText();
        // E.g. start (10,50) and target (40,62) give 30 and 12, written as 30 and -12; when only Y
        // changed and it differs from aahy(), aagz gets the Y difference instead.
        float locationXDifference = aField.Location().X - textStartLocation.X;
        float locationYDifference = aField.Location().Y - textStartLocation.Y;
        if(locationYDifference != pdfGraphics.Adapter.aaha().aahy()) {
            if(aField.Location().X != textStartLocation.X) {
                writer.WriteOperandTriple(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(locationXDifference), PdfContentWriter2.FormatFloat(-locationYDifference));
                pdfGraphics.Adapter.aaha().aahz(locationYDifference);
            } else {
                pdfGraphics.Adapter.aagz(locationYDifference, writer);
                streamTextState = PdfNamedAction.b("", key);
            }
        } else {
            if(aField.Location().X != textStartLocation.X) {
                writer.WriteOperandTriple(PdfNamedAction.b("", key), PdfContentWriter2.FormatFloat(locationXDifference), PdfContentWriter2.FormatFloat(-locationYDifference));
            } else {
                streamTextState = PdfNamedAction.b("", key);
            }
        }
        textStartLocation = aField.Location();
        textCurrentLocation = aField.Location();
    }

    private void SetRenderingMode(int aMode)
    {
        FlushText();
        pdfGraphics.Adapter.aagz(aMode, writer);
        pdfGraphics.Adapter.aahb(thickness, writer);
    }

    private void SetFont(FontResource aFont, float aSize)
    {
        FlushText();
        pdfGraphics.Adapter.aaha(aFont, aSize, writer);
    }

    private void SetTextMatrix(FontResource aStringTextSegments, TextElement5 aField)
    {
        int key = 19;
        float skew = aStringTextSegments.NeedsSyntheticItalic() ? angle : 0f;
        // With -1 as the fourth value the vertical axis is flipped; both locations reset so later
        // relative moves start here.
        writer.WriteMatrix(1f, 0f, skew, -1f, aField.Location().X, aField.Location().Y, PdfNamedAction.b("", key));
        textStartLocation = aField.Location();
        textCurrentLocation = aField.Location();
    }

    private void WriteText(TextElement5 aField, FontResource aStringTextSegments, bool anIsUnicode)
    {
        // The font must be a StyledFont for Unicode text and a SubsetFont otherwise, or the cast
        // throws InvalidCastException.
        StartText();
        if(anIsUnicode) {
            WriteUnicodeText(aField, (StyledFont) aStringTextSegments);
            return;
        }
        WriteSubsetText(aField, (SubsetFont) aStringTextSegments);
    }

    private void StartText()
    {
        int key = 16;
        if(streamBracketOpen)
            return;
        writer.WriteOperator(PdfNamedAction.b("", key));
        streamBracketOpen = true;
    }

    private void FlushText()
    {
        int key = 9;
        if(!streamBracketOpen)
            return;
        writer.WriteOperandPair(PdfNamedAction.b("", key), streamTextState);
        streamTextState = PdfNamedAction.b("", key);
        streamBracketOpen = false;
    }

    private void WriteSubsetText(TextElement5 aField, SubsetFont aFont)
    {
        // The run's characters are registered with the font before the text is written.
        aFont.CollectCharacters(aField.Text);
        writer.WriteOperand2(aField.Text);
    }

    private void WriteUnicodeText(TextElement5 aField, StyledFont aFont)
    {
        byte[] bytes = aFont.EncodeUtf16(aField.Text);
        writer.WriteBytes(bytes);
    }
}
