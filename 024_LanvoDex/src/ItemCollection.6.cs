/*
 * Keeps an ordered list of Sprm items and moves it to and from a binary stream as a length prefix
 * followed by each item's own encoding. The prefix is a total byte count, not an item count, and
 * Equals2 compares two collections item by item.
 */
using System;
using System.Collections;
using System.IO;

internal partial class ItemCollection : RecordBase {
    public ItemCollection() : base() {
        vqx = new ArrayList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList get_Items() {
        return (vqx);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Items(ArrayList value) {
        vqx = value;
    }

    /// <summary>
    /// Items are appended to whatever the list already holds, and reading stops once the position
    /// reaches or passes the start plus the prefix, so a zero prefix adds nothing.
    /// </summary>
    protected override void ReadItems(BinaryReader reader) {
        int length = BinaryIO.iec(reader);
        long end = (reader.BaseStream.Position + length);
        while ((reader.BaseStream.Position < end)) {
            Sprm item = new Sprm();
            item.__n5feceb66ffc86f38d952786c(reader);
            get_Items().Add(item);
        }
    }

    /// <summary>
    /// The prefix must equal the sum of item sizes, or the reader's loop ends in the wrong place.
    /// </summary>
    protected override void WriteItems(BinaryWriter writer) {
        int length = 0;
        foreach (Sprm item in get_Items()) {
            length += item.Size();
        }
        BinaryIO.iea(writer, length);
        foreach (Sprm item in get_Items()) {
            item.__n06de973bb45531d52cdbd483(writer);
        }
    }

    /// <summary>
    /// Equal only for another ItemCollection with the same count and pairwise equal items in order;
    /// two empty lists match, and null or other types give false.
    /// </summary>
    public override bool Equals2(object other) {
        ItemCollection collection = other as ItemCollection;
        if (collection != null) {
            if ((get_Items().Count == collection.get_Items().Count)) {
                for (int i = 0; (i < get_Items().Count); i++) {
                    if ((get_Items()[i].Equals(collection.get_Items()[i]) == false)) {
                        return (false);
                    }
                }
                return (true);
            }
        }
        return (false);
    }
}
