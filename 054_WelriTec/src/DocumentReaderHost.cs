/*
 * Builds and holds the reader objects for one compound storage: a FileInformationBlock, a
 * WordBinaryDocument on it, a ChunkReader on both, and an ImageStreamWriter over storage.dug().
 * The properties and the Get methods return these same instances. Release resets the binary
 * document and clears all four references.
 */
using System;
using System.Runtime.CompilerServices;
using WelriTec;

[CLSCompliant(false)]
internal class DocumentReaderHost
{
	internal FileInformationBlock Model
	{
		get { return this.fileInformationBlock; }
	}

	internal WordBinaryDocument Styles
	{
		get { return this.binaryDocument; }
	}

	internal ChunkReader Navigator
	{
		get { return this.chunkReader; }
	}

	internal ImageStreamWriter Parser
	{
		get { return this.imageStreamWriter; }
	}

	// The names the subdocument readers use: the piece-table navigator the cursors take, and the table document.
	internal ChunkReader GetPieceTable() { return this.chunkReader; }

	internal WordBinaryDocument GetFileInfo() { return this.binaryDocument; }

	internal PictureEscherData CreateChunkStream(CompoundStorage storage, int offset, Document document)
	{
		// Each call builds a new PictureEscherData; nothing is cached.
		return new PictureEscherData(storage.dug(), offset, document);
	}

	internal void Release()
	{
		this.binaryDocument.ResetState();
		this.binaryDocument = null;
		this.fileInformationBlock = null;
		this.chunkReader = null;
		this.imageStreamWriter = null;
	}

	internal DocumentReaderHost(CompoundStorage storage)
	{
		// Order matters: the binary document takes the file information block, and the chunk
		// reader takes both.
		this.fileInformationBlock = new FileInformationBlock();
		this.binaryDocument = new WordBinaryDocument(this.fileInformationBlock);
		this.chunkReader = new ChunkReader(this.fileInformationBlock, this.binaryDocument);
		this.imageStreamWriter = new ImageStreamWriter(storage.dug());
	}

	private FileInformationBlock fileInformationBlock;

	private WordBinaryDocument binaryDocument;

	private ChunkReader chunkReader;

	private ImageStreamWriter imageStreamWriter;
}
