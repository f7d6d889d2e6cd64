/*
 * Writes named byte blobs into one package through BigEndianWriter. The layout is a SearchHeader
 * with the magic and entry count, then a table of per-entry records, then each blob's data.
 * WriteEntries seeks back and forth, writing one table record and then that entry's data further
 * on, so the output stream must be seekable; ToBytes supplies a MemoryStream.
 */
using System;

internal class PackageWriter
{
  private readonly int magic;
  private readonly EntryTable2 entries;

  public PackageWriter(int magic)
  {
    this.magic = magic;
    this.entries = new EntryTable2(true);
  }

  public void AddEntry(string name, byte[] data)
  {
    this.entries.Add((object) name, (object) data);
  }

  public byte[] ToBytes()
  {
    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
    {
      this.WriteEntries((System.IO.Stream) memoryStream);
      return memoryStream.ToArray();
    }
  }

  public void WriteEntries(System.IO.Stream output)
  {
    BigEndianWriter writer = new BigEndianWriter(output);
    SearchHeader header = new SearchHeader();
    header.Magic = this.magic;
    header.Count = (ushort) this.entries.Count;
    header.Write(writer);
    // Data starts right after the table, which assumes each TableEntry record takes 16 bytes. For
    // example, with the header ending at 12 and 3 entries, the first blob goes at 60.
    uint num = (uint) (output.Position + (long) (16 * this.entries.Count));
    long position = output.Position;
    System.Collections.IDictionaryEnumerator enumerator = this.entries.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        System.Collections.DictionaryEntry dictionaryEntry = (System.Collections.DictionaryEntry) enumerator.Current;
        // Go back to the next free table slot before writing the record, then jump to num to write
        // the data. num is updated after padding, so the next blob follows this one.
        output.Position = position;
        byte[] objData = (byte[]) dictionaryEntry.Value;
        new TableEntry()
        {
          allp = (string) dictionaryEntry.Key,
          alln = (uint) objData.Length,
          allo = num,
          allm = TableEntry.allq(objData)
        }.allq(writer);
        position = output.Position;
        output.Position = (long) num;
        writer.WriteBytes(objData, 0, objData.Length);
        this.PadStream(writer);
        num = (uint) output.Position;
      }
    }
    finally
    {
      System.IDisposable disposable = enumerator as System.IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
  }

  private void PadStream(BigEndianWriter writer)
  {
    Guard.abpm(writer.BaseStream, 4);
  }
}
