/*
 * Decides how a text run owned by this layout relates to its neighbouring runs. IsBoundaryRun
 * checks for spaces and symbol markers at the edges of the owner run and its siblings.
 * FitsTextRange starts from that answer. When the symbol checks pass on all three runs and the
 * next run contains a space, it replaces that answer with a width test on the next run's first
 * word.
 */
using WelriTec.Fields;
using System.Drawing;

internal class FloatingPictureLayout : TableLayoutBase
{
    /// <summary>
    /// Owner must be a TextRange with a TextRange next sibling, because the results of both "as"
    /// casts are used without null checks.
    /// </summary>
    internal bool FitsTextRange(SizeF pageSize, RectangleF layoutArea)
    {
        const char listSymbolForSpace = ' ';
        const string listSymbol = "";
        bool result = IsBoundaryRun();

        // A missing previous sibling counts as a match, while a previous sibling that is not a
        // TextRange does not.
        bool previousMatches = (Owner as TextRange).PreviousSibling == null
            || ((Owner as TextRange).PreviousSibling is TextRange
                && ((Owner as TextRange).PreviousSibling as TextRange).Text.EndsWith(listSymbol));

        if (previousMatches
            && (Owner as TextRange).Text.StartsWith(listSymbol)
            && (Owner as TextRange).Text.EndsWith(listSymbol)
            && ((Owner as TextRange).NextSibling as TextRange).Text.StartsWith(listSymbol)
            && ((Owner as TextRange).NextSibling as TextRange).Text.EndsWith(listSymbol))
        {
            int index = ((Owner as TextRange).NextSibling as TextRange).Text.IndexOf(listSymbolForSpace);
            if (index != -1)
            {
                TextRange firstText = ((Owner as TextRange).NextSibling as TextRange);
                // A zero font size on the next run is replaced with the owner's size before
                // measuring, and the change stays on that run's format afterwards.
                if (firstText.CharacterFormat.FontSize == 0)
                {
                    firstText.CharacterFormat.FontSize = (Owner as TextRange).CharacterFormat.FontSize;
                }

                // Takes the text up to and including the first space; for "ab cd" the index is 2,
                // giving "ab ".
                string firstWord = firstText.Text.Substring(0, firstText.Text.IndexOf(listSymbolForSpace) + 1);
                SizeF currentSize;
                if (csn().nqy())
                {
                    currentSize = csn().nvg(firstWord, csn().nvj(firstText), null);
                }
                else
                {
                    currentSize = csn().nvg(firstWord, csn().nvc(firstText), null);
                }

                // If the page width already exceeds the layout area, the result is false whatever
                // the word's size.
                if (pageSize.Width > layoutArea.Width)
                {
                    result = false;
                }
                else
                {
                    // Adding two SizeF values adds their widths, so a page width of 300 plus a
                    // 40-wide word gives 340, which exceeds an area of 320 and yields true.
                    SizeF lineSize = pageSize + currentSize;
                    result = lineSize.Width > layoutArea.Width;
                }
            }
        }

        return result;
    }

    internal bool IsBoundaryRun()
    {
        const char listSymbolForSpace = ' ';
        const string listSymbol = "";
        bool isOneSymbol = true;

        // A space at the end of the owner run or at the start of the next run makes the result
        // false.
        if ((Owner as TextRange).Text.EndsWith(listSymbolForSpace.ToString())
            || (Owner as TextRange).Text.EndsWith(listSymbolForSpace.ToString())
            || (Owner as TextRange).Text.EndsWith(listSymbolForSpace.ToString())
            || ((Owner as TextRange).NextSibling as TextRange).Text.StartsWith(listSymbolForSpace.ToString())
            || ((Owner as TextRange).NextSibling as TextRange).Text.StartsWith(listSymbolForSpace.ToString())
            || ((Owner as TextRange).NextSibling as TextRange).Text.StartsWith(listSymbolForSpace.ToString()))
        {
            isOneSymbol = false;
        }
        else if ((Owner as TextRange).PreviousSibling is TextRange
            && ((Owner as TextRange).PreviousSibling as TextRange).Text.EndsWith(listSymbol)
            && (Owner as TextRange).Text.StartsWith(listSymbol)
            && (Owner as TextRange).Text.EndsWith(listSymbol))
        {
            // Reached only when the previous-run and owner checks pass; the next run must then
            // also pass both symbol checks for the result to stay true.
            if (!((Owner as TextRange).NextSibling as TextRange).Text.StartsWith(listSymbol)
                || !((Owner as TextRange).NextSibling as TextRange).Text.EndsWith(listSymbol))
            {
                isOneSymbol = false;
            }
        }

        return isOneSymbol;
    }
}
