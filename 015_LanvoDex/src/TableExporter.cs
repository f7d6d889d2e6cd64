using System.IO;
using System.Collections;
internal class TableExporter
{

    private DocumentRenderer MyDOC_BASE;
    private DocumentStream WordDocWriterBase;
    /// <summary>
    /// Prepares the renderer and the document stream.
    /// </summary>
    /// <param name="setting">The setting of word doc.</param>
    public void Begin(DocumentHost setting)
    {
        MyDOC_BASE = new DocumentRenderer();
        // These options are set before the document stream is made, so the stream is created with
        // them.
        setting.ConversionOptions.xgf(true);
        setting.ConversionOptions.xga(true);
        WordDocWriterBase = new DocumentStream(setting, new MemoryStream());
        // Each Begin replaces the renderer and stream, so output written before a new Begin is
        // lost.
        WordDocWriterBase.aifg();
    }

    /// <summary>
    /// Renders the given items into the word doc.
    /// </summary>
    /// <param name="mergeList">Specify the items to render.</param>
    public void WriteRows(ArrayList mergeList)
    {
        MyDOC_BASE.RenderItems(mergeList, (IDocumentWriter)WordDocWriterBase, WordDocWriterBase.aifd().ConversionOptions.xfz);
    }


    /// <summary>
    /// Get the content of doc file.
    /// </summary>
    /// <returns></returns>
    public Stream GetStream()
    {
        WordDocWriterBase.aifh();
        // An empty stream is returned as it is, without seeking.
        if (WordDocWriterBase.aiff().Length > 0L)
        {
            WordDocWriterBase.aiff().Seek(0, SeekOrigin.Begin);
        }
        return WordDocWriterBase.aiff();
    }

    /// <summary>
    /// Save to word doc.
    /// </summary>
    /// <param name="mergeList">Specify the items to render.</param>
    /// <param name="setting">Specify the setting of word doc.</param>
    /// <returns>The content of word doc.</returns>
    public static Stream RenderToStream(ArrayList mergeList, DocumentHost setting)
    {
        DocumentRenderer writerBase = new DocumentRenderer();
        MemoryStream ms = new MemoryStream();
        // The stream is made before the options are set here, unlike in Begin.
        DocumentStream setting2 = new DocumentStream(setting, ms);
        setting.ConversionOptions.xgf(true);
        setting.ConversionOptions.xga(true);
        setting2.aifg();

        writerBase.RenderItems(mergeList, (IDocumentWriter)setting2, setting.ConversionOptions.xfz);
        setting2.aifh();
        if (ms.Length > 0L)
        {
            // Rewound so a caller reads the document from its first byte.
            ms.Seek(0, SeekOrigin.Begin);
        }

        return ms;
    }

}
