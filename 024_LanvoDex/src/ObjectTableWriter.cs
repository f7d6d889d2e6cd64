/// <summary>
/// Collects named byte blocks and writes a header, then a directory with one record per entry, then
/// each entry's data padded by AlignToFourBytes. WriteEntries seeks back and forth between the
/// directory and the data area, so the stream must support seeking; ToBytes supplies a MemoryStream
/// for this. Entries are written in the order SortedNameList enumerates them.
/// </summary>
internal class ObjectTableWriter
{
      private readonly int version;
      private readonly SortedNameList tables;
      public ObjectTableWriter(int version)
      {
            this.version = version;
            this.tables = new SortedNameList(true);
      }
      public void AddEntry(string name, byte[] data)
      {
            this.tables.Add(name, data);
      }
      public byte[] ToBytes()
      {
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            byte[] result;
            try
            {
                  this.WriteEntries(memoryStream);
                  result = memoryStream.ToArray();
            }
            finally
            {
                  if (memoryStream != null)
                  {
                        memoryStream.Dispose();
                  }
            }
            return result;
      }
      public void WriteEntries(System.IO.Stream stream)
      {
            ByteWriter writer = new ByteWriter(stream);
            FileHeader header = new FileHeader();
            header.Version = this.version;
            header.TableCount = (ushort)this.tables.Count;
            header.WriteTo(writer);
            // Reserves 16 bytes per directory record before the first data byte. With the header
            // ending at 12 and three entries, data starts at 60.
            uint offset = (uint)(stream.Position + (long)(16 * this.tables.Count));
            long position = stream.Position;
            System.Collections.IDictionaryEnumerator enumerator = this.tables.GetEnumerator();
            try
            {
                  while (enumerator.MoveNext())
                  {
                        System.Collections.DictionaryEntry current = (System.Collections.DictionaryEntry)enumerator.Current;
                        // Returns to the next free directory slot, because the previous iteration
                        // left the stream in the data area.
                        stream.Position = position;
                        byte[] value = (byte[])current.Value;
                        TableRecord record = new TableRecord();
                        record.Tag = (string)current.Key;
                        // Length is the unpadded data size and excludes alignment bytes.
                        record.Length = (uint)value.Length;
                        record.Offset = offset;
                        record.CheckSum = TableRecord.ComputeChecksum(value);
                        record.WriteTo(writer);
                        position = stream.Position;
                        stream.Position = (long)((ulong)offset);
                        writer.Write(value, 0, value.Length);
                        this.AlignToFourBytes(writer);
                        // The next entry's data starts where the aligned previous entry ended.
                        offset = (uint)stream.Position;
                  }
            }
            finally
            {
                  System.IDisposable disposable = enumerator as System.IDisposable;
                  if (disposable != null)
                  {
                        disposable.Dispose();
                  }
            }
      }
      private void AlignToFourBytes(ByteWriter writer)
      {
            GeneralUtils.AlignStreamPosition(writer.BaseStream(), 4);
      }
}
