/*
 * Loads key and value pairs from an entry found through the context. ReadCustomData gives the
 * context a new Hashtable and a StreamDocumentReader over the entry's data, then passes each
 * matching element to ReadItem. ReadItem reads through context.wxa() rather than a parameter, so
 * it only runs inside that loop, after the reader was handed to the context.
 */
using System.Collections;

internal class CustomDataLoader
{
    private CustomDataLoader()
    {
    }

    # region Methods : Internal

    internal static void ReadCustomData(DocumentContext8 context)
    {
        FieldEntry info = context.wwz().kte(WelriTec.BookmarkStart.b("", 13));
        // With no entry found, nothing is set on the context and the method returns.
        if (info != null)
        {
            context.wwv(new Hashtable());
            StreamDocumentReader reader = new StreamDocumentReader(info.dig());
            context.wwv(reader);
            while (reader.jht(WelriTec.BookmarkStart.b("", 13)))
            {
                string name;
                if ((name = reader.jhl()) != null && name == WelriTec.BookmarkStart.b("", 13))
                {
                    ReadItem(context);
                }
                else
                    reader.jht();
            }
        }
    }
    # endregion Methods

    # region Methods : Private

    private static void ReadItem(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        string itemKey = null;
        string itemValue = null;
        while (reader.jhw())
        {
            string name;
            if ((name = reader.jhl()) == WelriTec.BookmarkStart.b("", 13))
            {
                itemKey = reader.jhn();
            }
            else if (name == WelriTec.BookmarkStart.b("", 13))
            {
                itemValue = reader.jhn();
            }
        }

        // An item without a key is dropped, and a key without a value is added with a null value.
        if (itemKey != null)
        {
            context.wyb().Add(itemKey, itemValue);
        }
    }

    # endregion Methods
}
