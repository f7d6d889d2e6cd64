/// <summary>
/// Finds a stored record by a fixed key, opens it as a stream and hands each recognised element to
/// its processor, skipping the rest. Returns early when the record is missing.
/// </summary>
internal class ShapeUpdater
{
    private ShapeUpdater()
    {
    }

    internal static void RefreshShapeLinks(
        DocumentContext4 context)
    {
        context.wwn(false);
        BookmarkRecord record = context.wwe().ksj(WelriTec.BookmarkStart.b("", 8));
        if (record == null)
        {
            return;
        }

        DocumentStreamReader reader = new DocumentStreamReader(record.dhp());
        // The four handlers receive only the context, so the reader is given to it before the loop
        // starts.
        context.wwa(reader);
        while (reader.jgy(WelriTec.BookmarkStart.b("", 8)))
        {
            string name = reader.jgq();
            if (name == WelriTec.BookmarkStart.b("", 8))
            {
                BookmarkProcessor.ProcessBookmarks(context);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                StyleImporter2.ProcessDocument(context);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                BackgroundShapeCleaner.ClearBackgroundShapes(context);
            }
            else if (name == WelriTec.BookmarkStart.b("", 8))
            {
                HeaderFooterCopier.CopyHeadersFooters(context);
            }
            else
            {
                // Unrecognised elements are skipped so the loop can move on.
                reader.jgy();
            }
        }
    }
}
