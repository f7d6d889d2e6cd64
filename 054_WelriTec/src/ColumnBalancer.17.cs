/*
 * Decides whether a document object must stay with the block before it, and creates the static
 * wrap lists.
 */
using System.Collections.Generic;

internal partial class ColumnBalancer : 
    LayoutBase2
{
    private bool IsKeepWithPreviousBlock(WelriTec.DocumentObject A_0)
    {
        if (A_0 == null)
        {
            return false;
        }

        // Only the immediate previous sibling is checked, so an object with no predecessor never
        // keeps with a previous block.
        WelriTec.Interface.IDocumentObject idocumentObject = A_0.PreviousSibling;
        if (idocumentObject == null)
        {
            return false;
        }

        if (idocumentObject is WelriTec.Documents.Paragraph
            && (idocumentObject as WelriTec.Documents.Paragraph).Format.KeepFollow)
        {
            return true;
        }

        if (idocumentObject is WelriTec.Table)
        {
            WelriTec.Table table = idocumentObject as WelriTec.Table;
            // For a table predecessor, only its last row index is passed to bxe.
            if (table.bxe(table.Rows.Count - 1))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Both lists are static, so every ColumnBalancer instance shares them.
    /// </summary>
    static ColumnBalancer()
    {
        ColumnBalancer.wrapRects = new List<System.Drawing.RectangleF>();
        ColumnBalancer.wrapStyles = new List<WelriTec.Documents.TextWrappingStyle>();
    }
}
