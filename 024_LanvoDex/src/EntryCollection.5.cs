internal partial class EntryCollection : Node {
    public System.Collections.ArrayList Items {
        get {
            return vko;
        }
        set {
            vko = value;
        }
    }
    /// <summary>
    /// Reads a length prefix through BinaryHelper.hxi and then reads SprmRecord objects until the
    /// stream position reaches the start position plus that length, so the prefix bounds the number
    /// of records. Records are appended to Items without clearing it first. The loop tests the
    /// position only between records, so a record that reads past the end still completes.
    /// </summary>
    protected override void ReadData(System.IO.BinaryReader reader) {
        int length = BinaryHelper.hxi(reader);
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end) {
            SprmRecord record = new SprmRecord();
            record.__n5feceb66ffc86f38d952786c(reader);
            Items.Add(record);
        }
    }
    /// <summary>
    /// Sums every record's ComputeSize and writes that total before any record, so the prefix comes
    /// first just as ReadData expects. This needs two passes over Items.
    /// </summary>
    protected override void WriteData(System.IO.BinaryWriter writer) {
        int size = 0;
        foreach (SprmRecord record in Items) {
            size += record.ComputeSize();
        }
        BinaryHelper.hxg(writer, size);
        foreach (SprmRecord record in Items) {
            record.__n06de973bb45531d52cdbd483(writer);
        }
    }
    /// <summary>
    /// Compares element by element in order, so two collections holding the same records in a
    /// different order are not equal.
    /// </summary>
    public override bool Equals2(object obj) {
        EntryCollection other = obj as EntryCollection;
        if (other == null) {
            return false;
        }
        if (Items.Count != other.Items.Count) {
            return false;
        }
        for (int index = 0; index < Items.Count; index++) {
            if (!Items[index].Equals(other.Items[index])) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Items must be non-null before ReadData runs, because ReadData only calls Add on it.
    /// </summary>
    public EntryCollection() {
        vko = new System.Collections.ArrayList();
    }
}
