/*
 * Writes a record that carries a pair of row numbers. Each write method first emits a record
 * header through BiffUtility using the fixed code 61450 and the token's Tag, Flags and
 * PayloadSize. It then emits the bytes that RangeHeader.cho produces from the two rows. The size
 * method adds the RangeHeader and RecordHeader2 sizes. FirstRow and LastRow may change at any
 * time; writes read them at call time.
 */
using System;
using System.Runtime.InteropServices;

internal partial class AreaToken: Record
{
	
	private partial struct RangeHeader
	{
		
		/// <summary>
		/// The ushort rows are widened to uint here, so each row takes four bytes in the written
		/// payload.
		/// </summary>
		public uint start;
		
		public uint end;

		[DllImport("kernel32", EntryPoint = "CopyMemory")]
		private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

		/// <summary>
		/// Measured with sizeof, so it tracks the struct's layout if fields are added.
		/// </summary>
		public static unsafe int ByteSize
		{
			get
			{
				return sizeof(RangeHeader);
			}
		}
	}
	
	private ushort firstRow;
	
	private ushort lastRow;
	
	public AreaToken(ushort tag, ushort flags, ushort firstRow, ushort lastRow) : base(tag, flags)
	{
		this.firstRow = firstRow;
		this.lastRow = lastRow;
	}
	
	public override void __n5feceb66ffc86f38d952786c(ChunkedStream stream)
	{
		RangeHeader header;
		header.start = firstRow;
		header.end = lastRow;
		// The header has to come before the payload, because readers of the stream expect the
		// header to describe the bytes that follow.
		BiffUtility.WriteRecord(61450, Tag, Flags, PayloadSize, stream);
		byte[] array = RangeHeader.cho(header);
		stream.WriteChunk(array, PayloadSize);
	}
	
	public override void __n5feceb66ffc86f38d952786c(byte[] buffer, ref int offset)
	{
		RangeHeader header;
		header.start = firstRow;
		header.end = lastRow;
		BiffUtility.WriteRecordToBuffer(61450, Tag, Flags, PayloadSize, buffer, ref offset);
		byte[] bytes = RangeHeader.cho(header);
		Array.Copy(bytes, 0, buffer, offset, PayloadSize);
		// Moving offset past the payload lets the caller write the next record directly after this
		// one.
		offset = offset + PayloadSize;
	}
	
	public override unsafe int __n5feceb66ffc86f38d952786c()
	{
		return sizeof(RangeHeader) + sizeof(RecordHeader2);
	}

	public ushort FirstRow
	{
		get
		{
			return firstRow;
		}
		set
		{
			firstRow = value;
		}
	}

	public ushort LastRow
	{
		get
		{
			return lastRow;
		}
		set
		{
			lastRow = value;
		}
	}
}
