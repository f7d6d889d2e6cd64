/*
 * Presents one stream-type entry of an embedding archive as a seekable read/write Stream. Open
 * fetches the entry's data from the archive once, and reads, writes and seeks forward to it. Flush
 * passes the data back to archive.SaveEntry, and Close flushes, disposes and clears it so the
 * entry can be reopened.
 */
using System;
using System.IO;

internal class EntryStream : EntryStreamBase, IEntryStream {
	private EmbeddingArchive archive;
	private PackageEntry entry;
	private Stream stream;

	[System.Runtime.CompilerServices.SpecialName]
	public PackageEntry GetEntry() {
		return entry;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected Stream GetStream() {
		return stream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetStream(Stream value) {
		stream = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public EmbeddingArchive GetArchive() {
		return archive;
	}

	/// <summary>
	/// Rejects a null archive or entry, and any entry whose type is not Stream.
	/// </summary>
	public EntryStream(EmbeddingArchive archive, PackageEntry entry) : base(entry.GetName()) {
		int num = 16;
		if (archive == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		if (entry == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		if (entry.GetEntryType() != PackageEntry.EntryType.Stream) {
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		this.archive = archive;
		this.entry = entry;
	}

	/// <summary>
	/// Repeat calls keep the stream that is already open.
	/// </summary>
	public virtual void Open() {
		if (stream == null) {
			stream = archive.OpenEntry(entry);
		}
	}

	/// <summary>
	/// Read, Write, Seek, SetLength and Position use the inner stream directly, so Open must run
	/// first.
	/// </summary>
	public override int Read(byte[] buffer, int offset, int count) {
		return stream.Read(buffer, offset, count);
	}

	public override void Write(byte[] buffer, int offset, int count) {
		stream.Write(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin) {
		return stream.Seek(offset, origin);
	}

	public override void SetLength(long value) {
		stream.SetLength(value);
	}

	public override void Close() {
		if (stream == null) {
			return;
		}

		// Saving to the archive has to come before disposal, and clearing the field makes a second
		// Close do nothing.
		Flush();
		stream.Dispose();
		stream = null;
	}

	public override long Length {
		get {
			if (stream == null) {
				// Before Open, the size recorded in the entry stands in for the live length.
				return entry.GetSize();
			}

			return stream.Length;
		}
	}

	public override long Position {
		get {
			return stream.Position;
		}
		set {
			stream.Position = value;
		}
	}

	public override void Flush() {
		if (stream == null) {
			return;
		}

		archive.SaveEntry(entry, stream);
	}

	public override bool CanRead {
		get {
			return true;
		}
	}

	public override bool CanSeek {
		get {
			return true;
		}
	}

	public override bool CanWrite {
		get {
			return true;
		}
	}

	protected override void Dispose(bool disposing) {
		if (stream == null) {
			return;
		}

		base.Dispose(disposing);
		stream.Dispose();
		stream = null;
		archive = null;
		entry = null;
		GC.SuppressFinalize(this);
	}
}
