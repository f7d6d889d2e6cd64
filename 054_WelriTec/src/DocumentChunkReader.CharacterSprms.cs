// The chunk reader's accessors under the names the .doc text import (SubdocumentWriters) and CompoundDocumentFile call them by.
using System;

internal abstract partial class DocumentChunkReader
{
	// The text of the current chunk.
	internal string __nef2d127de37b942baad06145()
	{
		return this.ChunkText;
	}

	// Replaces the text of the current chunk (a footnote marker taken off its start).
	internal void __n5feceb66ffc86f38d952786c(string text)
	{
		this.ChunkText = text;
	}

	// The kind of the current chunk.
	internal WelriTec.Core.WordChunkType __n4e07408562bedb8b60ce05c1()
	{
		return this.ChunkType;
	}

	// The kind of the chunk at a stream position.
	internal WelriTec.Core.WordChunkType __nd4735e3a265e16eee03f5971(long position)
	{
		return this.GetChunkTypeAt(position);
	}

	// The character position of the reader in the main text.
	internal int __nd029fa3a95e174a19934857f()
	{
		return this.CurrentCp;
	}

	// The first and the end character position of the current chunk.
	internal int jtp()
	{
		return this.StartCp;
	}

	internal int jtq()
	{
		return this.EndCp;
	}

	// The sprms of the current run's character properties (its CHPX); null before the first run.
	internal PropertyCollection CharacterSprms()
	{
		PropertySet2 entry = this.PieceDescriptors != null ? this.PieceDescriptors.GetCurrentEntry() : null;
		return entry != null ? entry.Buffer : null;
	}

	/// <summary>
	/// Reads the next chunk and returns its kind; the subdocument readers and the file reader override it (the last
	/// note of a note story reports the document end).
	/// </summary>
	public virtual WelriTec.Core.WordChunkType NextChunk()
	{
		return this.Kind();
	}

	/// <summary>
	/// The style sheet the reader reads styles by (the .doc text import walks its styles).
	/// </summary>
	internal Spire.CompoundFile.Doc.StyleSheet2 __n6b86b273ff34fce19d6b804e()
	{
		return this.Owner;
	}
}
