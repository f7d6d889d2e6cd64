internal partial class TableLoader {
    private PapxTable recordMap;
    private KeyedRecordList entryTable;
    private Plc sectionIndex;
    /// <summary>
    /// One buffer is shared by PapxTable, KeyedRecordList and Plc, which all receive it in the
    /// constructor, so the text they read is held in one place.
    /// </summary>
    private TextRunBuffer sharedContext;
    private BlipStoreWriter objectCache;
    private DocumentArchive source;
    private HeaderRecord5 header;
    /// <summary>
    /// Backed by ades. LoadSections replaces it only when the model's zov is positive, so otherwise
    /// a value set earlier stays.
    /// </summary>
    public TableRecord3 Offsets
    {
        get
        {
            return ades;
        }
        set
        {
            ades = value;
        }
    }
    /// <summary>
    /// Backed by adet, which LoadSections replaces on every call.
    /// </summary>
    public ContainerRecord5 Names
    {
        get
        {
            return adet;
        }
        set
        {
            adet = value;
        }
    }
    /// <summary>
    /// Backed by ader, which LoadSections replaces only when the model's zot is positive.
    /// </summary>
    public ItemList2 Sections
    {
        get
        {
            return ader;
        }
        set
        {
            ader = value;
        }
    }
    public DocumentArchive Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }
    public TableLoader()
	{
        // The shared buffer must be created first, because three of the following constructors
        // take it.
        sharedContext = new TextRunBuffer();
        recordMap = new PapxTable(sharedContext);
        entryTable = new KeyedRecordList(sharedContext);
        objectCache = new BlipStoreWriter();
        sectionIndex = new Plc(sharedContext);
    }
    public PapxTable RecordMap
    {
        get
        {
            return recordMap;
        }
    }
    public KeyedRecordList EntryTable
    {
        get
        {
            return entryTable;
        }
    }
    public Plc SectionIndex
    {
        get
        {
            return sectionIndex;
        }
    }
    public TextRunBuffer SharedContext
    {
        get
        {
            return sharedContext;
        }
    }
    public BlipStoreWriter ObjectCache
    {
        get
        {
            return objectCache;
        }
    }
    /// <summary>
    /// Binds the archive and reads the five component tables in a fixed order, with the shared
    /// context first. Unlike LoadSections, it reads no section, name or header records.
    /// </summary>
    public void Bind(DocumentArchive archive)
	{
        source = archive;
        SharedContext.ReadFrom(archive);
        RecordMap.Read(archive);
        EntryTable.Read(archive);
        ObjectCache.ReadBlips(archive);
        SectionIndex.Read(archive);
    }
    /// <summary>
    /// Performs the same reads as Bind, then seeks the archive's base stream to offsets from the
    /// archive model and reads each record there. For each optional record, the first value of a
    /// model pair is the seek offset and the second must be positive for the record to be read.
    /// </summary>
    public void LoadSections(DocumentArchive archive)
	{
        source = archive;
        SharedContext.ReadFrom(archive);
        RecordMap.Read(archive);
        EntryTable.Read(archive);
        ObjectCache.ReadBlips(archive);
        SectionIndex.Read(archive);
        adet = new ContainerRecord5();
        // The Names record is read at zje on every call, with no length check.
        archive.BaseReader().BaseStream.Seek(archive.Model().zje, System.IO.SeekOrigin.Begin);
        adet.__n5feceb66ffc86f38d952786c(archive.BaseReader);
        if (archive.Model().zkv > 0L)
        {
            archive.BaseReader().BaseStream.Seek(archive.Model().zku, System.IO.SeekOrigin.Begin);
            // The length zkv is passed to the constructor as well as tested, so the field is built
            // with that size before reading.
            adev = new LengthPrefixedField(archive.Model().zkv);
            adev.__n5feceb66ffc86f38d952786c(archive.BaseReader);
        }
        if (archive.Model().zmr > 0L)
        {
            archive.BaseReader().BaseStream.Seek(archive.Model().zmq, System.IO.SeekOrigin.Begin);
            // The same pattern as above: the length zmr sizes the value before it is read from
            // offset zmq.
            adew = new Int64Value(archive.Model().zmr);
            adew.__n5feceb66ffc86f38d952786c(archive.BaseReader);
        }
        if (archive.Model().zot > 0L)
        {
            ader = new ItemList2();
            archive.BaseReader().BaseStream.Seek(archive.Model().zos, System.IO.SeekOrigin.Begin);
            ader.__n5feceb66ffc86f38d952786c(archive.BaseReader);
        }
        if (archive.Model().zov > 0L)
        {
            ades = new TableRecord3();
            archive.BaseReader().BaseStream.Seek(archive.Model().zou, System.IO.SeekOrigin.Begin);
            ades.__n5feceb66ffc86f38d952786c(archive.BaseReader);
        }
        // The header is read last and without a length check, always from the offset zlm.
        header = new HeaderRecord5();
        archive.BaseReader().BaseStream.Seek(archive.Model().zlm, System.IO.SeekOrigin.Begin);
        header.__n5feceb66ffc86f38d952786c(archive.BaseReader);
	}
    /// <summary>
    /// Writes the components back to the archive, in an order that differs from the read order:
    /// entry table before record map. It ends with a further write through EntryTable.aief.
    /// </summary>
    public void Release(DocumentArchive archive)
	{
        SharedContext.WriteTo(archive);
        EntryTable.Write(archive);
        RecordMap.__n5feceb66ffc86f38d952786c(archive);
        ObjectCache.WriteBlips(archive);
        SectionIndex.Write(archive);
        EntryTable.aief.akzg(archive);
    }
}
