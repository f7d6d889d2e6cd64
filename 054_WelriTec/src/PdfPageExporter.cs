/*
 * Lays out a Word document with a BaseRenderer and encodes each laid-out page as UTF-8 bytes,
 * queued in page order. ExportPages stores the caller's parameters, sets the document's
 * OperationType to Layout for the renderer calls and back to None, and then RenderPages records
 * each page's PageSetup and encodes the pages one by one. The renderer is disposed in a finally
 * block even when either step throws.
 */
using WelriTec;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

/// <summary>
/// Word 转Pdf类
/// </summary>
[ToolboxItem(false)]
internal class PdfPageExporter : Component
{
    /// <summary>
    /// Only Dispose empties this list, so each ExportPages call on one instance appends its pages'
    /// setups after the setups from earlier calls.
    /// </summary>
    private List<PageSetup> pageSetups;
    private ToPdfParameterList parameters;

    private List<PageSetup> PageSetups
    {
        get
        {
            return pageSetups;
        }
    }

    private ToPdfParameterList Parameters
    {
        get
        {
            // Builds a default list only when none is stored, as before any export or after
            // Dispose.
            if (parameters == null)
            {
                parameters = new ToPdfParameterList();
                parameters.EmbeddedFontNameList.Add(BookmarkStart.b("", 19));
            }
            if (parameters.WordBookmarksTitle == null)
            {
                parameters.WordBookmarksTitle = string.Empty;
            }
            return parameters;
        }
    }

    public PdfPageExporter()
    {
        pageSetups = new List<PageSetup>();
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

    internal Queue<byte[]> ExportPages(Document document, ToPdfParameterList parameterList)
    {
        BaseRenderer renderer = null;
        Queue<byte[]> queue;
        parameters = parameterList;
        // The check keeps a reused list from gaining the name twice.
        if (!parameters.EmbeddedFontNameList.Contains(BookmarkStart.b("", 16)))
        {
            parameters.EmbeddedFontNameList.Add(BookmarkStart.b("", 16));
        }
        renderer = new BaseRenderer();
        try
        {
            document.OperationType = DocumentOperationType.Layout;
            renderer.ᜄ(Parameters.UsePSCoversion);
            renderer.ᜀ(Parameters);
            renderer.ᜅ(true);
            renderer.ᜁ(document);
            document.OperationType = DocumentOperationType.None;
            queue = RenderPages(renderer);
        }
        finally
        {
            if (renderer != null)
            {
                ((IDisposable)renderer).Dispose();
            }
        }
        return queue;
    }

    private void CollectPageSetups(BaseRenderer renderer)
    {
        for (int index = 0; index < renderer.ᜟ().Count; index++)
        {
            PageLayout2 layout = renderer.ᜟ()[index];
            PageSetups.Add(layout.PageSetup);
        }
    }

    private Queue<byte[]> RenderPages(BaseRenderer renderer)
    {
        CollectPageSetups(renderer);
        int pageCount = renderer.ᜟ().Count;
        int collectInterval;
        // Bigger documents collect more often. 100 pages give interval 3, so GC.Collect runs at
        // indexes 0, 3, ..., 99, while 20 pages give interval 20, so only index 0 collects. Zero
        // pages give interval 0, but the loop never runs, so no modulo by zero occurs.
        if (pageCount > 90)
        {
            collectInterval = 3;
        }
        else if (pageCount > 60)
        {
            collectInterval = 5;
        }
        else if (pageCount > 30)
        {
            collectInterval = 10;
        }
        else
        {
            collectInterval = pageCount;
        }
        Queue<byte[]> queue = new Queue<byte[]>();
        for (int index = 0; index < pageCount; index++)
        {
            // Takes the element at this page's own index from what ᜁ(index, 1) returns.
            PageCanvas page = renderer.ᜁ(index, 1)[index];
            byte[] bytes = Encoding.UTF8.GetBytes(EncodePage(ref page, false));
            queue.Enqueue(bytes);
            if (index % collectInterval == 0)
            {
                GC.Collect();
            }
        }
        renderer.bze();
        return queue;
    }

    private string EncodePage(ref PageCanvas page, bool flag)
    {
        PageTextEncoder encoder = new PageTextEncoder();
        return encoder.ᜀ(ref page, flag);
    }
}
