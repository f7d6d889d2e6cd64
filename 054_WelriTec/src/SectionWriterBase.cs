/*
 * Packs appended rows into chunks built by a subclass's node factory and writes them out in
 * 512-byte pages. Flush tries the current factory; if it refuses, Flush commits that chunk and
 * retries once with a fresh factory, throwing if that also refuses. Serialize commits the final
 * chunk, writes every chunk and returns a table mapping each chunk's range to its starting page.
 */
using System;
using System.Collections;
using System.IO;

internal
	abstract
	class SectionWriterBase
{
	internal SectionWriterBase()
	{
		Factory = CreateFactory();
	}

	/// <summary>
	/// 追加数据
	/// </summary>
	/// <param name="top">追加条目的索引位置</param>
	/// <param name="count">要追加的数据长度</param>
	/// <param name="key">追加的键</param>
	internal
		void Flush(int top, int count, RowKey key)
	{
		if (!Factory.TryAppend(top, count, key))
		{
			CommitChunk();

			Factory = CreateFactory();

			if (!Factory.TryAppend(top, count, key))
				throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 18));
		}
	}

	/// <summary>
	/// 把所有块写入流，每块起始页号按 512 字节计算
	/// </summary>
	/// <param name="stream">目标流</param>
	/// <returns>页号表</returns>
	internal
		RecordTable Serialize(Stream stream)
	{
		CommitChunk();

		RecordTable table = new RecordTable(4);

		for (int index = 0;
			index < Chunks.Count;
			index++)
		{
			Chunk chunk = Chunks[index] as Chunk;
			// The page is the byte position divided by 512; e.g. position 1536 gives page 3.
			int page = (int)stream.Position / 512;

			stream.Write(chunk.GetBytes(), 0, chunk.GetBytes().Length);

			table.InsertOrAppend(chunk.GetRange().Start,
			          chunk.GetRange().End,
			          new IntegerRecord(page));
		}

		return table;
	}
	internal NodeFactory Factory;
	protected abstract NodeFactory CreateFactory();
	internal ArrayList Chunks = new ArrayList();

	private
		void CommitChunk()
	{
		Chunk chunk = Factory.Complete();

		Chunks.Add(chunk);

		// Factory stays null until it is recreated, so Flush cannot follow Serialize.
		Factory = null;
	}
}
