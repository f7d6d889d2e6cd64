/// <summary>
/// FindEntry loops while the context's stream reader accepts elementName. Children for which jgq
/// returns one fixed name go to CellWidthUpdater.ApplyCellWidths, which fills a shared LayoutBox.
/// Other children are skipped through jgy().
/// </summary>
internal class EntryLocator
{
    private EntryLocator()
    {
    }

    internal static LayoutBox FindEntry(DocumentContext4 documentContext, string elementName)
    {
        int a = 16;

        LayoutBox box = new LayoutBox();

        DocumentStreamReader reader = documentContext.wwf();

        while (reader.jgy(elementName))
        {
            string text;

            if ((text = reader.jgq()) != null && text == WelriTec.BookmarkStart.b("", a))
            {
                CellWidthUpdater.ApplyCellWidths(documentContext, box, elementName == WelriTec.BookmarkStart.b("", a));
            }
            else
            {
                reader.jgy();
            }
        }

        return box;
    }
}
