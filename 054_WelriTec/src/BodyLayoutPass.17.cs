/*
 * Decides whether a document object must stay with what comes before it by checking its previous
 * sibling, and keeps two static lists of wrap bounds and wrap styles.
 */
using System.Collections.Generic;
using System.Drawing;

using WelriTec.Documents;

internal partial class BodyLayoutPass : LayoutBase2
{
    static BodyLayoutPass()
    {
        // Runs once per type, so both lists are shared by every instance.
        wrapBounds = new List<RectangleF>();
        wrapStyles = new List<TextWrappingStyle>();
    }
    /// <summary>
    /// Returns false for a null object, or for a previous sibling that is neither a table nor a
    /// paragraph.
    /// </summary>
    private bool ShouldKeepWithNext(WelriTec.DocumentObject documentObject)
    {

        WelriTec.DocumentObject currentObj = documentObject;

        if (currentObj != null)
        {
            WelriTec.Interface.IDocumentObject paragraph = currentObj.PreviousSibling;
            if (paragraph is WelriTec.Table)
            {
                WelriTec.Table table = paragraph as WelriTec.Table;
                // Passes the table's last row index to bxx and returns true if it does.
                if (table.bxx(table.Rows.Count - 1))
                {
                    return true;
                }
            }
            else if (paragraph is Paragraph)
            {
                // A paragraph sibling decides through its own KeepFollow setting.
                if ((paragraph as Paragraph).Format.KeepFollow)
                {
                    return true;
                }
            }
        }


        return false;
    }

    static List<RectangleF> wrapBounds;
    static List<TextWrappingStyle> wrapStyles;
}
