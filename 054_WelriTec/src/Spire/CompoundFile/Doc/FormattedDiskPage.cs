/*
 * Converts a 512-byte page between a SectorBuffer and three parallel arrays: count+1 uint offsets,
 * the ChunkHeader entries in eeb and the RecordChunk objects. Read takes the count from
 * buffer.pyp() and lays the page out as the offsets first, then one 13-byte header each, then each
 * chunk at twice its header's ipw() value. ToBuffer and WriteTo reverse this, feeding each header
 * a byte counter through ipx before using ipw() to place its chunk. Either Read or Allocate must
 * run first, since the writers dereference offsets.
 */
using System.IO;
using System;

namespace Spire.CompoundFile.Doc
{
	[CLSCompliant(false)]
  internal class FormattedDiskPage: BinaryHelper
  {
    private const int OffsetSize = 4;
    private const int HeaderSize = 13;
    private uint[] offsets;
    private RecordChunk[] chunks;
    [System.Runtime.CompilerServices.SpecialName]
    internal uint[] Offsets()
    {
      return offsets;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChunkHeader[] Headers()
    {
      return eeb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RecordChunk[] Chunks()
    {
      return chunks;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int ChunkCount()
    {
      // A page that has never been read or allocated reports zero chunks instead of throwing.
      if (chunks == null)
        return 0;
      return (int)chunks.Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Allocate(int count)
    {
      // An unchanged count returns early and keeps the existing arrays; any other count discards
      // all three and creates empty ones, with offsets one longer than the others (zero gives an
      // offsets array of length 1).
      if (ChunkCount() == count)
        return;
      if (count < 0)
        throw new ArgumentOutOfRangeException("numPages");
      chunks = new RecordChunk[count];
      offsets = new uint[count + 1];
      eeb = new ChunkHeader[count];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int BlockSize()
    {
      return 512;
    }

    internal FormattedDiskPage()
    {
    }

    internal FormattedDiskPage(SectorBuffer buffer)
    {
      Read(buffer);
    }

    private void Read(SectorBuffer buffer)
    {
      byte[] bytes = buffer.pyo();
      offsets = new uint[buffer.pyp() + 1];
      // With three chunks this is 4 * 4 = 16 bytes, so the headers start at 16, 29 and 42.
      int offsets_buffer_size = (((int)buffer.pyp()) + 1) * 4;
      // BlockCopy moves raw bytes, so the offsets are read in the machine's byte order.
      System.Buffer.BlockCopy((Array)bytes, 0, (Array)offsets, 0, offsets_buffer_size);
      chunks = new RecordChunk[(int)buffer.pyp()];
      eeb = new ChunkHeader[(int)buffer.pyp()];
      int ecb_buffer_pos = offsets_buffer_size;
      int header_index = 0;
      for (; header_index < buffer.pyp(); ++header_index)
      {
        eeb[header_index] = new ChunkHeader();
        eeb[header_index].__n5feceb66ffc86f38d952786c(bytes, ecb_buffer_pos);
        ecb_buffer_pos += HeaderSize;
      }

      int chunk_index = 0;
      for (; chunk_index < buffer.pyp(); ++chunk_index)
      {
        // Chunk positions come from each header's ipw() value times two, not from where the
        // headers end.
        ecb_buffer_pos = eeb[chunk_index].ipw() * 2;
        chunks[chunk_index] = new RecordChunk();
        chunks[chunk_index].mkp(bytes, ecb_buffer_pos);
      }
    }

    internal SectorBuffer ToBuffer()
    {
      SectorBuffer return_value = new SectorBuffer();
      int num_pages = ChunkCount();
      int fcMac_array_buffer_size = ((int)this.offsets.Length) * 4;
      return_value.pyq((byte)num_pages);
      System.Buffer.BlockCopy((Array)this.offsets, 0, (Array)return_value.pyo(), 0, fcMac_array_buffer_size);
      int rgb_pn_buffer_pos = fcMac_array_buffer_size;
      // The counter starts at 0xff and drops by half of each chunk's __n7902699be42c8a8e46fbbb45()
      // value. A value of 20 gives 255 - 10 = 245, and the byte wraps modulo 256 in an unchecked
      // context.
      byte phe_data_buffer_fc_offset_adjustment = 0xff;
      int chunk_index = 0;
      for (; chunk_index < num_pages; ++chunk_index)
      {
        // A null chunk is skipped without advancing the header position, so the next header takes
        // its slot.
        if (this.chunks[chunk_index] == null)
          continue;
        phe_data_buffer_fc_offset_adjustment -= (byte)(this.chunks[chunk_index].__n7902699be42c8a8e46fbbb45() / 2);

        if (this.eeb[chunk_index] == null)
          this.eeb[chunk_index] = new ChunkHeader();
        ChunkHeader header = this.eeb[chunk_index];
        header.ipx(phe_data_buffer_fc_offset_adjustment);
        header.__n38b2d03f3256502b1e9db02b(return_value.pyo(), rgb_pn_buffer_pos);
        rgb_pn_buffer_pos += HeaderSize;
        this.chunks[chunk_index].dvw(return_value.pyo(), header.ipw() * 2);
      }
      return return_value;
    }

    internal override int CopyTo(byte[] buffer, int offset)
    {
      if (buffer == null)
        throw new ArgumentNullException("b");
      if (offset < 0)
        throw new ArgumentOutOfRangeException("index");
      // With a 1024-byte buffer, an offset of 600 needs 1112 bytes and throws.
      if (!(offset + 512 <= buffer.Length))
        throw new ArgumentOutOfRangeException("index");
      this.ToBuffer().__n38b2d03f3256502b1e9db02b(buffer, offset);
      return 512;
    }

    internal void WriteTo(BinaryWriter writer, Stream stream)
    {
      // Every write is placed relative to this start, and writer must target this same stream,
      // because the positions are set on the stream while the bytes go through writer.
      long phe_data_file_offset = stream.Position;
      int num_pages = ChunkCount();
      int fcMac_array_buffer_size = ((int)this.offsets.Length) * 4;
      int fcMac_array_index = 0;
      int fcMac_array_length = this.offsets.Length;
      for (; fcMac_array_index < fcMac_array_length; ++fcMac_array_index)
        writer.Write(this.offsets[fcMac_array_index]);

      int rgb_pn_buffer_pos = fcMac_array_buffer_size;
      byte phe_data_buffer_fc_offset_adjustment = 0xff;
      int chunk_index = 0;
      for (; chunk_index < num_pages; ++chunk_index)
      {
        if (this.chunks[chunk_index] == null)
          continue;
        phe_data_buffer_fc_offset_adjustment -= (byte)(this.chunks[chunk_index].__n7902699be42c8a8e46fbbb45() / 2);
 
        if (this.eeb[chunk_index] == null)
          this.eeb[chunk_index] = new ChunkHeader();
        ChunkHeader header = this.eeb[chunk_index];
        header.ipx(phe_data_buffer_fc_offset_adjustment);
        stream.Position = phe_data_file_offset + rgb_pn_buffer_pos;
        header.ipx(writer);
        rgb_pn_buffer_pos += HeaderSize;
        stream.Position = phe_data_file_offset + header.ipw() * 2;
        this.chunks[chunk_index].mko(writer, stream);
      }
      // The count goes in the page's last byte, at offset 511. Casting to byte truncates any count
      // above 255.
      stream.Position = phe_data_file_offset + 511;
      stream.WriteByte((byte)num_pages);
    }
  }
}
