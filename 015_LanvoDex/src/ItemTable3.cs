/*
 * Reads and writes a record made of a header followed by a counted list of ActionDispatcher2
 * entries. ReadFrom checks a fixed signature built by CreateDefault before reading, and WriteTo
 * writes the header twice so the header's offset can hold the byte length that follows.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.IO;

internal partial class ItemTable3
{
    private ArrayList entries;

    public ItemTable3()
    {
        this.header = new DrawingRecordHeader();
        this.entries = new ArrayList();
    }

    public static ValueStore CreateDefault()
    {
        ValueStore store = new ValueStore();
        // These two values make up the signature that ReadFrom requires and WriteTo writes.
        store.ReplaceExtraShort(15);
        store.ReplaceInt(0xf005);
        return store;
    }

    public void ReadFrom(BinaryReader reader)
    {
        // A mismatched signature throws before anything is read into Header or Entries.
        if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.b("", 10));
        }
        this.Header.Read(reader);
        // Entries read here are added to any entries already in the list; the list is not cleared
        // first.
        for (int i = 0; i < this.Header.Category; i++)
        {
            ActionDispatcher2 item = new ActionDispatcher2();
            item.Read(reader);
            this.Entries.Add(item);
        }
    }

    public void WriteTo(BinaryWriter writer)
    {
        this.Header = CreateDefault().BuildValueRecord();
        // The cast to short means a count above 32767 cannot be stored as is.
        this.Header.Category = (short) this.Entries.Count;
        long position = writer.BaseStream.Position;
        // First write reserves space; its Offset is corrected after the entries are written.
        this.Header.Write(writer);
        // foreach casts every item to ActionDispatcher2, so any other item type throws
        // InvalidCastException.
        foreach (ActionDispatcher2 entry in this.Entries)
        {
            entry.Write(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = position;
        // For a header written at 100 and entries ending at 160, Offset is 160 − 100 − 8 = 52.
        // Seeking back requires a seekable stream.
        this.Header.Offset = end - position - 8L;
        this.Header.Write(writer);
        writer.BaseStream.Position = end;
    }

    public DrawingRecordHeader Header
    {
        get { return this.header; }
        set { this.header = value; }
    }

    public ArrayList Entries => 
        this.entries;
}
