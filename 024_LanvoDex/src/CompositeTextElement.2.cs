/*
 * Groups a main line of text runs with optional raised and lowered runs so they act as one element
 * for bounds, drawing, text and font style. Add, AddLeadingElement and AddTrailingElement flatten
 * incoming elements into three collections, and each change recomputes a cached bounding box
 * through UpdateBounds. Raised parts live in leadingElements behind the trailingEnabled flag, and
 * lowered parts live in trailingElements behind leadingEnabled; every method reads each collection
 * only when its flag is set. BuildScriptPieces turns all parts into sorted superscript, subscript
 * and regular pieces, then merges neighbours that can join into longer pieces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

/// <summary>
/// A text element made of a main run plus optional raised and lowered parts.
/// </summary>
internal class CompositeTextElement : ElementCollection
{
    #region Constructors

    /// <summary>
    /// Copies each element through this class's own Add override, so nested composites, collections
    /// and groups are flattened rather than stored whole, and the bounds are recomputed after every
    /// element.
    /// </summary>
    internal CompositeTextElement(ElementCollection elements)
    {
        for (int i = 0; i < elements.GetCount(); i++)
        {
            Add(elements.GetElement(i));
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Works like the collection constructor, but releases each holder right after taking its
    /// element.
    /// </summary>
    internal CompositeTextElement(ElementSequence sequence)
    {
        foreach (IElementHolder holder in sequence)
        {
            Add(holder.GetElement());
            holder.Release();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Relies on the base constructor to store the list, then computes the cached bounds once and
    /// leaves the font style to be detected on first request.
    /// </summary>
    internal CompositeTextElement(ArrayList elements)
        : base(elements)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal CompositeTextElement(TextRun run)
        : base(run)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Draws the main runs and outlines the combined bounds with the content pen. Each optional
    /// part is then drawn and outlined with its own pen, but only when the flag that guards it is
    /// set.
    /// </summary>
    internal override void Draw(RenderContext context)
    {
        base.DrawContent(context);
        ElementPainter.DrawBounds(context, GetBounds(), ElementPainter.ContentPen);
        if (leadingEnabled)
        {
            trailingElements.Draw(context);
            ElementPainter.DrawBounds(context, trailingElements.GetBounds(), ElementPainter.TrailingPen);
        }
        if (trailingEnabled)
        {
            leadingElements.Draw(context);
            ElementPainter.DrawBounds(context, leadingElements.GetBounds(), ElementPainter.LeadingPen);
        }
    }

    /// <summary>
    /// Flattens the argument into plain runs and pieces. A TextRun or TextPiece is stored directly.
    /// A composite passes its main runs back through Add, and its lowered and raised parts go
    /// through AddTrailingElement and AddLeadingElement so they keep their role. Other collections
    /// and groups are unpacked recursively. Any other type is refused and returns false with no
    /// state changed.
    /// </summary>
    internal override bool Add(BaseElement element)
    {
        bool added = true;
        if (element is TextRun || element is TextPiece)
        {
            base.Add(element);
        }
        else
        {
            CompositeTextElement composite = element as CompositeTextElement;
            if (composite != null)
            {
                for (int i = 0; i < composite.GetCount(); i++)
                {
                    Add(composite.GetElement(i));
                }
                if (composite.leadingEnabled)
                {
                    for (int i = 0; i < composite.trailingElements.GetCount(); i++)
                    {
                        AddTrailingElement(composite.trailingElements.GetElement(i));
                    }
                }
                if (composite.trailingEnabled)
                {
                    for (int i = 0; i < composite.leadingElements.GetCount(); i++)
                    {
                        AddLeadingElement(composite.leadingElements.GetElement(i));
                    }
                }
            }
            else
            {
                ElementCollection collection = element as ElementCollection;
                if (collection != null)
                {
                    foreach (IElementHolder holder in collection)
                    {
                        Add(holder.GetElement());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (IElementHolder holder in group)
                        {
                            Add(holder.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        // Only a successful add refreshes the bounds and clears the cached font style, so the next
        // GetFontStyle call recounts the characters.
        if (added)
        {
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Stores a raised part in leadingElements and sets trailingEnabled, which is the flag the rest
    /// of the class checks before reading that collection. A composite argument is flattened: its
    /// main runs, lowered parts and raised parts all become raised parts here. Any type other than
    /// TextRun or CompositeTextElement throws. The font style cache is left alone because
    /// DetectFontStyle counts only the main runs.
    /// </summary>
    internal void AddLeadingElement(BaseElement element)
    {
        trailingEnabled = true;
        if (leadingElements == null)
        {
            leadingElements = new ElementCollection();
        }

        if (element is TextRun)
        {
            leadingElements.Add(element);
        }
        else if (element is CompositeTextElement)
        {
            CompositeTextElement composite = (CompositeTextElement)element;
            for (int i = 0; i < composite.GetCount(); i++)
            {
                leadingElements.Add(composite.GetElement(i));
            }
            if (composite.leadingEnabled)
            {
                for (int i = 0; i < composite.trailingElements.GetCount(); i++)
                {
                    leadingElements.Add(composite.trailingElements.GetElement(i));
                }
            }
            if (composite.trailingEnabled)
            {
                for (int i = 0; i < composite.leadingElements.GetCount(); i++)
                {
                    leadingElements.Add(composite.leadingElements.GetElement(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 4));
        }

        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddLeadingElement for lowered parts. It fills trailingElements and sets
    /// leadingEnabled, flattens composites the same way, and throws on any other type.
    /// </summary>
    internal void AddTrailingElement(BaseElement element)
    {
        leadingEnabled = true;
        if (trailingElements == null)
        {
            trailingElements = new ElementCollection();
        }

        if (element is TextRun)
        {
            trailingElements.Add(element);
        }
        else if (element is CompositeTextElement)
        {
            CompositeTextElement composite = (CompositeTextElement)element;
            for (int i = 0; i < composite.GetCount(); i++)
            {
                trailingElements.Add(composite.GetElement(i));
            }
            if (composite.leadingEnabled)
            {
                for (int i = 0; i < composite.trailingElements.GetCount(); i++)
                {
                    trailingElements.Add(composite.trailingElements.GetElement(i));
                }
            }
            if (composite.trailingEnabled)
            {
                for (int i = 0; i < composite.leadingElements.GetCount(); i++)
                {
                    trailingElements.Add(composite.leadingElements.GetElement(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 6));
        }

        UpdateBounds();
    }

    /// <summary>
    /// Starts from the main runs' layout box, then widens it to cover the extra parts. Raised parts
    /// can push the top up and the sides out, but never the bottom down. For example, a main box at
    /// X 10, Y 20, width 50, height 12 with a raised run spanning Y 15 and X 8 to 62 ends at X 8, Y
    /// 15, width 54, height 17.
    /// </summary>
    private void UpdateBounds()
    {
        base.UpdateLayout();
        bounds = LayoutBox.ToRectangle();

        if (trailingEnabled)
        {
            for (int i = 0; i < leadingElements.GetCount(); i++)
            {
                RectangleF elementBounds = leadingElements.GetElement(i).GetBounds();
                if (bounds.Top > elementBounds.Top)
                {
                    bounds.Height += bounds.Top - elementBounds.Top;
                    bounds.Y = elementBounds.Y;
                }
                if (bounds.Left > elementBounds.Left)
                {
                    bounds.Width += bounds.Left - elementBounds.Left;
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right)
                {
                    bounds.Width += elementBounds.Right - bounds.Right;
                }
            }
        }

        // Lowered parts can push the bottom down and the sides out, but never move the top.
        if (leadingEnabled)
        {
            for (int i = 0; i < trailingElements.GetCount(); i++)
            {
                RectangleF elementBounds = trailingElements.GetElement(i).GetBounds();
                if (bounds.Bottom < elementBounds.Bottom)
                {
                    bounds.Height += elementBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > elementBounds.Left)
                {
                    bounds.Width += bounds.Left - elementBounds.Left;
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right)
                {
                    bounds.Width += elementBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Works out the prevailing font style from the share of characters in each style.
    /// </summary>
    private void DetectFontStyle()
    {
        // Shares hold character counts for regular, bold and italic, in that order. One element
        // can count toward several of them when its style has more than one flag set.
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < GetCount(); i++)
        {
            BaseElement element = GetElement(i);
            if ((element.GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += element.GetText().Length;
            }
            if ((element.GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += element.GetText().Length;
            }
            if ((element.GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += element.GetText().Length;
            }
            total += element.GetText().Length;
        }

        // Turns each count into a fraction of all characters in the main runs.
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }

        // Every style whose share is strictly above the threshold is OR-ed in, so several can
        // apply. For example, 8 bold-italic and 2 regular characters give 0.8 bold, 0.8 italic and
        // 0.2 regular, which yields Bold and Italic. If no share passes the threshold, the style
        // becomes Mixed.
        bool detected = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > sizeRatioThreshold)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        detected = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        detected = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        detected = true;
                        break;
                }
            }
        }

        if (!detected)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// Returns the pieces in comparer order, with neighbouring script pieces that can join merged
    /// into one. Text from a joined chain builds up in buffer, and addedLength counts the spacing
    /// characters inserted so each piece's character count can be raised by that amount. Remainder
    /// is passed by reference through every spacing call in one build, so each call can see what
    /// earlier calls left. An empty element gives an empty list.
    /// </summary>
    internal ArrayList BuildScriptPieces(bool keepOriginal, RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }

        ArrayList pieces = CollectPieces(keepOriginal);
        StringBuilder buffer = new StringBuilder(GetCount());
        ScriptPiece current = null;
        ScriptPiece previous = null;
        int addedLength = 0;
        float remainder = 0f;

        for (int index = 0; index < pieces.Count; index++)
        {
            ScriptPiece piece = pieces[index] as ScriptPiece;
            if (piece != null)
            {
                // Only the first piece gets leading spacing measured from the caller's startX.
                if (index == 0)
                {
                    string gap = piece.GetSpacingText(startX, spaceWidth, ref remainder);
                    if (gap.Length > 0)
                    {
                        piece.SetText(string.Concat(gap, piece.GetText()));
                    }
                }

                // Appends the previous piece's text and the gap up to this piece. If the two
                // cannot join, the buffered chain is written into the previous piece and emitted.
                // A raised or lowered piece takes the baseline of the piece that follows it.
                if (current != null)
                {
                    buffer.Append(current.GetText());
                    string separator = piece.GetSpacingText(current.GetLeft() + current.GetSize().Width, spaceWidth, ref remainder);
                    addedLength += separator.Length;
                    if (separator.Length > 0)
                    {
                        buffer.Append(separator);
                    }

                    if (!piece.CanJoin(current))
                    {
                        current.SetText(buffer.ToString());
                        current.SetCharCount(current.GetCharCount() + addedLength);
                        buffer.Length = 0;
                        addedLength = 0;
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(piece.GetBaseline());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                // A TextPiece breaks any chain. The pending script piece is flushed and the
                // TextPiece is added unchanged. In Flow mode, spaces are first appended for the
                // gap between the right edges, counted in units of the pending piece's space
                // width.
                TextPiece textPiece = pieces[index] as TextPiece;
                if (textPiece != null)
                {
                    if (current != null)
                    {
                        buffer.Append(current.GetText());
                        if (mode == RecognitionMode.Flow)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = textPiece.GetBounds().Right - current.GetTextBounds().Right;
                            float pieceSpaceWidth = current.GetSpaceWidth();
                            double ratio = distance / pieceSpaceWidth;
                            // Ratios of 0.6 or less add no spaces. Otherwise the count is rounded
                            // down, plus one more when the fraction is above 0.6. For example, a
                            // gap of 14 with width 5 gives ratio 2.8 and three spaces, while a gap
                            // of 2 gives 0.4 and none.
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            buffer.Append(spaces.ToString());
                        }

                        current.SetText(buffer.ToString());
                        current.SetCharCount(current.GetCharCount() + addedLength);
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(piece.GetBaseline());
                        }
                        result.Add(current);
                    }

                    previous = null;
                    current = null;
                    result.Add(textPiece);
                    buffer.Length = 0;
                    addedLength = 0;
                }
            }

            // For a TextPiece, piece is null here, so current becomes null and the next script
            // piece starts a fresh chain.
            if (current != null)
            {
                previous = current;
            }
            current = piece;
        }

        if (current == null)
        {
            return result;
        }

        // A non-empty buffer means the last pieces joined, so their text is prefixed onto the
        // final piece together with one more spacing string. The character count grows by one only
        // when that string equals the constant compared against.
        if (buffer.Length != 0 && previous != null)
        {
            string tail = previous.GetSpacingText(current.GetLeft() + current.GetSize().Width, spaceWidth, ref remainder);
            if (tail == PdfNamedAction.b("", 17))
            {
                addedLength++;
            }
            current.SetCharCount(current.GetCharCount() + addedLength);
            current.SetText(string.Concat(buffer.ToString(), tail, current.GetText()));
        }

        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps raised runs as Superscript pieces, lowered runs as Subscript pieces and main runs as
    /// Regular pieces. Main TextPiece items are kept as they are, and any other element is skipped.
    /// Sorting with the shared comparer fixes the order BuildScriptPieces walks through.
    /// </summary>
    private ArrayList CollectPieces(bool keepOriginal)
    {
        ArrayList pieces = new ArrayList();

        if (trailingEnabled)
        {
            foreach (IElementHolder holder in leadingElements)
            {
                TextRun run = holder.GetElement() as TextRun;
                if (run != null)
                {
                    pieces.Add(new ScriptPiece(run, keepOriginal, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (leadingEnabled)
        {
            foreach (IElementHolder holder in trailingElements)
            {
                TextRun run = holder.GetElement() as TextRun;
                if (run != null)
                {
                    pieces.Add(new ScriptPiece(run, keepOriginal, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (IElementHolder holder in this)
        {
            TextRun run = holder.GetElement() as TextRun;
            if (run != null)
            {
                pieces.Add(new ScriptPiece(run, keepOriginal, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextPiece textPiece = holder.GetElement() as TextPiece;
                if (textPiece != null)
                {
                    pieces.Add(textPiece);
                }
            }
        }

        pieces.Sort(pieceComparer);
        return pieces;
    }

    /// <summary>
    /// Returns holders for the lowered parts, then the raised parts; main runs are not included.
    /// </summary>
    internal ElementSequence GetElements()
    {
        ElementSequence sequence = new ElementSequence();
        if (leadingEnabled)
        {
            foreach (IElementHolder holder in trailingElements)
            {
                sequence.Add(holder);
            }
        }
        if (trailingEnabled)
        {
            foreach (IElementHolder holder in leadingElements)
            {
                sequence.Add(holder);
            }
        }
        return sequence;
    }

    /// <summary>
    /// With any extra part present, main, lowered and raised elements go into one list, which
    /// PieceMerger.Arrange processes before the texts are concatenated and a fixed suffix is
    /// appended. Without extra parts, the base class text is returned.
    /// </summary>
    internal override string GetText()
    {
        string text;
        if (leadingEnabled || trailingEnabled)
        {
            ArrayList parts = new ArrayList();
            for (int i = 0; i < GetCount(); i++)
            {
                parts.Add(GetElement(i));
            }
            if (leadingEnabled)
            {
                for (int i = 0; i < trailingElements.GetCount(); i++)
                {
                    parts.Add(trailingElements.GetElement(i));
                }
            }
            if (trailingEnabled)
            {
                for (int i = 0; i < leadingElements.GetCount(); i++)
                {
                    parts.Add(leadingElements.GetElement(i));
                }
            }

            PieceMerger.Arrange(parts);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
            {
                builder.Append(((BaseElement)parts[i]).GetText());
            }
            builder.Append(PdfNamedAction.b("", 4));
            text = builder.ToString();
        }
        else
        {
            text = base.GetText();
        }
        return text;
    }

    internal RectangleF GetLayoutBounds()
    {
        return GetContentBounds();
    }

    /// <summary>
    /// The style is computed lazily and cached until an Add or a constructor resets it to
    /// Undefined.
    /// </summary>
    internal override FontStyle GetFontStyle()
    {
        if (fontStyle == FontStyle.Undefined)
        {
            DetectFontStyle();
        }
        return fontStyle;
    }

    /// <summary>
    /// Falls back from the main runs to the first lowered part, then to the first raised part. With
    /// none of them present, it throws.
    /// </summary>
    internal override PointF GetStartLocation()
    {
        if (GetCount() != 0)
        {
            return base.GetLocation();
        }
        if (leadingEnabled)
        {
            return trailingElements.GetElement(0).GetLocation();
        }
        if (trailingEnabled)
        {
            return leadingElements.GetElement(0).GetLocation();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// The offset is measured from the main runs' location and applied to every part. The cached
    /// bounds are shifted by the same amount instead of being recomputed, which keeps them
    /// consistent because all parts move together.
    /// </summary>
    internal override void SetStartLocation(PointF location)
    {
        PointF offset = new PointF(location.X - base.GetLocation().X, location.Y - base.GetLocation().Y);
        Offset(offset);
        if (leadingEnabled)
        {
            trailingElements.Offset(offset);
        }
        if (trailingEnabled)
        {
            leadingElements.Offset(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    internal bool IsLeadingEnabled()
    {
        return leadingEnabled;
    }

    internal bool IsTrailingEnabled()
    {
        return trailingEnabled;
    }

    #endregion

    #region Fields

    /// <summary>
    /// Set by AddLeadingElement; guards every read of leadingElements.
    /// </summary>
    private bool trailingEnabled;

    /// <summary>
    /// Set by AddTrailingElement; guards every read of trailingElements.
    /// </summary>
    private bool leadingEnabled;

    /// <summary>
    /// Raised parts. They extend the bounds upward and become Superscript pieces.
    /// </summary>
    private ElementCollection leadingElements;

    /// <summary>
    /// Lowered parts. They extend the bounds downward and become Subscript pieces.
    /// </summary>
    private ElementCollection trailingElements;

    /// <summary>
    /// Union of the main layout box and all enabled parts, kept current by UpdateBounds and shifted
    /// in place by SetStartLocation.
    /// </summary>
    private RectangleF bounds;

    /// <summary>
    /// Cached result of DetectFontStyle; Undefined means it must be recomputed.
    /// </summary>
    private FontStyle fontStyle;

    /// <summary>
    /// Minimum character share, exclusive, that a style needs to count as prevailing.
    /// </summary>
    private static readonly float sizeRatioThreshold = 0.7f;

    /// <summary>
    /// Orders the mixed script and text pieces before they are merged.
    /// </summary>
    private static readonly IComparer pieceComparer = ScriptPiece.CreateComparer();

    #endregion
}
