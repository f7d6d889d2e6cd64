/*
 * Decides whether the host text range, joined to the leading part of its next sibling, is treated
 * as fitting inside given bounds. IsAtBookmarkBoundary supplies a default answer from marker tests
 * on the host and its neighbours, and CanFitTextRange returns that default unless a marker case
 * lets it measure the next sibling's prefix. Both methods cast GetHost() and its NextSibling to
 * TextRange and read their Text, so both must be TextRange instances.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WelriTec.Fields;

internal partial class BookmarkLayoutChecker : LayoutBase2
{
    internal bool CanFitTextRange(SizeF textSize, RectangleF bounds)
    {
        // Default answer, returned on every path that does not reach the width checks.
        bool result = this.IsAtBookmarkBoundary();

        int index = -1;

        // A previous sibling that is not a TextRange ending with the marker stops the check early
        // with the default.
        if ((this.GetHost() as WelriTec.Fields.TextRange).PreviousSibling != null
            && !((this.GetHost() as WelriTec.Fields.TextRange).PreviousSibling is WelriTec.Fields.TextRange
                && ((this.GetHost() as WelriTec.Fields.TextRange).PreviousSibling as WelriTec.Fields.TextRange).Text.EndsWith("")))
        {
            return result;
        }

        // Measurement happens only when both the host and the next sibling start and end with
        // markers.
        if ((this.GetHost() as WelriTec.Fields.TextRange).Text.StartsWith("")
            && (this.GetHost() as WelriTec.Fields.TextRange).Text.EndsWith("")
            && ((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.StartsWith("")
            && ((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.EndsWith(""))
        {
            index = ((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.IndexOf("");

            if (index == -1)
                return result;

            WelriTec.Fields.TextRange currentRange = ((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange);

            // This writes the host's font size into the next sibling's format, so the change
            // outlasts this call.
            if (currentRange.CharacterFormat.FontSize == 0)
                currentRange.CharacterFormat.FontSize = (this.GetHost() as WelriTec.Fields.TextRange).CharacterFormat.FontSize;

            // Measures the next sibling's text up to and including the first marker; a marker at
            // index 3 gives a four-character substring. eic() chooses which oyg() measuring call
            // is used.
            SizeF spaceSize = oyg().eic() == true ? oyg().emn(currentRange.Text.Substring(0, currentRange.Text.IndexOf("") + 1), oyg().emq(currentRange), null) : oyg().emw(currentRange.Text.Substring(0, currentRange.Text.IndexOf("") + 1), oyg().emj(currentRange), null);

            if (textSize.Width > bounds.Width)
                return false;

            // SizeF addition sums the widths: host 80 plus prefix 30 against bounds 100 gives 110
            // > 100, which returns true.
            if ((textSize + spaceSize).Width > bounds.Width)
                return true;
            else
                return false;
        }

        return result;
    }

    internal bool IsAtBookmarkBoundary()
    {
        if ((this.GetHost() as WelriTec.Fields.TextRange).Text.EndsWith("")
                || (this.GetHost() as WelriTec.Fields.TextRange).Text.EndsWith("")
                || (this.GetHost() as WelriTec.Fields.TextRange).Text.EndsWith(""))
        {
            return false;
        }

        // Any of these starting markers on the next sibling also gives false.
        if (((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.StartsWith("")
                || ((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.StartsWith("")
                || ((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.StartsWith(""))
        {
            return false;
        }

        if ((this.GetHost() as WelriTec.Fields.TextRange).PreviousSibling is WelriTec.Fields.TextRange)
        {
            if ((this.GetHost().PreviousSibling as WelriTec.Fields.TextRange).Text.EndsWith("")
                    && (this.GetHost() as WelriTec.Fields.TextRange).Text.StartsWith("")
                    && (this.GetHost() as WelriTec.Fields.TextRange).Text.EndsWith(""))
            {
                // Host and previous sibling both match here, so the next sibling must also start
                // and end with markers, or the result is false.
                if (!((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.StartsWith("")
                        || !((this.GetHost() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.TextRange).Text.EndsWith(""))
                {
                    return false;
                }
            }
        }

        return true;
    }
}
