/*
 * Decides whether a text run counts as not fitting a bound. FitsWithinBounds takes
 * IsAtBookmarkBoundary's answer as its fallback, then checks the current TextRange and its
 * siblings against marker strings. Only when every check passes does it measure the start of the
 * next sibling and compare the widened width with the bound. Both methods need adwe() to return a
 * TextRange whose NextSibling is also a TextRange.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Fields;

internal class BookmarkTextFitter : LayoutBase2
{
    internal bool FitsWithinBounds(SizeF A_0, RectangleF A_1)
    {
        // Computed before any check, so every early return below yields this same value.
        bool result = IsAtBookmarkBoundary();
        TextRange current = adwe() as TextRange;
        if (current.PreviousSibling != null)
        {
            TextRange previous = current.PreviousSibling as TextRange;
            if (previous == null || !previous.Text.EndsWith(""))
            {
                return result;
            }
        }

        if (!current.Text.StartsWith("") || !current.Text.EndsWith(""))
        {
            return result;
        }

        TextRange next = current.NextSibling as TextRange;
        if (!next.Text.StartsWith("") || !next.Text.EndsWith(""))
        {
            return result;
        }

        if (next.Text.IndexOf(BookmarkStart.b("", 11)) == -1)
        {
            return result;
        }

        // A zero font size in next is replaced by the current run's size before measuring, and the
        // change stays in next's format.
        if (next.CharacterFormat.FontSize == 0f)
        {
            next.CharacterFormat.FontSize = current.CharacterFormat.FontSize;
        }

        // Keeps text up to and including the marker's first character: a marker at index 4 gives
        // the first 5 characters.
        string word = next.Text.Substring(0, next.Text.IndexOf(BookmarkStart.b("", 11)) + 1);
        StringFormat format = null;
        SizeF wordSize;
        // oxl().ehm() chooses between two measuring calls, each given the same word and a null
        // StringFormat.
        if (oxl().ehm())
        {
            wordSize = oxl().elx(word, oxl().ema(next), format);
        }
        else
        {
            wordSize = oxl().emg(word, oxl().elt(next), format);
        }

        if (A_0.Width > A_1.Width)
        {
            return false;
        }

        // The widths add: 80 plus 30 against a bound of 100 gives 110, so the result is true.
        SizeF total = A_0 + wordSize;
        return total.Width > A_1.Width;
    }

    internal bool IsAtBookmarkBoundary()
    {
        TextRange current = adwe() as TextRange;
        if (current.Text.EndsWith(BookmarkStart.b("", 12))
            || current.Text.EndsWith(BookmarkStart.b("", 12))
            || current.Text.EndsWith(BookmarkStart.b("", 12)))
        {
            return false;
        }

        TextRange next = current.NextSibling as TextRange;
        if (next.Text.StartsWith(BookmarkStart.b("", 12))
            || next.Text.StartsWith(BookmarkStart.b("", 12))
            || next.Text.StartsWith(BookmarkStart.b("", 12)))
        {
            return false;
        }

        // Once the marker tests above have passed, having no sibling before it makes current a
        // boundary.
        if (current.PreviousSibling == null)
        {
            return true;
        }

        TextRange previous = current.PreviousSibling as TextRange;
        if (previous == null)
        {
            return true;
        }

        if (!previous.Text.EndsWith(""))
        {
            return true;
        }

        if (!current.Text.StartsWith("") || !current.Text.EndsWith(""))
        {
            return true;
        }

        if (!next.Text.StartsWith(""))
        {
            return false;
        }

        return !next.Text.EndsWith("");
    }
}
