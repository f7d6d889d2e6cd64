/// <summary>
/// Turns a document into a queue of per-page byte arrays. ConvertToPages keeps the caller's
/// parameter list and lays the document out through a PageExporter. ExportPages then stores each
/// page's setup in pageSetups and formats every page to text, queued as UTF-8 bytes in page order.
/// Dispose drops both fields.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
internal class PdfPageRenderer : System.ComponentModel.Component
{
    private System.Collections.Generic.List<WelriTec.PageSetup> pageSetups;
    private WelriTec.ToPdfParameterList parameters;

    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.List<WelriTec.PageSetup> GetPageSetups()
    {
        return pageSetups;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private WelriTec.ToPdfParameterList GetParameters()
    {
        int key = 1;
        // A list is created on first use with one embedded font entry, and a null
        // WordBookmarksTitle is replaced by an empty string.
        if (parameters == null)
        {
            parameters = new WelriTec.ToPdfParameterList();
            parameters.EmbeddedFontNameList.Add(WelriTec.BookmarkStart.b("ｦ", key));
        }

        if (parameters.WordBookmarksTitle == null)
        {
            parameters.WordBookmarksTitle = string.Empty;
        }

        return parameters;
    }

    public PdfPageRenderer()
    {
        pageSetups = new System.Collections.Generic.List<WelriTec.PageSetup>();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (pageSetups != null)
        {
            pageSetups.Clear();
            pageSetups = null;
        }

        parameters = null;
    }

    internal System.Collections.Generic.Queue<byte[]> ConvertToPages(WelriTec.Document document, WelriTec.ToPdfParameterList parameterList)
    {
        int key = 11;
        // The caller's list is changed in place, and the Contains check stops repeated conversions
        // from adding the font name twice.
        parameters = parameterList;
        if (!parameters.EmbeddedFontNameList.Contains(WelriTec.BookmarkStart.b("", key)))
        {
            parameters.EmbeddedFontNameList.Add(WelriTec.BookmarkStart.b("", key));
        }

        using (PageExporter exporter = new PageExporter())
        {
            // Layout mode covers only the exporter calls and is reset to None before pages are
            // exported.
            document.OperationType = WelriTec.DocumentOperationType.Layout;
            exporter.ᜄ(GetParameters().UsePSCoversion);
            exporter.ᜀ(GetParameters());
            exporter.ᜅ(true);
            exporter.ᜁ((WelriTec.Interface.IDocument)document);
            document.OperationType = WelriTec.DocumentOperationType.None;
            // Exporting inside the using block keeps the exporter alive until every page is
            // formatted.
            return ExportPages(exporter);
        }
    }

    private void CollectPageSetups(PageExporter exporter)
    {
        for (int index = 0; index < exporter.ᜟ().Count; index++)
        {
            PageLayoutItem item = exporter.ᜟ()[index];
            GetPageSetups().Add(item.ᜢ());
        }
    }

    private System.Collections.Generic.Queue<byte[]> ExportPages(PageExporter exporter)
    {
        CollectPageSetups(exporter);
        int count = exporter.ᜟ().Count;
        int collectInterval;
        // Longer documents collect more often: 45 pages gives interval 10, so a collection runs
        // after pages 0, 10, 20, 30 and 40. Up to 30 pages, only page 0 triggers one, and with
        // zero pages the modulo is never reached.
        if (count > 90)
        {
            collectInterval = 3;
        }
        else if (count > 60)
        {
            collectInterval = 5;
        }
        else if (count > 30)
        {
            collectInterval = 10;
        }
        else
        {
            collectInterval = count;
        }

        System.Collections.Generic.Queue<byte[]> images = new System.Collections.Generic.Queue<byte[]>();
        for (int index = 0; index < count; index++)
        {
            PageImage image = exporter.ᜁ(index, 1)[index];
            // Each page gets a fresh TextFormatter.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(FormatPage(ref image, false));
            images.Enqueue(bytes);
            if (index % collectInterval == 0)
            {
                System.GC.Collect();
            }
        }

        exporter.byu();
        return images;
    }

    private string FormatPage(ref PageImage image, bool flag)
    {
        TextFormatter formatter = new TextFormatter();
        return formatter.ᜀ(ref image, flag);
    }
}
