/// <summary>
/// Handles only BoundsShape documents; any other document returns 0. Builds text lines, replaces
/// each item's text with the decode buffer's Decode output, renders it, and returns the line count.
/// </summary>
internal class SubsetProcessor
{
    internal static int ProcessSubset(Document2 document)
    {
        if (!(document is BoundsShape))
        {
            return 0;
        }
        PathBuilderList items = LineBuilder.BuildTextLines(document, ServiceLocator.GetDecodeBuffer());
        foreach (BarcodeItem current in items)
        {
            current.Text(ServiceLocator.GetDecodeBuffer().Decode(current.Text()));
            document.Render(current);
        }
        return items.Count;
    }
}
