/*
 * Decides whether a line break may fall around the text run that owns this layout, by looking at
 * the text of that run and its previous and next sibling runs. IsBreakAllowed gives the base
 * answer. CheckNextLineChildIsBookmarkStart returns that answer unless every text condition holds
 * and the next run contains the marker. Then it measures the next run's text up to the marker and
 * reports whether that pushes the given size past the bounds.
 */
#region Assemblies
using System;
using System.Drawing;

using WelriTec.Fields;
#endregion

/// <summary>
/// Represents floating picture layout.
/// </summary>
internal class FloatingPictureLayout : LayoutBase2
{
    #region Methods
    /// <summary>
    /// Checks whether the leading part of the next text run, added to the given size, is wider than the bounds.
    /// </summary>
    internal bool CheckNextLineChildIsBookmarkStart(SizeF size, RectangleF rect)
    {
        // This result is the fallback returned whenever any check below fails.
        bool result = IsBreakAllowed();
        TextRange owner = Owner() as TextRange;
        if (owner.PreviousSibling != null)
        {
            TextRange previous = owner.PreviousSibling as TextRange;
            if (previous == null || !previous.Text.EndsWith(""))
            {
                return result;
            }
        }
        if (!owner.Text.StartsWith("") || !owner.Text.EndsWith(""))
        {
            return result;
        }
        TextRange textRange = owner.NextSibling as TextRange;
        if (!textRange.Text.StartsWith("") || !textRange.Text.EndsWith(""))
        {
            return result;
        }
        // A result of -1 means the marker is absent, so the fallback is returned.
        int soureIndex = textRange.Text.IndexOf(WelriTec.BookmarkStart.b("", 3));
        if (soureIndex == -1)
        {
            return result;
        }
        // This writes the owner's font size into the next run's format, and the change stays after
        // the method returns.
        if (textRange.CharacterFormat.FontSize == 0f)
        {
            textRange.CharacterFormat.FontSize = owner.CharacterFormat.FontSize;
        }
        // The length is index + 1, so the marker is included; a marker at index 4 keeps five
        // characters.
        string leadingText = textRange.Text.Substring(0, textRange.Text.IndexOf(WelriTec.BookmarkStart.b("", 3)) + 1);
        SizeF sizeTemp;
        if (owl().egw())
        {
            sizeTemp = owl().eli(leadingText, owl().ell(textRange), null);
        }
        else
        {
            sizeTemp = owl().elr(leadingText, owl().ele(textRange), null);
        }
        // Width 120 against bounds 100 returns false here, while 60 plus a leading width of 50
        // gives 110 and returns true.
        if (size.Width > rect.Width)
        {
            return false;
        }
        SizeF total = size + sizeTemp;
        return total.Width > rect.Width;
    }

    /// <summary>
    /// Checks the characters around the current text run.
    /// </summary>
    internal bool IsBreakAllowed()
    {
        TextRange owner = Owner() as TextRange;
        // The owner ending with any of the three marker strings forbids a break.
        if (owner.Text.EndsWith(WelriTec.BookmarkStart.b("", 0))
            || owner.Text.EndsWith(WelriTec.BookmarkStart.b("", 0))
            || owner.Text.EndsWith(WelriTec.BookmarkStart.b("", 0)))
        {
            return false;
        }
        TextRange next = owner.NextSibling as TextRange;
        if (next.Text.StartsWith(WelriTec.BookmarkStart.b("", 0))
            || next.Text.StartsWith(WelriTec.BookmarkStart.b("", 0))
            || next.Text.StartsWith(WelriTec.BookmarkStart.b("", 0)))
        {
            return false;
        }
        // A break is allowed when the owner has no previous sibling.
        if (owner.PreviousSibling == null)
        {
            return true;
        }
        TextRange previous = owner.PreviousSibling as TextRange;
        if (previous == null || !previous.Text.EndsWith(""))
        {
            return true;
        }
        if (!owner.Text.StartsWith("") || !owner.Text.EndsWith(""))
        {
            return true;
        }
        // Past the earlier checks, the answer is true only when the next run passes both its start
        // check and its end check.
        if (!next.Text.StartsWith(""))
        {
            return false;
        }
        return next.Text.EndsWith("");
    }
    #endregion
}
