/*
 * Loads and saves a document through five components, three of which are built on one shared
 * stream cache. It also reads further sections from the file, at offsets and lengths held by
 * file.vow(). Attach points the loader at a file and has each component load from it.
 * ReadStructure does the same, then seeks to each section and parses it from file.vor().
 * WriteDocument saves the components in its own order. The getters and setters expose the parsed
 * sections, so a caller can replace them between reading and writing.
 */
using System.IO;
using System.Windows;

internal class PdfFileLoader
{
    PapxBinTable objectIndex;
    PropertyTable nameTree;
    AnnotationMapper annotationMapper;
    DocumentContext2 streamCache;
    FontMapper fontMapper;
    DocumentFile document;
    PdfTrailer trailer;
    CrossReferenceTable header;
    GlyphTable2 glyphTable;
    LongPropertyValue longPropertyValue;
    HeaderRecord2 headerRecord;
    PropertyList2 info;

    public PdfTrailer GetTrailer()
    {
        return this.trailer;
    }

    public void SetTrailer(PdfTrailer value)
    {
        this.trailer = value;
    }

    public CrossReferenceTable GetHeader()
    {
        return this.header;
    }

    public void SetHeader(CrossReferenceTable value)
    {
        this.header = value;
    }

    public PropertyList2 GetInfo()
    {
        return this.info;
    }

    public void SetInfo(PropertyList2 value)
    {
        this.info = value;
    }

    public DocumentFile GetDocument()
    {
        return this.document;
    }

    public void SetDocument(DocumentFile value)
    {
        this.document = value;
    }

    /// <summary>
    /// The stream cache is created first so that the object index, name tree and annotation mapper
    /// all receive the same instance, while the font mapper is built without it.
    /// </summary>
    public PdfFileLoader()
    {
        this.streamCache = new DocumentContext2();
        this.objectIndex = new PapxBinTable(this.streamCache);
        this.nameTree = new PropertyTable(this.streamCache);
        this.fontMapper = new FontMapper();
        this.annotationMapper = new AnnotationMapper(this.streamCache);
    }

    public PapxBinTable GetObjectIndex()
    {
        return this.objectIndex;
    }

    public PropertyTable GetNameTree()
    {
        return this.nameTree;
    }

    public AnnotationMapper GetAnnotationMapper()
    {
        return this.annotationMapper;
    }

    public DocumentContext2 GetStreamCache()
    {
        return this.streamCache;
    }

    public FontMapper GetFontMapper()
    {
        return this.fontMapper;
    }

    public void Attach(DocumentFile file)
    {
        this.document = file;
        // The stream cache loads ahead of the three components built on it.
        this.GetStreamCache().acxx(file);
        this.GetObjectIndex().ReadFrom(file);
        this.GetNameTree().Load(file);
        this.GetFontMapper().agii(file);
        this.GetAnnotationMapper().aghz(file);
    }
    
    /// <summary>
    /// This method repeats the five loads of Attach before reading the sections, so a caller does
    /// not need to call Attach first.
    /// </summary>
    public void ReadStructure(DocumentFile file)
    {
        this.document = file;
        this.GetStreamCache().acxx(file);
        this.GetObjectIndex().ReadFrom(file);
        this.GetNameTree().Load(file);
        this.GetFontMapper().agii(file);
        this.GetAnnotationMapper().aghz(file);
        // The cross-reference table is always read, starting at offset zdu.
        this.header = new CrossReferenceTable();
        file.vor().BaseStream.Seek(file.vow().zdu, SeekOrigin.Begin);
        this.header.__n5feceb66ffc86f38d952786c(file.vor());

        // Each of the four optional sections is read only when its length field is above zero, and
        // the glyph table and the long property value also receive that length. When a length is
        // zero, the matching field keeps what it held before, which is null on a fresh loader
        // unless a setter has run.
        if (file.vow().zfl > 0L)
        {
            file.vor().BaseStream.Seek(file.vow().zfk, SeekOrigin.Begin);
            this.glyphTable = new GlyphTable2(file.vow().zfl);
            this.glyphTable.__n5feceb66ffc86f38d952786c(file.vor());
        }

        if (file.vow().zhh > 0L)
        {
            file.vor().BaseStream.Seek(file.vow().zhg, SeekOrigin.Begin);
            this.longPropertyValue = new LongPropertyValue(file.vow().zhh);
            this.longPropertyValue.__n5feceb66ffc86f38d952786c(file.vor());
        }

        if (file.vow().zjj > 0L)
        {
            this.info = new PropertyList2();
            file.vor().BaseStream.Seek(file.vow().zji, SeekOrigin.Begin);
            this.info.__n5feceb66ffc86f38d952786c(file.vor());
        }

        if (file.vow().zjl > 0L)
        {
            this.trailer = new PdfTrailer();
            file.vor().BaseStream.Seek(file.vow().zjk, SeekOrigin.Begin);
            this.trailer.__n5feceb66ffc86f38d952786c(file.vor());
        }

        // The header record is always read, and it is read last, from offset zgc.
        this.headerRecord = new HeaderRecord2();
        file.vor().BaseStream.Seek(file.vow().zgc, SeekOrigin.Begin);
        this.headerRecord.__n5feceb66ffc86f38d952786c(file.vor());
    }

    /// <summary>
    /// Saving runs in a different order from loading: stream cache, name tree, object index, font
    /// mapper, annotation mapper, and finally the name tree's aiay member.
    /// </summary>
    public void WriteDocument(DocumentFile file)
    {
        this.GetStreamCache().acxy(file);
        this.GetNameTree().Save(file);
        this.GetObjectIndex().__n5feceb66ffc86f38d952786c(file);
        this.GetFontMapper().agih(file);
        this.GetAnnotationMapper().agib(file);
        this.GetNameTree().aiay.akvz(file);
    }
}
