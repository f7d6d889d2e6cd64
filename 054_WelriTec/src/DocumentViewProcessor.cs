/// <summary>
/// Walks each "page-layout" element from the context's cursor, passes over those that
/// ContentChecker flags, skips any whose read name is null or differs, and calls ViewUpdater.Update
/// for each remaining one. When more than one element is updated, the document's background shape
/// is cleared and hidden, and reading is then completed.
/// </summary>
internal class DocumentViewProcessor
{
    private DocumentViewProcessor()
    {
    }

    internal static void ApplyViewSettings(DocumentContext value1)
    {
        int secCount = 0;

        NodeCursor parser = value1.GetCursor();

        while (parser.MoveToNextElement("page-layout"))
        {
            if (ContentChecker.Check(value1, true))
            {
                continue;
            }

            string styleName = parser.ReadName();

            if (styleName == null)
            {
                parser.Skip();
                continue;
            }

            if (styleName != "page-layout")
            {
                parser.Skip();
                continue;
            }

            ViewUpdater.Update(value1);

            secCount++;
        }

        if (secCount > 1)
        {
            value1.GetDocument().SetBackgroundShape(null);
            value1.GetDocument().ViewSetup.DisplayBackgroundShape = false;
        }

        value1.CompleteReading(true, true);
    }
}
