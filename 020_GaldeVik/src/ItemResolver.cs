/// <summary>
/// Parses a document's segments into items, canonicalizes each item's text with the frame writer,
/// and adds each item whose canonicalization succeeds back to the document.
/// </summary>
internal class ItemResolver
{
    internal static int ResolveItems(Document2 document)
    {
        if (!(document is BoundsShape))
        {
            return 0;
        }

        PathBuilderList items = SegmentReader.ParseAll(document, ServiceLocator.GetFrameWriter());
        foreach (BarcodeItem item in items)
        {
            try
            {
                item.Text(ServiceLocator.GetFrameWriter().Canonicalize(item.Text()));
            }
            catch
            {
                continue;
            }

            document.AddItem(item);
        }

        // The count includes items skipped because canonicalization threw.
        return items.Count;
    }
}
