/*
 * Renders one text element into a content stream. If the element is struck out, the strikeout line
 * is drawn first inside a saved and restored graphics state. A text block is then written in which
 * font, position, rendering mode, colours and line widths are set before the element's bytes or
 * string are emitted. The flags isNewTextObject and isSegmentOpen track whether the block has just
 * begun and whether a text segment is still pending. Every state change calls CloseSegment first,
 * so a pending segment is ended together with closingOperator. MoveTo either writes a full text
 * matrix or a move relative to lineStart, and DrawTextItem then advances currentPosition by the
 * element's width.
 */
using LanvoDex.Actions;
using System.Drawing;

/// <summary>
/// Writes text elements into a content stream.
/// </summary>
internal class TextItemRenderer
{
    #region fields

    /// <summary>
    /// Goes into the shear slot of the text matrix only when the font's italic is synthesized;
    /// otherwise SetTextMatrix uses 0.
    /// </summary>
    private const float ItalicSkew = 0.34906587f; //shear of the text matrix for synthesized italics
    private const float DefaultLineWidth = 0.5f;
    /// <summary>
    /// Starts empty, and with no entries MatchesAnyName returns false for every name.
    /// </summary>
    private static string[] names = new string[0];
    private DocumentContext2 context;
    private StreamObjectWriter writer;
    /// <summary>
    /// Set by BeginText and cleared once an element is written; while true, MoveTo writes a full
    /// text matrix and the fill-only path closes the segment.
    /// </summary>
    private bool isNewTextObject;
    /// <summary>
    /// Keeps OpenSegment and CloseSegment paired: each writes its operator only when this flag says
    /// the segment is in the other state.
    /// </summary>
    private bool isSegmentOpen;
    /// <summary>
    /// Origin of the current line; MoveTo computes its relative offsets dx and dy from here.
    /// </summary>
    private PointF lineStart = new PointF();
    /// <summary>
    /// Where the next element would start; an element placed exactly here needs no move.
    /// </summary>
    private PointF currentPosition = new PointF();
    /// <summary>
    /// Written after the segment ends in CloseSegment, which lets MoveTo postpone a line move until
    /// the segment closes; BeginText resets it to empty.
    /// </summary>
    private string closingOperator;
    /// <summary>
    /// Copied from each element and emitted again by every SetRenderingMode call.
    /// </summary>
    private float angle;

    #endregion

    private TextItemRenderer()
    {
    }

    // constructor
    internal TextItemRenderer(DocumentContext2 parent, StreamObjectWriter wr)
    {
        writer = wr;
        context = parent;
    }

    // methods
    internal bool MatchesAnyName(string name)
    {
        // Brackets are stripped and the name lower-cased before comparison, so entries must be
        // lower case: "[Abc]" matches "abc".
        name = name.Replace("[","").Replace("]","");

        foreach(string candidate in names)
            if(candidate.Equals( name.ToLower())) return true;

        return false;
    }

    // draw text
    internal void DrawTextItem(TextElement2 item)
    {
        //draw the strikeout line
        if (item.Page.Style.HasFlag(FontStyle.Strikeout))
        {
            // Saving the state keeps the strikeout's width and colour from carrying over into the
            // text that follows.
            context.GraphicsState.SaveState(writer);
            // The width scales with the font size: size 25.4 gives a width of 1.
            context.GraphicsState.SetLineWidth(item.Page.Size / 25.4f, writer);
            writer.WriteValue(PdfNamedAction.DecodeString("", 15), PdfContentWriter.FormatColor(item.FillColor.Color), PdfNamedAction.DecodeString("", 15));
            // The line sits half the element's height below Top, plus 2 more; for Top 100 and
            // Height 20, lineY is 88.
            float lineY = item.Top - item.Size.Height / 2f - 2f;
            writer.WriteValue(PdfNamedAction.DecodeString("", 15), PdfContentWriter.FormatFloat(item.Left), PdfContentWriter.FormatFloat(lineY));
            writer.WriteValue(PdfNamedAction.DecodeString("", 15), PdfContentWriter.FormatFloat(item.Left + item.Size.Width), PdfContentWriter.FormatFloat(lineY));
            writer.WriteName(PdfNamedAction.DecodeString("", 15));
            context.GraphicsState.RestoreState(writer);
        }

        BeginText();
        // Fixed at true, so GetFont is asked for an embedded font and WriteText always takes the
        // encoded path.
        bool embedFont = true;

        //Font of actual text
        FontMetrics metrics = item.Page;
        FontResource font = context.Fonts.GetFont(metrics.FamilyName, metrics.Style, embedFont);
        angle = item.Angle;

        // Applies only to elements that are neither italic nor bold.
        if (!item.IsItalic && !item.IsBold)
        {
            writer.WriteValue(PdfNamedAction.DecodeString("", 15), 0, PdfNamedAction.DecodeString("", 15));
        }

        SetFont(font, metrics.Size);
        MoveTo(font, item);

        // Stroking is needed when the element has a stroke colour or when the font fakes bold by
        // outlining glyphs.
        bool needsStroke = !item.StrokeColor.IsEmpty || font.IsBoldSynthesized;
        if (needsStroke)
        {
            CloseSegment();
            // Rendering mode 1 strokes only; mode 2 fills and then strokes, so the fill colour is
            // set as non-stroking (false).
            if (item.FillColor.IsEmpty)
            {
                SetRenderingMode(1);
            }
            else
            {
                SetRenderingMode(2);
                context.GraphicsState.SetColor(item.FillColor.Color, false, writer);
            }

            if (font.IsBoldSynthesized)
            {
                // A size of 12 gives an outline width of 0.4.
                float lineWidth = metrics.Size / 30f;
                writer.WriteValue("w", PdfContentWriter.FormatFloat(lineWidth));
                // When there is a fill, the outline uses the fill colour so the fake bold thickens
                // the glyphs without a second colour.
                Color strokeColor = item.FillColor.IsEmpty ? item.StrokeColor.Color : item.FillColor.Color;
                context.GraphicsState.SetColor(strokeColor, true, writer);
            }
            else
            {
                writer.WriteValue("w", PdfContentWriter.FormatFloat(DefaultLineWidth));
                context.GraphicsState.SetColor(item.StrokeColor.Color, true, writer);
            }
        }
        else
        {
            // The segment stays open only when the block is not new, the fill colour is unchanged
            // and the mode is already fill, so runs of same-coloured text share one segment.
            if (isNewTextObject
                || context.GraphicsState.TextState.FillColor != item.FillColor.Color
                || context.GraphicsState.TextState.RenderingMode != 0)
            {
                CloseSegment();
            }
            SetRenderingMode(0);
            context.GraphicsState.SetColor(item.FillColor.Color, false, writer);
        }

        if (item.IsItalic)
        {
            // A size of 10 gives a width of 1.
            float lineWidth = metrics.Size * 0.1f;
            writer.WriteValue("w", PdfContentWriter.FormatFloat(lineWidth), "w");
        }

        if (item.IsBold)
        {
            // A size of 10 gives a width of 6.
            float lineWidth = metrics.Size * 0.6f;
            writer.WriteValue(PdfNamedAction.DecodeString("", 15), PdfContentWriter.FormatFloat(lineWidth), PdfNamedAction.DecodeString("", 15));
        }

        WriteText(item, font, embedFont);
        // Only X advances, so a following element on the same Y at this X skips the move in
        // MoveTo.
        currentPosition.X += item.Size.Width;
        isNewTextObject = false;
        EndText();
    }

    // begin
    internal void BeginText()
    {
        writer.WriteName("Q");
        isNewTextObject = true;
        closingOperator = "";
    }

    // end
    internal void EndText()
    {
        // The segment is closed before the block ends so that any pending closingOperator is still
        // written.
        CloseSegment();
        writer.WriteName("Q");
    }

    #region Helper's methods

    //Moves the text position to the element's location
    private void MoveTo(FontResource font, TextElement2 item)
    {
        // A fresh matrix is required for a new block, or when either the new or the current font
        // synthesizes italic, because relative moves keep the previous matrix's shear.
        if (isNewTextObject
            || font.IsItalicSynthesized
            || context.GraphicsState.TextState.Font.IsItalicSynthesized)
        {
            CloseSegment();
            SetTextMatrix(font, item);
            return;
        }

        // The comparison is exact, so a tiny float difference still causes a move.
        if (item.Location == currentPosition)
        {
            return;
        }

        CloseSegment();
        // Example: lineStart (10,100), location (10,114), leading 14. Then dy equals the leading
        // and X is unchanged, so nothing is written now and closingOperator performs the move.
        float dx = item.Location.X - lineStart.X;
        float dy = item.Location.Y - lineStart.Y;

        if (dy == context.GraphicsState.TextState.Leading)
        {
            if (item.Location.X != lineStart.X)
            {
                writer.WriteValue(PdfNamedAction.DecodeString("", 0), PdfContentWriter.FormatFloat(dx), PdfContentWriter.FormatFloat(-dy));
            }
            else
            {
                closingOperator = PdfNamedAction.DecodeString("", 0);
            }
        }
        else if (item.Location.X != lineStart.X)
        {
            // The new dy is stored as the leading without being written, so a later element one
            // line lower can use the shorter path.
            writer.WriteValue(PdfNamedAction.DecodeString("", 0), PdfContentWriter.FormatFloat(dx), PdfContentWriter.FormatFloat(-dy));
            context.GraphicsState.TextState.Leading = dy;
        }
        else
        {
            // The leading is written explicitly here because the move is left to closingOperator.
            context.GraphicsState.SetLeading(dy, writer);
            closingOperator = PdfNamedAction.DecodeString("", 0);
        }

        // Both positions are reset to the element, so the next offsets are measured from it.
        lineStart = item.Location;
        currentPosition = item.Location;
    }

    //Sets the text rendering mode
    private void SetRenderingMode(int mode)
    {
        // The text angle is emitted again after every mode change.
        CloseSegment();
        context.GraphicsState.SetRenderingMode(mode, writer);
        context.GraphicsState.SetTextAngle(angle, writer);
    }

    private void SetFont(FontResource font, float size)
    {
        CloseSegment();
        context.GraphicsState.SetFont(font, size, writer);
    }

    private void SetTextMatrix(FontResource font, TextElement2 item)
    {
        float shear = font.IsItalicSynthesized ? ItalicSkew : 0f;
        // The -1 in the matrix flips the y axis, which is why MoveTo writes -dy.
        writer.WriteMatrix(1f, 0f, shear, -1f, item.Location.X, item.Location.Y, PdfNamedAction.DecodeString("", 18));
        lineStart = item.Location;
        currentPosition = item.Location;
    }

    private void WriteText(TextElement2 item, FontResource font, bool embedded)
    {
        OpenSegment();
        // The cast must match the font's actual type; a mismatch throws InvalidCastException.
        if (embedded)
        {
            WriteEncodedText(item, (EncodedFontWriter)font);
            return;
        }
        WriteStandardText(item, (StandardFontResource)font);
    }

    private void OpenSegment()
    {
        // Calling it again while the segment is open writes nothing.
        if (isSegmentOpen)
        {
            return;
        }
        writer.WriteOperator(PdfNamedAction.DecodeString("", 15));
        isSegmentOpen = true;
    }

    private void CloseSegment()
    {
        if (!isSegmentOpen)
        {
            return;
        }
        writer.WriteValue(PdfNamedAction.DecodeString("", 17), closingOperator);
        // After closing, the pending operator is replaced so it is not written twice.
        closingOperator = PdfNamedAction.DecodeString("", 17);
        isSegmentOpen = false;
    }

    private void WriteStandardText(TextElement2 item, StandardFontResource font)
    {
        font.RegisterText(item.Text);
        writer.WriteText(item.Text);
    }

    private void WriteEncodedText(TextElement2 item, EncodedFontWriter font)
    {
        // Embedded fonts write the bytes returned by EncodeText, while standard fonts register the
        // string and write it as is.
        byte[] bytes = font.EncodeText(item.Text);
        writer.WriteBytes(bytes);
    }

    #endregion
}
