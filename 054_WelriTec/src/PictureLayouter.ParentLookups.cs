/*
 * Walks owner chains to test whether a table sits inside a text box, possibly through nested
 * cells, and to find an object's enclosing section; it also tests whether text is only
 * punctuation.
 */
using WelriTec;

internal partial class PictureLayouter : LayoutBase
{
    private bool IsTableInTextBoxOrCell(WelriTec.Table table)
    {
        bool result = false;
        if (table.IsTextBox)
        {
            result = true;
        }
        else if (table.IsInCell)
        {
            // Recurses from the cell up to its row's table, so a table in cells with no text box
            // above returns false.
            result = IsTableInTextBoxOrCell((table.Owner as TableCell).OwnerRow.OwnerTable);
        }
        return result;
    }

    private Section FindParentSection(DocumentObject obj)
    {
        // Starts at the owner, so a Section passed in never finds itself.
        DocumentObject current = obj.Owner;
        while (current != null)
        {
            if (current is Section)
            {
                return current as Section;
            }
            current = current.Owner;
        }
        return null;
    }

    private bool IsAllPunctuation(string text)
    {
        // Null or empty text counts as not punctuation.
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsPunctuation(text[i]))
            {
                return false;
            }
        }
        return true;
    }
}
