/*
 * Stores a list of blocks in a fixed 512-byte area. The area starts with count+1 uint offsets,
 * then holds one position byte per block, and packs the block data downward from the end. Load
 * parses that layout out of a BlockBuffer. Serialize rebuilds it into a new BlockBuffer, and
 * SaveTo writes it straight to a stream, sharing one data copy among blocks that match a later
 * block. Call Allocate, or build through the loading constructor, before any write or count
 * method, since those read the offsets and blocks arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal class BlockTable : EscherRecordBase
	{
		private const int BlockHeaderSize = 4;

		/// <summary>
		/// Holds one entry more than there are blocks, copied as raw bytes to and from the start of
		/// the area.
		/// </summary>
		private uint[] offsets;

		private Block[] blocks;

		internal BlockTable() {
		}

		internal BlockTable(BlockBuffer buffer) {
			this.Load(buffer);
		}

		internal uint[] GetOffsets() {
			return this.offsets;
		}

		internal Block[] GetBlocks() {
			return this.blocks;
		}

		internal int GetBlockCount() {
			return this.blocks.Length;
		}

		internal void Allocate(int size) {
			if (size < 0) {
				throw new ArgumentOutOfRangeException("size");
			}
			// Asking for the current size keeps the existing blocks and offsets. Any other size
			// discards both and creates fresh empty blocks.
			if (this.blocks != null && size == this.blocks.Length) {
				return;
			}
			this.blocks = new Block[size];
			for (int i = 0; i < size; i++) {
				this.blocks[i] = new Block();
			}
			this.offsets = new uint[size + 1];
		}

		internal override int GetSerializedSize() {
			return 512;
		}

		private void Load(BlockBuffer buffer) {
			byte[] data = buffer.GetData();
			this.offsets = new uint[buffer.GetCount() + 1];
			byte[] positions = new byte[buffer.GetCount()];
			// With 3 blocks this is 16 bytes, so the position bytes run from byte 16 to byte 18.
			int offsetsSize = (buffer.GetCount() + 1) * 4;
			Buffer.BlockCopy(data, 0, this.offsets, 0, offsetsSize);
			Array.Copy(data, offsetsSize, positions, 0, buffer.GetCount());
			this.blocks = new Block[buffer.GetCount()];
			for (int i = 0; i < buffer.GetCount(); i++) {
				// Position bytes count two-byte units, so a stored 100 means the block starts at
				// byte 200.
				int position = positions[i] * 2;
				this.blocks[i] = new Block(data, position);
			}
		}

		private BlockBuffer Serialize() {
			BlockBuffer buffer = new BlockBuffer();
			int count = this.GetBlockCount();
			int total = 0;
			buffer.SetCount((byte)count);
			int offsetsSize = (count + 1) * 4;
			Buffer.BlockCopy(this.offsets, 0, buffer.GetData(), 0, offsetsSize);
			byte[] positions = new byte[count];
			// Blocks are placed from the last index down, each ending where the previous one
			// starts. Each start is rounded down to even so that start/2 fits in a byte; a 10-byte
			// block from 511 starts at 500 and stores 250.
			int position = 511;
			for (int i = count - 1; i >= 0; i--) {
				if (this.blocks[i] == null) {
					continue;
				}
				int size = this.blocks[i].GetSerializedSize();
				int start = position - size;
				if (start % 2 != 0) {
					start--;
				}
				position = start;
				positions[i] = (byte)(position / 2);
				this.blocks[i].WriteBuffer(buffer.GetData(), position);
				// Each block costs its data, 4 bytes of offset entry and 1 position byte.
				total += size + 4 + 1;
			}
			if (total > 512) {
				throw new Exception("Signature block buffer too small: " + total.ToString());
			}
			// The lowest block start must not fall inside the offset entries and position bytes
			// that precede the data.
			if (position < offsetsSize + positions.Length) {
				throw new Exception("Block data overlaps offset table at " + position.ToString() + ", offsets " + offsetsSize + ", end " + (offsetsSize + positions.Length).ToString());
			}
			positions.CopyTo(buffer.GetData(), offsetsSize);
			return buffer;
		}

		internal override int WriteBuffer(byte[] buffer, int offset) {
			BlockBuffer data = this.Serialize();
			return data.WriteBuffer(buffer, offset);
		}

		internal int SaveTo(BinaryWriter writer, Stream outStream) {
			long start = outStream.Position;
			Dictionary<int, byte> written = new Dictionary<int, byte>();
			int count = this.GetBlockCount();
			int total = 0;
			int offsetsSize = (count + 1) * 4;
			byte[] offsetBytes = new byte[offsetsSize];
			Buffer.BlockCopy(this.offsets, 0, offsetBytes, 0, offsetsSize);
			outStream.Write(offsetBytes, 0, offsetBytes.Length);
			byte[] positions = new byte[count];
			int position = 511;
			for (int i = count - 1; i >= 0; i--) {
				int same = -1;
				// A block equal to a later, already written block gets that block's position byte
				// and no data of its own. The written dictionary only holds blocks whose data was
				// placed.
				if (i < count - 1 && this.TryFindBlock(i, out same)) {
					positions[i] = written[same];
					continue;
				}
				if (this.blocks[i] == null) {
					continue;
				}
				int size = this.blocks[i].GetSerializedSize();
				int blockStart = position - size;
				if (blockStart % 2 != 0) {
					blockStart--;
				}
				position = blockStart;
				positions[i] = (byte)(position / 2);
				written.Add(i, positions[i]);
				// Positions are relative to where the table began in the stream.
				outStream.Position = start + position;
				this.blocks[i].SaveTo(writer, outStream, size);
				total += size + 4 + 1;
			}
			if (total > 512) {
				throw new Exception("Signature block buffer too small: " + total.ToString());
			}
			long end = outStream.Position;
			// Position bytes are filled in after all blocks are placed, in the slot right after
			// the offsets.
			outStream.Position = start + offsetsSize;
			outStream.Write(positions, 0, positions.Length);
			if (end > start + 511L) {
				throw new Exception("Block data exceeds the table size.");
			}
			outStream.Position = start + 511L;
			// The block count occupies byte 511, which is why packing starts below it. The return
			// value is the absolute stream position just past the 512-byte area.
			outStream.WriteByte((byte)count);
			return (int)outStream.Position;
		}

		/// <summary>
		/// Compares the block at index only with later indices, from the last one down. Match is
		/// meaningful only when the result is true.
		/// </summary>
		internal bool TryFindBlock(int index, out int match) {
			Block block = this.blocks[index];
			bool found = false;
			match = -1;
			for (int i = this.blocks.Length - 1; i > index; i--) {
				match = i;
				found = block.IsSameAs(this.blocks[i]);
				if (found) {
					break;
				}
			}
			return found;
		}
	}
