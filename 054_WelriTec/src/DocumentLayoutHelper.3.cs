/// <summary>
/// Three private helpers over the document tree: one climbs nested tables to see if any enclosing
/// table is a text box, one follows Owner links to the nearest Section, and one checks whether a
/// string is all punctuation.
/// </summary>
internal class DocumentLayoutHelper : LayoutBase {
    private bool IsInsideTextBox(WelriTec.Table table) {
        if (table.IsTextBox) {
            return true;
        }

        if (!table.IsInCell) {
            return false;
        }

        // Recurses via the cell's row to the parent table, so nesting at any depth counts.
        return this.IsInsideTextBox((table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable);
    }

    private WelriTec.Section FindOwnerSection(WelriTec.DocumentObject obj) {
        WelriTec.DocumentObject current = obj.Owner;
        // Starts from the owner, so obj itself is never returned; null when no Section lies above.
        while (current != null) {
            if (current is WelriTec.Section) {
                return (current as WelriTec.Section);
            }

            current = current.Owner;
        }

        return null;
    }

    private bool IsAllPunctuation(string text) {
        // Null or empty text gives false, not the true the loop alone would return.
        if (string.IsNullOrEmpty(text)) {
            return false;
        }

        foreach (char ch in text) {
            if (!char.IsPunctuation(ch)) {
                return false;
            }
        }

        return true;
    }
}
