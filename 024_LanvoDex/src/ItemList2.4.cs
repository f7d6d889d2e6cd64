/// <summary>
/// Holds an ordered list of ItemData records, serialized as a length prefix followed by each item's
/// own encoding. Writing sums every item's acsq() into the prefix, and reading treats that prefix
/// as a byte count, so acsq must equal the bytes an item writes or reading ends in the wrong place.
/// Equals2 compares the two lists item by item, in order.
/// </summary>
internal class ItemList2 : SerializableRecord {
    private System.Collections.ArrayList items;

    public System.Collections.ArrayList Items {
        get { return items; }
        set { items = value; }
    }
    protected override void ReadItems(System.IO.BinaryReader reader) {
        int length;
        length = BinaryHelper.fnz(reader);
        long end;
        end = reader.BaseStream.Position + length;
        // Reading stops once the position reaches or passes the end, and items are appended to
        // whatever Items already holds.
        while (reader.BaseStream.Position < end) {
            ItemData item;
            item = new ItemData();
            item.__n19581e27de7ced00ff1ce50b(reader);
            Items.Add(item);
        }
    }
    protected override void WriteItems(System.IO.BinaryWriter writer) {
        int total = 0;
        foreach (ItemData item in Items) {
            total += item.acsq();
        }
        BinaryHelper.fnx(writer, total);
        foreach (ItemData item in Items) {
            item.__n19581e27de7ced00ff1ce50b(writer);
        }
    }
    public override bool Equals2(object obj) {
        ItemList2 other;
        other = obj as ItemList2;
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
    public ItemList2() {
        items = new System.Collections.ArrayList();
    }
}
