/*
 * Lays out one text segment within a given extent by splitting it into a part placed now and a
 * remainder. If the previous item is a layout break, nothing is measured: the first part gets no
 * text and the second gets all of it. Otherwise the source splits itself using the measurer, the
 * page bounds and the client width. An empty first part is replaced by a zero-width placeholder
 * that copies the source range's character format, so it still has a height. The first part is
 * then measured and committed, and any second part becomes RemainingItem.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class FloatingPictureLayout : TableLayoutBase
{
    private void LayoutSegment(ITextSource source, float extent)
    {
        SizeF size = default(SizeF);
        string remainingText = null;
        string firstText;
        ITextSource[] parts;
        int stringIndex = 6;

        if (GetPreviousItem() is LayoutBreak)
        {
            if (source is TextPiece)
            {
                remainingText = (source as TextPiece).GetText();
            }
            else if (source is TextRange)
            {
                remainingText = (source as TextRange).TextToSplit;
            }
            else
            {
                remainingText = string.Empty;
            }

            parts = new ITextSource[2];
            if (source is TextPiece)
            {
                parts[0] = new TextPiece((source as TextPiece).GetTextShape(), string.Empty);
                // Both parts reuse the source's shape, so they keep its formatting; only their
                // text differs.
                parts[1] = new TextPiece((source as TextPiece).GetTextShape(), remainingText);
            }
            else
            {
                parts[0] = new TextPiece(source as ITextShape, string.Empty);
                parts[1] = new TextPiece(source as ITextShape, remainingText);
            }
        }
        else
        {
            ITextMeasurer measurer = GetMeasurer();
            SizeF bounds = PageGeometry.GetBounds().Size;
            RectangleF clientBounds = (LayoutServices as LayoutContext).GetClientBounds();
            parts = source.Split(measurer, bounds, clientBounds.Width, extent);
        }

        // State is set to NotFitted before the null check, so a split that returns null leaves the
        // segment unfitted.
        State = LayoutState.NotFitted;
        if (parts == null)
        {
            return;
        }

        SplitTextRange(parts);

        if (parts[0] is TextPiece)
        {
            firstText = (parts[0] as TextPiece).GetText();
        }
        else if (parts[0] is TextRange)
        {
            firstText = (parts[0] as TextRange).TextToSplit;
        }
        else
        {
            firstText = null;
        }

        if (string.IsNullOrEmpty(firstText))
        {
            TextRange textRange;
            if (source is TextRange)
            {
                textRange = source as TextRange;
            }
            else if (source is TextPiece && (source as TextPiece).GetTextShape() is TextRange)
            {
                textRange = (source as TextPiece).GetTextShape() as TextRange;
            }
            else
            {
                textRange = null;
            }

            TextRange placeholder = new TextRange(textRange.Document);
            placeholder.CharacterFormat.ImportFormat(textRange.CharacterFormat);
            TextPiece piece = new TextPiece(placeholder, "");
            ParagraphBase previous = textRange.PreviousSibling as ParagraphBase;
            // The placeholder takes the smaller of the two font sizes; for example, 12 and 10 give
            // 10.
            if (previous != null)
            {
                (piece.GetTextShape() as TextRange).CharacterFormat.FontSize = Math.Min(textRange.CharacterFormat.FontSize, previous.CharacterFormat.FontSize);
            }
            (piece.GetTextShape() as TextRange).FontInfo = textRange.FontInfo;
            parts[0] = piece;
            size = GetMeasurer().MeasureString(piece.GetTextShape() as TextRange, ColumnCollection.b("", stringIndex));
            // Width is zeroed so the placeholder takes no horizontal space and only its height
            // counts.
            size.Width = 0f;
        }
        else
        {
            size = parts[0].Measure(GetMeasurer());
        }

        if (!PageGeometry.CanFit(size))
        {
            // With tab text, a size that does not fit stops layout here, and IsOverflowed is set
            // only when the height exceeds the client area's height.
            if (ContainsTabText())
            {
                State = LayoutState.NotFitted;
                IsOverflowed = size.Height > PageGeometry.GetClientArea().Height;
                return;
            }

            // An empty first piece that does not fit is widened to the full client width, so it is
            // committed as filling the line.
            if (parts[0] is TextPiece && string.IsNullOrEmpty((parts[0] as TextPiece).GetText()))
            {
                size.Width = PageGeometry.GetClientArea().Width;
            }
        }

        CommitLayout(size, (LayoutItem)parts[0]);
        // A non-null second part is kept as RemainingItem and marks the segment Splitted;
        // otherwise the segment is Fitted.
        if (parts[1] != null)
        {
            RemainingItem = parts[1];
            State = LayoutState.Splitted;
        }
        else
        {
            State = LayoutState.Fitted;
        }
    }
}
