/*
 * Lays out one text or field element by splitting it into a head that is placed now and a
 * remainder for the next pass, then reports the outcome through CurrentState, NextElement and
 * IsOverflow. Outside tab-stop layout the split follows the available width. In tab-stop layout
 * the head is always empty and the remainder carries the whole text. An empty head is swapped for
 * a zero-width placeholder that copies the source's character format, so the line still gets a
 * height.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Fields;

internal partial class BookmarkTextFitter : LayoutBase2
{
    private void LayoutRange(DocElement element, float offset)
    {
        SizeF size = default(SizeF);
        DocElement[] parts = null;

        // Outside tab-stop layout the element is split against the client bounds size and the
        // client area width, starting at offset.
        if (!(GetLayoutTarget() is TabStopLayout))
        {
            RectangleF clientBounds = PageGeometry.GetClientBounds();
            RectangleF clientArea = ((LayoutContext2)Context).GetClientArea();
            parts = element.Split(GetFontResolver(), clientBounds.Size, clientArea.Width, offset);
        }
        else
        {
            // Text comes from the field's GetText or the range's TextToSplit, and any other
            // element kind gives an empty string.
            string text;
            if (element is FieldWrapper)
                text = ((FieldWrapper)element).GetText();
            else if (element is TextRange)
                text = ((TextRange)element).TextToSplit;
            else
                text = string.Empty;

            // Tab-stop case: the head is empty and the tail holds all the text, so the element is
            // never split by width here and always ends as Splitted.
            if (element is FieldWrapper)
            {
                ITextRenderer renderer = ((FieldWrapper)element).GetRenderer();
                parts = new DocElement[2];
                parts[0] = new FieldWrapper(renderer, string.Empty);
                parts[1] = new FieldWrapper(renderer, text);
            }
            else
            {
                parts = new DocElement[2];
                parts[0] = new FieldWrapper(element as ITextRenderer, string.Empty);
                parts[1] = new FieldWrapper(element as ITextRenderer, text);
            }
        }

        // NotFitted is the default, so a split that returns null leaves the element unplaced.
        CurrentState = LayoutState.NotFitted;
        if (parts == null)
            return;

        SplitTextRuns(parts);

        string firstText;
        if (parts[0] is FieldWrapper)
            firstText = ((FieldWrapper)parts[0]).GetText();
        else if (parts[0] is TextRange)
            firstText = ((TextRange)parts[0]).TextToSplit;
        else
            firstText = null;

        // A null or empty head is replaced by a placeholder range, because measuring empty text
        // would give no height.
        if (string.IsNullOrEmpty(firstText))
        {
            TextRange source;
            if (element is TextRange)
                source = element as TextRange;
            else if (element is FieldWrapper && ((FieldWrapper)element).GetRenderer() is TextRange)
                source = ((FieldWrapper)element).GetRenderer() as TextRange;
            else
                source = null;

            TextRange emptyRange = new TextRange(source.Document);
            emptyRange.CharacterFormat.CopyFormat(source.CharacterFormat);
            FieldWrapper placeholder = new FieldWrapper(emptyRange, "");
            ParagraphBase previous = source.PreviousSibling as ParagraphBase;

            TextRange placeholderRange = placeholder.GetRenderer() as TextRange;
            // The placeholder takes the smaller of the two sizes, e.g. source 12 and preceding
            // paragraph 10 gives 10, so it does not make the line taller than its neighbour.
            if (previous != null)
                placeholderRange.CharacterFormat.FontSize = Math.Min(source.CharacterFormat.FontSize, previous.CharacterFormat.FontSize);

            placeholderRange.LayoutOwner = source.LayoutOwner;
            parts[0] = placeholder;
            // Only the measured height is kept, and the width is set to zero so the placeholder
            // takes no horizontal space.
            size = GetFontResolver().MeasureTextRange(placeholder.GetRenderer() as TextRange, BookmarkStart.b("", 14));
            size.Width = 0f;
        }
        else
        {
            size = parts[0].Measure(GetFontResolver());
        }

        if (!PageGeometry.CanFit(size))
        {
            // With bookmark text present the element stays NotFitted, and IsOverflow is set only
            // when the head is taller than the whole bounds.
            if (HasBookmarkText())
            {
                CurrentState = LayoutState.NotFitted;
                IsOverflow = size.Height > PageGeometry.GetBounds().Height;
                return;
            }

            // Without bookmark text the head is placed anyway, and an empty field head is widened
            // to the full bounds width.
            if (parts[0] is FieldWrapper && string.IsNullOrEmpty(((FieldWrapper)parts[0]).GetText()))
            {
                RectangleF bounds = PageGeometry.GetBounds();
                size.Width = bounds.Width;
            }
        }

        LayoutWrappedPicture(size, (IHasIdentity)parts[0]);

        // A non-null remainder becomes NextElement so the next pass continues from it.
        if (parts[1] != null)
        {
            NextElement = parts[1];
            CurrentState = LayoutState.Splitted;
            return;
        }

        CurrentState = LayoutState.Fitted;
    }
}
