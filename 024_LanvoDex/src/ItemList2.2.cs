/*
 * Holds an ordered list of PrlEntry items stored as a length-prefixed block: reading parses
 * entries until that byte count is consumed, and writing recomputes the count from the entries'
 * sizes.
 */
using System;
using System.Collections;
using System.IO;

internal class ItemList2 : RecordBase
{
    private ArrayList items;

    public ItemList2() {
        items = new ArrayList();
    }

    /// <summary>
    /// Returns the live list, so changes made by callers show up in later writes and comparisons.
    /// </summary>
    public ArrayList GetItems() {
        return items;
    }

    public void SetItems(ArrayList value) {
        items = value;
    }

    protected override void ReadItems(BinaryReader reader) {
        // Entries are parsed until the stream reaches start plus length; a length of 0 adds
        // nothing, and entries are appended to any already present.
        int length = BinaryHelper.iqj(reader);
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end) {
            PrlEntry entry = new PrlEntry();
            entry.__n5feceb66ffc86f38d952786c(reader);
            GetItems().Add(entry);
        }
    }

    protected override void WriteItems(BinaryWriter writer) {
        // The prefix is the sum of each entry's Size, so Size must match what the entry writes for
        // a reader to stop at the right place.
        int total = 0;
        foreach (PrlEntry entry in GetItems()) {
            total += entry.Size;
        }

        BinaryHelper.iqh(writer, total);

        foreach (PrlEntry entry in GetItems()) {
            entry.__n06de973bb45531d52cdbd483(writer);
        }
    }

    public override bool IsItemListEqual(object obj) {
        ItemList2 other = obj as ItemList2;
        if (other == null) {
            return false;
        }

        if (GetItems().Count != other.GetItems().Count) {
            return false;
        }

        // Equality is order-sensitive and uses each entry's Equals.
        for (int i = 0; i < GetItems().Count; i++) {
            if (!GetItems()[i].Equals(other.GetItems()[i])) {
                return false;
            }
        }

        return true;
    }
}
