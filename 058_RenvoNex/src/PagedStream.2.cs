/*
 * Holds a random-access byte store in memory. The first CacheSize bytes sit in fixed-size pages,
 * and everything past that goes into an overflow MemoryStream at offset position minus CacheSize.
 * Read, Write and SetLength split each request at the CacheSize boundary: the lower part goes to
 * the nested PageBuffer and the rest to the overflow stream. The outer length field tracks the
 * total logical length across both parts.
 */
using System;
using System.IO;

internal class PagedStream : RandomAccessStream
{
	/// <summary>
	/// Bytes from 0 up to PageSize live in firstPage; later bytes live in pages at slot (position -
	/// PageSize) / PageSize. Arrays are allocated only when WriteAt or SetLength reaches them.
	/// </summary>
	private struct PageBuffer {
		private int cacheSize;

		private int pageSize;

		private long length;

		private byte[] firstPage;

		private byte[][] pages;

		internal PageBuffer(int pageSize, int cacheSize) {
			this.pageSize = pageSize;
			this.cacheSize = cacheSize;
			this.length = (long)0;
			this.firstPage = null;
			this.pages = null;
		}

		public int CacheSize {
			get {
				return this.cacheSize;
			}
		}

		public int PageSize {
			get {
				return this.pageSize;
			}
		}

		/// <summary>
		/// Copies from the first page, then walks the later pages. With the defaults, position
		/// 20000 maps to pages[1] at offset 11808 % 8192 = 3616, giving at most 4576 bytes from
		/// that page. Returns fewer than count when length is reached, and 0 at or past it.
		/// </summary>
		public int ReadAt(long position, byte[] buffer, int offset, int count) {
			if (position >= this.length) {
				return 0;
			}
			int read = 0;
			if (position < this.PageSize) {
				int size = (int) Math.Min((long)this.PageSize - position, this.length - position);
				if (size > count) {
					size = count;
				}
				Buffer.BlockCopy((Array) this.firstPage, (int) position, (Array) buffer, offset, size);
				offset += size;
				count -= size;
				position += size;
				read += size;
			}
			while (count != 0 && position < this.length) {
				int index = (int) ((position - (long)this.PageSize) / (long)this.PageSize);
				int pageOffset = (int) ((position - (long)this.PageSize) % (long)this.PageSize);
				int size = (int) Math.Min((long)(this.PageSize - pageOffset), this.length - position);
				if (size > count) {
					size = count;
				}
				Buffer.BlockCopy((Array) this.pages[index], pageOffset, (Array) buffer, offset, size);
				offset += size;
				count -= size;
				position += size;
				read += size;
			}
			return read;
		}

		/// <summary>
		/// A gap between the current length and position is zero-filled through SetLength first.
		/// Only bytes below CacheSize are stored, and the returned count tells the caller how much
		/// remains for the overflow stream.
		/// </summary>
		public int WriteAt(long position, byte[] buffer, int offset, int count) {
			if (position > this.length) {
				this.SetLength(position);
			}
			if (position >= this.CacheSize) {
				return 0;
			}
			int written = 0;
			if (position < this.PageSize) {
				if (this.firstPage == null) {
					this.firstPage = new byte[this.PageSize];
				}
				int size = (int) Math.Min((long)this.PageSize - position, (long)count);
				Buffer.BlockCopy((Array) buffer, offset, (Array) this.firstPage, (int) position, size);
				offset += size;
				count -= size;
				position += size;
				written += size;
			}
			while (count != 0 && position < this.CacheSize) {
				if (this.pages == null) {
					// With the defaults this is (131072 - 8192) / 8192 = 15 slots, because the
					// first page is held separately.
					this.pages = new byte[(this.CacheSize - this.PageSize) / this.PageSize][];
				}
				int index = (int) ((position - (long)this.PageSize) / (long)this.PageSize);
				int pageOffset = (int) ((position - (long)this.PageSize) % (long)this.PageSize);
				if (this.pages[index] == null) {
					this.pages[index] = new byte[this.PageSize];
				}
				int size = Math.Min(this.PageSize - pageOffset, count);
				Buffer.BlockCopy((Array) buffer, offset, (Array) this.pages[index], pageOffset, size);
				offset += size;
				count -= size;
				position += size;
				written += size;
			}
			if (position > this.length) {
				this.length = position;
			}
			return written;
		}

		public void SetLength(long value) {
			// Shrinking only moves the length. Bytes past it stay in the arrays until growth
			// clears them again.
			if (this.length >= value) {
				this.length = value;
				return;
			}
			if (this.length < this.PageSize) {
				int size = (int) Math.Min((long)this.PageSize - this.length, value - this.length);
				if (this.firstPage == null) {
					this.firstPage = new byte[this.PageSize];
				}
				else {
					// A reused array can hold old bytes past the length, so the grown range is
					// zeroed; a new array is already zero.
					Array.Clear((Array) this.firstPage, (int) this.length, size);
				}
				this.length += size;
			}
			while (this.length < value) {
				// Growth stops at CacheSize, leaving length there when value is larger.
				if (this.length >= this.CacheSize) {
					return;
				}
				if (this.pages == null) {
					this.pages = new byte[(this.CacheSize - this.PageSize) / this.PageSize][];
				}
				int index = (int) ((this.length - (long)this.PageSize) / (long)this.PageSize);
				int pageOffset = (int) ((this.length - (long)this.PageSize) % (long)this.PageSize);
				int size = (int) Math.Min((long)(this.PageSize - pageOffset), value - this.length);
				if (this.pages[index] == null) {
					this.pages[index] = new byte[this.PageSize];
				}
				else {
					Array.Clear((Array) this.pages[index], pageOffset, size);
				}
				this.length += size;
			}
		}
	}

	private PageBuffer pageBuffer;

	private static object syncRoot;

	internal static volatile bool isReady;

	public static int DefaultPageSize;

	public static int DefaultCacheSize;

	/// <summary>
	/// Last known Position of overflowStream, so Read and Write seek only when the requested offset
	/// differs.
	/// </summary>
	private long streamPosition;

	private Stream overflowStream;

	/// <summary>
	/// Total logical length, covering the page buffer plus the overflow stream.
	/// </summary>
	private long length;

	public PagedStream() {
		this.pageBuffer = new PageBuffer(PagedStream.DefaultPageSize, PagedStream.DefaultCacheSize);
	}

	/// <summary>
	/// Releases the overflow stream before the base close.
	/// </summary>
	protected override void Close() {
		if (this.overflowStream != null) {
			this.overflowStream.Close();
			this.overflowStream = null;
		}
		base.Close();
	}

	internal override int Read(long position, byte[] buffer, int offset, int count) {
		int read = 0;
		if (position < this.pageBuffer.CacheSize) {
			read = this.pageBuffer.ReadAt(position, buffer, offset, count);
			offset += read;
			count -= read;
			position += read;
		}
		// A short read below CacheSize means the data ended, so the overflow stream is not
		// consulted.
		if (count == 0 || position < this.pageBuffer.CacheSize) {
			return read;
		}
		if (this.overflowStream == null) {
			return read;
		}
		// Overflow offsets are position minus CacheSize, so position CacheSize + 10 reads from
		// offset 10 of the stream.
		if (this.streamPosition != position - this.pageBuffer.CacheSize) {
			this.overflowStream.Position = position - this.pageBuffer.CacheSize;
		}
		int streamRead = this.overflowStream.Read(buffer, offset, count);
		this.streamPosition = position - this.pageBuffer.CacheSize + streamRead;
		return read + streamRead;
	}

	internal override void SetLength(long value) {
		this.length = value;
		// Above CacheSize, the page buffer is filled to its limit and the overflow stream holds
		// the remainder. At or below it, the overflow is truncated to zero so old bytes cannot be
		// read back.
		if (value > this.pageBuffer.CacheSize) {
			this.pageBuffer.SetLength((long)this.pageBuffer.CacheSize);
			if (this.overflowStream == null) {
				this.overflowStream = new MemoryStream();
				this.streamPosition = (long)0;
			}
			this.overflowStream.SetLength(value - this.pageBuffer.CacheSize);
			this.streamPosition = this.overflowStream.Position;
		}
		else {
			this.pageBuffer.SetLength(value);
			if (this.overflowStream == null) {
				return;
			}
			this.overflowStream.SetLength((long)0);
			this.streamPosition = this.overflowStream.Position;
		}
	}

	internal override void Write(long position, byte[] buffer, int offset, int count) {
		if (position < this.pageBuffer.CacheSize) {
			int written = this.pageBuffer.WriteAt(position, buffer, offset, count);
			offset += written;
			count -= written;
			position += written;
			if (position > this.length) {
				this.length = position;
			}
		}
		else {
			// The write starts beyond the paged region, so the page buffer is first grown to cover
			// all of it with zeroes.
			this.pageBuffer.SetLength((long)this.pageBuffer.CacheSize);
		}
		if (count == 0) {
			return;
		}
		if (this.overflowStream == null) {
			this.overflowStream = new MemoryStream();
			this.streamPosition = (long)0;
		}
		if (this.streamPosition != position - this.pageBuffer.CacheSize) {
			this.overflowStream.Position = position - this.pageBuffer.CacheSize;
		}
		this.overflowStream.Write(buffer, offset, count);
		position += count;
		this.streamPosition = position - this.pageBuffer.CacheSize;
		if (position > this.length) {
			this.length = position;
		}
	}

	internal override long Length {
		get {
			return this.length;
		}
	}

	/// <summary>
	/// The defaults give 8192-byte pages and a paged region of 16 pages, or 131072 bytes. Each
	/// instance reads these values in its constructor.
	/// </summary>
	static PagedStream() {
		PagedStream.syncRoot = new object();
		PagedStream.isReady = false;
		PagedStream.DefaultPageSize = 8192;
		PagedStream.DefaultCacheSize = PagedStream.DefaultPageSize * 16;
	}
}
