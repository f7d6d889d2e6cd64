internal partial class DocumentLayoutHelper : sprℾ {
    /// <summary>
    /// True when the table is a text box or is nested, at any depth, in a table that is one.
    /// </summary>
    private bool IsInTextBox(WelriTec.Table table)
    {
        // For a table in a cell, the recursion moves one nesting level outward, to the table that
        // owns that cell's row.
        return table.IsTextBox || table.IsInCell && this.IsInTextBox(((object) table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable);
    }

    private WelriTec.Section GetOwnerSection(WelriTec.DocumentObject documentObjectToSearch)
    {
        // The walk starts at the owner, so a section passed in is never returned itself; null
        // comes back when no ancestor is a section.
        for (WelriTec.DocumentObject documentObject = documentObjectToSearch.Owner; documentObject != null; documentObject = documentObject.Owner)
        {
            WelriTec.Section section = (object) documentObject as WelriTec.Section;
            if (section != null)
                return section;
        }
        return (WelriTec.Section) null;
    }

    private bool IsAllPunctuation(string text)
    {
        // Null or empty text gives false rather than a vacuous true.
        if (string.IsNullOrEmpty(text))
            return false;
        bool flag = true;
        string str = text;
        int index = 0;
        while (index < str.Length)
        {
            char c = str[index];
            if (!char.IsPunctuation(c))
            {
                flag = false;
                break;
            }
            checked { ++index; }
        }
        return flag;
    }
}
