/*
 * Holds a list of raw byte chunks, a record store created on demand and a block table built at
 * construction, and adds up their sizes. The store and the block table both receive this instance
 * as their owner.
 */
using System;
using MellaRio.Core.Spreadsheet;

using System.IO;
using System.Collections;

class ChunkSet
{
	private WorkbookContext owner;

	private RecordCollection store;

	private BlockTable resolver;


	private ArrayList chunks;

	private NumberKind context;

	internal ChunkSet(WorkbookContext owner, NumberKind context)
	{
		this.owner = owner;
		resolver = new BlockTable(this);
		this.context = context;
	}

	/// <summary>
	/// Copies each chunk into a new array, so the two sets share no chunk bytes. The store is
	/// rebuilt with this set as its owner, while the owner, context and block table stay as they
	/// were.
	/// </summary>
	internal void CopyFrom(ChunkSet source)
	{
		byte[] array;
		byte[] array2;

		if (source.chunks != null)
		{
			chunks = new ArrayList();
			foreach (byte[] item in source.chunks)
			{
				array = item;
				array2 = new byte[array.Length];
				Array.Copy(array, 0, array2, 0, array.Length);
				chunks.Add(array2);
			}
		}
		else
		{
			chunks = null;
		}

		if (source.store != null)
		{
			store = new RecordCollection(this);
			store.CopyFrom(source.store);
			return;
		}

		store = null;
	}

	internal NumberKind Context()
	{
		return context;
	}

	internal RecordCollection EnsureStore()
	{
		if (store == null)
		{
			store = new RecordCollection(this);

		}
		return store;
	}

	internal RecordCollection Store()
	{
		return store;

	}

	internal BlockTable Resolver()
	{
		return resolver;
	}

	internal ChartWriter ResolveEntry(ShapeCollection shapes, ChunkSet chunkSet)
	{
		return Resolver().AllocateCursor(shapes, chunkSet);

	}

	internal int ResolveIndex(int index)
	{
		return Resolver().FindBlockEnd(index);

	}

	/// <summary>
	/// Creates the list on first use, unlike GetChunks, which can return null.
	/// </summary>
	internal ArrayList Chunks()
	{
		if (chunks == null)
		{
			chunks = new ArrayList();
		}
		return chunks;
	}

	internal ArrayList GetChunks()
	{
		return chunks;
	}

	/// <summary>
	/// Adds 8 and the block table size to the chunk bytes, or 50 when there are no chunks: a table
	/// size of 16 with chunks of 10 and 20 bytes gives 54, and no chunks gives 74.
	/// </summary>
	internal int TotalLength()
	{
		int length = 8 + Resolver().Size;

		if (chunks == null || chunks.Count == 0)
		{
			length += 50;
			return length;
		}

		foreach (byte[] chunk in chunks)
		{
			length += chunk.Length;
		}
		return length;
	}

	internal uint ComputeSize()
	{
		long num = TotalLength();
		// A missing or empty store adds nothing; otherwise it adds its byte size plus 8, and the
		// long sum is cast to uint.
		if (store != null && store.Count > 0)
		{
			num += store.ByteSize + 8u;

		}
		return (uint)num;
	}

	internal int LoadFrom(Stream stream)
	{
		return EnsureStore().LoadFromStream(stream) + 1;
	}

	internal WorkbookContext Owner()
	{
		return owner;
	}
}
