internal partial class DocumentStructure : RecordBase {
    /// <summary>
    /// Only the header and contents parts are created here; every other part stays null until
    /// ReadFields finds it or a setter assigns it, and WriteFields skips null parts.
    /// </summary>
    public DocumentStructure() {
        ajon = new RecordHeader2();
        ajop = new ContentStream4();
    }

    public RecordHeader2 GetHeader() {
        return ajon;
    }

    public void SetHeader(RecordHeader2 value) {
        ajon = value;
    }

    public ResourceDictionary GetResources() {
        return ajoo;
    }

    public void SetResources(ResourceDictionary value) {
        ajoo = value;
    }

    public ContentStream4 GetContents() {
        return ajop;
    }

    public void SetContents(ContentStream4 value) {
        ajop = value;
    }

    public AnnotationList GetAnnotations() {
        return ajoq;
    }

    public void SetAnnotations(AnnotationList value) {
        ajoq = value;
    }

    public PageCache GetFonts() {
        return ajor;
    }

    public void SetFonts(PageCache value) {
        ajor = value;
    }

    public ImageData GetImages() {
        return ajos;
    }

    public void SetImages(ImageData value) {
        ajos = value;
    }

    public ColorPalette GetColors() {
        return ajot;
    }

    public void SetColors(ColorPalette value) {
        ajot = value;
    }

    public OutlineTree GetOutlines() {
        return ajou;
    }

    public void SetOutlines(OutlineTree value) {
        ajou = value;
    }

    public BookmarkList GetBookmarks() {
        return ajov;
    }

    public void SetBookmarks(BookmarkList value) {
        ajov = value;
    }

    public TrailerRecord GetForms() {
        return ajow;
    }

    public void SetForms(TrailerRecord value) {
        ajow = value;
    }

    public RecordState GetLinks() {
        return ajox;
    }

    public void SetLinks(RecordState value) {
        ajox = value;
    }

    public ImageData GetThumbnails() {
        return ajoy;
    }

    public void SetThumbnails(ImageData value) {
        ajoy = value;
    }

    public ColorPalette GetPalette() {
        return ajoz;
    }

    public void SetPalette(ColorPalette value) {
        ajoz = value;
    }

    /// <summary>
    /// Builds a fresh ChunkHeader from fixed values on each call; ReadFields passes it to
    /// ChunkHeader.vmc to test for the leading chunk, and WriteFields derives the header it writes
    /// from it.
    /// </summary>
    public static ChunkHeader CreateDefault() {
        ChunkHeader header;
        header = new ChunkHeader();
        header.vmf(15);
        header.vmd((short)0);
        header.vmd(61444);
        return header;
    }

    /// <summary>
    /// Parts are read in a fixed order that WriteFields mirrors. Header and contents are read
    /// unconditionally, and each optional part is created and read only when ChunkHeader.vmc
    /// returns true for that part's template. A part that is not found keeps its previous value, so
    /// on a fresh instance it stays null.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        // A false result for the leading template aborts the whole read with an exception before
        // any part is read.
        if (!ChunkHeader.vmc(CreateDefault(), reader)) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("Ûݝߟߟۙߟߝߤæð÷«ßɒ͚А", 1));
        }
        GetHeader().__n5feceb66ffc86f38d952786c(reader);
        if (ChunkHeader.vmc(ResourceDictionary.adzq(), reader)) {
            this.SetResources(new ResourceDictionary());
            GetResources().__n5feceb66ffc86f38d952786c(reader);
        }
        GetContents().__n5feceb66ffc86f38d952786c(reader);
        // Annotations have no template check; they are read only when the contents report ahtc
        // true and ahsz false.
        if (GetContents().ahtc() && !GetContents().ahsz()) {
            this.SetAnnotations(new AnnotationList());
            GetAnnotations().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(PageCache.CreateDefault(), reader)) {
            this.SetFonts(new PageCache());
            GetFonts().__n5feceb66ffc86f38d952786c(reader);
        }
        // Images and thumbnails share the ImageData.qfz template, and colors and palette share
        // ColorPalette.hxc. The first matching chunk of each kind therefore fills Images or
        // Colors, and only a later match fills Thumbnails or Palette; reordering these checks
        // would change which property receives which chunk.
        if (ChunkHeader.vmc(ImageData.qfz(), reader)) {
            this.SetImages(new ImageData());
            GetImages().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(ColorPalette.hxc(), reader)) {
            SetColors(new ColorPalette());
            GetColors().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(OutlineTree.vmy(), reader)) {
            this.SetOutlines(new OutlineTree());
            GetOutlines().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(BookmarkList.aeab(), reader)) {
            this.SetBookmarks(new BookmarkList());
            GetBookmarks().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(TrailerRecord.CreateHeader(), reader)) {
            this.SetForms(new TrailerRecord());
            GetForms().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(RecordState.CreateDefaultHeader(), reader)) {
            this.SetLinks(new RecordState());
            GetLinks().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(ImageData.qfz(), reader)) {
            SetThumbnails(new ImageData());
            GetThumbnails().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ChunkHeader.vmc(ColorPalette.hxc(), reader)) {
            this.SetPalette(new ColorPalette());
            GetPalette().__n5feceb66ffc86f38d952786c(reader);
        }
    }

    /// <summary>
    /// Output order matches ReadFields. The header is written twice: first as a placeholder that
    /// reserves its space, then again after the body with its length filled in. Setting Position
    /// needs a seekable stream.
    /// </summary>
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        // Any header assigned through SetHeader is replaced here. Contents are written without a
        // null check, so they must be non-null.
        this.SetHeader(CreateDefault().vmd());
        long start = writer.BaseStream.Position;
        GetHeader().__n06de973bb45531d52cdbd483(writer);
        if (GetResources() != null) {
            GetResources().__n06de973bb45531d52cdbd483(writer);
        }
        GetContents().__n06de973bb45531d52cdbd483(writer);
        if (GetAnnotations() != null) {
            GetAnnotations().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetFonts() != null) {
            GetFonts().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetImages() != null) {
            GetImages().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetColors() != null) {
            GetColors().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetOutlines() != null) {
            GetOutlines().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetBookmarks() != null) {
            GetBookmarks().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetForms() != null) {
            GetForms().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetLinks() != null) {
            GetLinks().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetThumbnails() != null) {
            GetThumbnails().__n06de973bb45531d52cdbd483(writer);
        }
        if (GetPalette() != null) {
            GetPalette().__n06de973bb45531d52cdbd483(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The length passed to xsa excludes the first 8 bytes written from start; for example,
        // start 100 and end 260 give 152. The second header write must take as many bytes as the
        // placeholder, or it would overwrite the start of the first part after it.
        GetHeader().xsa(end - start - 8L);
        GetHeader().__n06de973bb45531d52cdbd483(writer);
        // Restoring end leaves the writer after this record, ready for whatever is written next.
        writer.BaseStream.Position = end;
    }
}
