internal partial class ContainerRecord : RecordBase2 {
    /// <summary>
    /// Only Header and Index are created here. Read fills both in place and Write uses Index
    /// unconditionally, so neither may be null. Every other part stays null until Read finds it or
    /// a caller assigns it.
    /// </summary>
    public ContainerRecord() {
        aiup = new ActionModel();
        aiur = new IndexTable();
    }

    public ActionModel Header {
        get { return aiup; }
        set { aiup = value; }
    }

    public EntryList Entries {
        get { return aiuq; }
        set { aiuq = value; }
    }

    public IndexTable Index {
        get { return aiur; }
        set { aiur = value; }
    }

    public FooterBlock Footer {
        get { return aius; }
        set { aius = value; }
    }

    public PaddingBlock Padding {
        get { return aiut; }
        set { aiut = value; }
    }

    public MetricsBlock Metrics {
        get { return aiuu; }
        set { aiuu = value; }
    }

    public TrailerBlock Trailer {
        get { return aiuv; }
        set { aiuv = value; }
    }

    public ReservedBlock Reserved {
        get { return aiuw; }
        set { aiuw = value; }
    }

    public DirectoryBlock Directory {
        get { return aiux; }
        set { aiux = value; }
    }

    public ReservedRecord Signature {
        get { return aiuy; }
        set { aiuy = value; }
    }

    public VersionedRecord Extension {
        get { return aiuz; }
        set { aiuz = value; }
    }

    public MetricsBlock Metadata {
        get { return aiva; }
        set { aiva = value; }
    }

    public TrailerBlock Summary {
        get { return aivb; }
        set { aivb = value; }
    }

    /// <summary>
    /// Builds a new flags value on each call. Read matches the stream against it before anything
    /// else, and Write derives the header from it, so both directions share these values.
    /// </summary>
    public static ActionFlags CreateDefault() {
        ActionFlags a = new ActionFlags();
        a.uww(15);
        a.uwu((short)0);
        a.uwu(61444);
        return a;
    }

    /// <summary>
    /// Each optional part is created and read only when ActionFlags.uwt matches that part's default
    /// header against the reader. On no match the property keeps whatever value it had before, so a
    /// reused instance can carry parts from an earlier read.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader) {
        if (!ActionFlags.uwt(CreateDefault(), reader)) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        Header.__n5feceb66ffc86f38d952786c(reader);

        if (ActionFlags.uwt(EntryList.adij(), reader)) {
            Entries = new EntryList();
            Entries.__n5feceb66ffc86f38d952786c(reader);
        }

        Index.__n5feceb66ffc86f38d952786c(reader);

        // Footer is not gated by its own header test but by the state of the Index just read.
        if (Index.agzs() && !Index.agzp()) {
            Footer = new FooterBlock();
            Footer.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(PaddingBlock.CreateDefault(), reader)) {
            Padding = new PaddingBlock();
            Padding.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(MetricsBlock.pxv(), reader)) {
            Metrics = new MetricsBlock();
            Metrics.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(TrailerBlock.hus(), reader)) {
            Trailer = new TrailerBlock();
            Trailer.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(ReservedBlock.uxp(), reader)) {
            Reserved = new ReservedBlock();
            Reserved.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(DirectoryBlock.adiu(), reader)) {
            Directory = new DirectoryBlock();
            Directory.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(ReservedRecord.CreateReservedHeader(), reader)) {
            Signature = new ReservedRecord();
            Signature.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(VersionedRecord.CreateVersionedHeader(), reader)) {
            Extension = new VersionedRecord();
            Extension.__n5feceb66ffc86f38d952786c(reader);
        }

        // Metadata uses the same test as Metrics, and Summary the same as Trailer, so the order of
        // the checks decides which property a matching block lands in: the first match fills
        // Metrics or Trailer, a later one Metadata or Summary.
        if (ActionFlags.uwt(MetricsBlock.pxv(), reader)) {
            Metadata = new MetricsBlock();
            Metadata.__n5feceb66ffc86f38d952786c(reader);
        }

        if (ActionFlags.uwt(TrailerBlock.hus(), reader)) {
            Summary = new TrailerBlock();
            Summary.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void Write(System.IO.BinaryWriter writer) {
        // Header is replaced with a fresh value from CreateDefault on every write, discarding any
        // header read earlier.
        Header = CreateDefault().uwu();
        long start = writer.BaseStream.Position;
        Header.__n06de973bb45531d52cdbd483(writer);

        if (Entries != null) {
            Entries.__n06de973bb45531d52cdbd483(writer);
        }
        Index.__n06de973bb45531d52cdbd483(writer);
        // Footer is written whenever it is non-null, without the Index test that Read applies, so
        // it must be kept in step with Index for the output to read back.
        if (Footer != null) {
            Footer.__n06de973bb45531d52cdbd483(writer);
        }
        if (Padding != null) {
            Padding.__n06de973bb45531d52cdbd483(writer);
        }
        if (Metrics != null) {
            Metrics.__n06de973bb45531d52cdbd483(writer);
        }
        if (Trailer != null) {
            Trailer.__n06de973bb45531d52cdbd483(writer);
        }
        if (Reserved != null) {
            Reserved.__n06de973bb45531d52cdbd483(writer);
        }
        if (Directory != null) {
            Directory.__n06de973bb45531d52cdbd483(writer);
        }
        if (Signature != null) {
            Signature.__n06de973bb45531d52cdbd483(writer);
        }
        if (Extension != null) {
            Extension.__n06de973bb45531d52cdbd483(writer);
        }
        if (Metadata != null) {
            Metadata.__n06de973bb45531d52cdbd483(writer);
        }
        if (Summary != null) {
            Summary.__n06de973bb45531d52cdbd483(writer);
        }

        // Back-patches the header after all parts are written. The span from start to end minus 8
        // is stored in the header, which is then rewritten at start before the position is
        // restored; for example, start 100 and end 180 give 72. The stream must be seekable, and
        // the header must write the same number of bytes both times or it overwrites the part that
        // follows it.
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        Header.xek(end - start - 8L);
        Header.__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = end;
    }
}
