/*
 * Finds a named style entry in the document and walks its child elements with an attribute reader.
 * Each recognised name is handed to a matching helper, and other elements are skipped. The reader
 * is registered on the document before the loop, so the helpers share its position.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Formatting.Revision;


internal class FieldParser
{
    /// <summary>
    /// Private constructor: the class is used only through its static method.
    /// </summary>
    private FieldParser()
    {
    }

    internal static void ParseFields(DocumentContext3 doc)
    {
        doc.syu(false);
        StyleEntry context = doc.syx().acmg(WelriTec.Collections.ColumnCollection.b("", 4));
        if (context == null)
        {
            // Without the entry the document is left untouched, apart from the earlier syu(false)
            // call.
            return;
        }
        AttributeReader temp = new AttributeReader(context.acmd());
        doc.syr(temp);
        while (temp.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 4)))
        {
            string fldName = temp.ecd();
            if (fldName == null)
            {
                // Elements without a name, and ones that match no branch below, are skipped so the
                // loop keeps advancing.
                temp.__nd4735e3a265e16eee03f5971();
            }
            else if (fldName == WelriTec.Collections.ColumnCollection.b("", 4))
            {
                BookmarkWriter.egk(doc);
            }
            else if (fldName == WelriTec.Collections.ColumnCollection.b("", 4))
            {
                ListHelper.ivp(doc);
            }
            else if (fldName == WelriTec.Collections.ColumnCollection.b("", 4))
            {
                ViewHelper.ResetBackgroundView(doc);
            }
            else if (fldName == WelriTec.Collections.ColumnCollection.b("", 4))
            {
                FieldTerminator.wcd(doc);
            }
            else
            {
                temp.__nd4735e3a265e16eee03f5971();
            }
        }
    }
}
