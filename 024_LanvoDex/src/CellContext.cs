internal partial class CellContext
{
    private ObjectIndex objectIndex;

    private RecordIndex recordIndex;

    private ViewStore viewStore;

    /// <summary>
    /// Created first in the constructor and handed to the object index, record index and view
    /// store, so those three share this one instance.
    /// </summary>
    private Document2 sessionContext;

    private SceneBank sceneBank;

    /// <summary>
    /// Set by Load and ReadSections before any component loads; Unload writes to the document
    /// passed to it, not to this field.
    /// </summary>
    private WordDocument archive;

    /// <summary>
    /// Only stored and returned here; nothing in this class reads it.
    /// </summary>
    private bool ready;

    public bool GetReady()
    {
        return ready;
    }

    public void SetReady(bool value)
    {
        ready = value;
    }

    public SceneGraph GetSceneGraph()
    {
        return sceneGraph;
    }

    public void SetSceneGraph(SceneGraph value)
    {
        sceneGraph = value;
    }

    public MaterialSet GetMaterialSet()
    {
        return materialSet;
    }

    public void SetMaterialSet(MaterialSet value)
    {
        materialSet = value;
    }

    public DocumentRoot GetStringTable()
    {
        return stringTable;
    }

    public void SetStringTable(DocumentRoot value)
    {
        stringTable = value;
    }

    public ColorPalette GetPalette()
    {
        return palette;
    }

    public void SetPalette(ColorPalette value)
    {
        palette = value;
    }

    public WordDocument GetArchive()
    {
        return archive;
    }

    public void SetArchive(WordDocument value)
    {
        archive = value;
    }

    public CellContext()
    {
        // Must run before the next lines, which each receive this instance; SceneBank is the only
        // component built without it.
        sessionContext = new Document2();
        objectIndex = new ObjectIndex(sessionContext);
        recordIndex = new RecordIndex(sessionContext);
        sceneBank = new SceneBank();
        viewStore = new ViewStore(sessionContext);
    }

    public ObjectIndex GetObjectIndex()
    {
        return objectIndex;
    }

    public RecordIndex GetChunkRegistry()
    {
        return recordIndex;
    }

    public ViewStore GetViewStore()
    {
        return viewStore;
    }

    public Document2 GetSessionContext()
    {
        return sessionContext;
    }

    public SceneBank GetSceneBank()
    {
        return sceneBank;
    }

    /// <summary>
    /// Points archive at the document, then has each component load from it in a fixed order,
    /// session context first and view store last; no tables are read from the main stream.
    /// </summary>
    public void Load(WordDocument document)
    {
        archive = document;
        GetSessionContext().Load(document);
        GetObjectIndex().Load(document);
        GetChunkRegistry().Load(document);
        GetSceneBank().Load(document);
        GetViewStore().Load(document);
    }

    /// <summary>
    /// Runs the same component loads as Load, then reads each table through the main reader. Every
    /// read seeks to the offset stored in the document's tables first, because all reads share one
    /// stream position.
    /// </summary>
    public void ReadSections(WordDocument document)
    {
        archive = document;
        GetSessionContext().Load(document);
        GetObjectIndex().Load(document);
        GetChunkRegistry().Load(document);
        GetSceneBank().Load(document);
        GetViewStore().Load(document);
        stringTable = new DocumentRoot();
        document.MainReader().BaseStream.Seek(document.Tables().StringTableOffset, System.IO.SeekOrigin.Begin);
        stringTable.Read(document.MainReader());
        // The entry table, value record, palette and material set are read only when their length
        // is positive; otherwise the field keeps whatever it held before this call.
        if (document.Tables().EntryTableLength > 0L)
        {
            document.MainReader().BaseStream.Seek(document.Tables().EntryTableOffset, System.IO.SeekOrigin.Begin);
            entryTable = new EntryTable(document.Tables().EntryTableLength);
            entryTable.Read(document.MainReader());
        }
        if (document.Tables().ValueRecordLength > 0L)
        {
            document.MainReader().BaseStream.Seek(document.Tables().ValueRecordOffset, System.IO.SeekOrigin.Begin);
            valueRecord = new LongValueRecord(document.Tables().ValueRecordLength);
            valueRecord.Read(document.MainReader());
        }
        if (document.Tables().PaletteLength > 0L)
        {
            palette = new ColorPalette();
            document.MainReader().BaseStream.Seek(document.Tables().PaletteOffset, System.IO.SeekOrigin.Begin);
            palette.Read(document.MainReader());
        }
        if (document.Tables().MaterialSetLength > 0L)
        {
            materialSet = new MaterialSet();
            document.MainReader().BaseStream.Seek(document.Tables().MaterialSetOffset, System.IO.SeekOrigin.Begin);
            materialSet.Read(document.MainReader());
        }
        // The string table above and the scene graph here are read on every call, with no length
        // check.
        sceneGraph = new SceneGraph();
        document.MainReader().BaseStream.Seek(document.Tables().SceneGraphOffset, System.IO.SeekOrigin.Begin);
        sceneGraph.Read(document.MainReader());
    }

    public void Unload(WordDocument document)
    {
        // Saves each component to the given document; the record index writes its pages before the
        // object index saves, and its writer runs after every other save.
        GetSessionContext().Save(document);
        GetChunkRegistry().WritePages(document);
        GetObjectIndex().Save(document);
        GetSceneBank().Save(document);
        GetViewStore().Save(document);
        GetChunkRegistry().docWriter.Write(document);
    }

    /// <summary>
    /// Does nothing when no scene graph has been read; otherwise copies the state's frame values
    /// onto the frame in the scene graph's header.
    /// </summary>
    internal void ApplyFrameState(FrameState state)
    {
        if (sceneGraph == null)
        {
            return;
        }
        sceneGraph.GetHeader().GetFrame().SetIndex((short)state.GetFrameNumber());
        sceneGraph.GetHeader().GetFrame().SetIndex(state.GetFrameId());
        sceneGraph.GetHeader().GetFrame().SetStart(state.GetStart());
        sceneGraph.GetHeader().GetFrame().SetEnd(state.GetEnd());
        sceneGraph.GetHeader().GetFrame().SetTime(state.GetTime());
        // End time is the state's time plus its duration; for example, time 2.0 and duration 0.5
        // give 2.5.
        sceneGraph.EndTime = state.GetTime() + state.GetDuration();
    }
}
