/// <summary>
/// Holds an entry list plus six long values and moves them to and from a binary stream through two
/// agnb overrides. The reading override takes the fields in the same order the writing override
/// emits them: entries first, then Value1 through Value6. Both overrides must change together or
/// saved data stops lining up.
/// </summary>
internal class SaveRecord : RecordBase {
    private EntryList entries;
    private long value1;
    private long value2;
    private long value3;
    private long value4;
    private long value5;
    private long value6;

    internal EntryList Entries {
        get { return entries; }
    }

    public long Value1 {
        get { return value1; }
        set { value1 = value; }
    }

    public long Value2 {
        get { return value2; }
        set { value2 = value; }
    }

    public long Value3 {
        get { return value3; }
        set { value3 = value; }
    }

    public long Value4 {
        get { return value4; }
        set { value4 = value; }
    }

    public long Value5 {
        get { return value5; }
        set { value5 = value; }
    }

    public long Value6 {
        get { return value6; }
        set { value6 = value; }
    }

    /// <summary>
    /// The entry list is created only here and has no setter, so Entries is never null and loading
    /// goes into this same instance.
    /// </summary>
    public SaveRecord() {
        entries = new EntryList();
    }

    protected override void agnb(System.IO.BinaryReader reader) {
        Entries.__n5feceb66ffc86f38d952786c(reader);
        // Each value takes one hwh call in sequence, so inserting, removing or reordering a value
        // shifts every value read after it.
        Value1 = BinaryHelper.hwh(reader);
        Value2 = BinaryHelper.hwh(reader);
        Value3 = BinaryHelper.hwh(reader);
        Value4 = BinaryHelper.hwh(reader);
        Value5 = BinaryHelper.hwh(reader);
        Value6 = BinaryHelper.hwh(reader);
    }
    
    protected override void agnb(System.IO.BinaryWriter writer) {
        Entries.__n06de973bb45531d52cdbd483(writer);
        BinaryHelper.hwg(writer, Value1);
        BinaryHelper.hwg(writer, Value2);
        BinaryHelper.hwg(writer, Value3);
        BinaryHelper.hwg(writer, Value4);
        BinaryHelper.hwg(writer, Value5);
        BinaryHelper.hwg(writer, Value6);
    }
}
