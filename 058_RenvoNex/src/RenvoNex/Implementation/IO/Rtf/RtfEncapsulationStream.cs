/*
 * Wraps a source stream, checks its first tokens to classify it as Html or Text encapsulation, and
 * then gives a read-only, forward-only view of the bytes. The constructor fills a
 * CompressionWindow with one read from the base stream and scans its tokens. Read later returns
 * those buffered window bytes first and then passes further reads to the base stream.
 */
using System;
using System.IO;

namespace RenvoNex.Implementation.IO.Rtf
{
	internal class RtfEncapsulationStream : Stream
	{
		internal RtfEncapsulationStream(Stream dataSource, int bufferSize)
		{
			this.BaseStream = dataSource;
			this.Window = new CompressionWindow(bufferSize);
			int byteCount;
			int num = this.Window.PrepareForWrite(false, out byteCount);
			num = this.BaseStream.Read(this.Window.Buffer, byteCount, num);
			this.Window.CommitWrite(num, num == 0);
			// Counts tokens of kind 8192 and 20480 together. Kind 8192 is accepted only as the
			// first counted token. The scan gives up at the twelfth counted token, when the
			// counter is already above 10.
			int num2 = 0;
			while (this.Window.ReadToken())
			{
				ushort tokenKind = this.Window.PeekTokenKind();
				if (tokenKind == 0)
				{
					continue;
				}
				if (tokenKind == 8192)
				{
					if (num2++ == 0)
					{
						continue;
					}
					return;
				}
				// Any other non-zero kind ends the scan and leaves the encapsulation at its
				// default.
				if (tokenKind != 20480)
				{
					return;
				}
				if (num2++ > 10)
				{
					return;
				}
				if (this.Window.PeekKeyword() == 291)
				{
					// Html is chosen only if the window still holds at least one unread byte after
					// this keyword.
					if (this.Window.Remaining >= 1)
					{
						this.m_encapsulation = RtfEncapsulation.Html;
					}
					return;
				}
				if (this.Window.PeekKeyword() == 328)
				{
					this.m_encapsulation = RtfEncapsulation.Text;
					return;
				}
			}
		}

		public override void Close()
		{
			// Closing also closes the wrapped stream, so this object owns it.
			if (this.BaseStream != null)
			{
				this.BaseStream.Close();
			}
			this.BaseStream = null;
			this.Window = null;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override void Flush()
		{
			throw new NotSupportedException();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int result = 0;
			// A ReadPosition of int.MaxValue marks the stream as finished, so reads return 0.
			if (this.ReadPosition == int.MaxValue)
			{
				return result;
			}
			if (this.Window != null && this.ReadPosition < this.Window.Length)
			{
				int num2 = Math.Min(this.Window.Length - this.ReadPosition, count);
				Buffer.BlockCopy(this.Window.Buffer, this.ReadPosition, buffer, offset, num2);
				this.ReadPosition += num2;
				count -= num2;
				offset += num2;
				result += num2;
				if (this.ReadPosition == this.Window.Length)
				{
					// Once the window is drained it is dropped, so every later read goes straight
					// to the base stream.
					this.Window = null;
				}
			}
			if (count != 0)
			{
				// The rest of the request comes from the base stream, which may return fewer bytes
				// than asked.
				int num2 = this.BaseStream.Read(buffer, offset, count);
				result += num2;
			}
			return result;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		internal RtfEncapsulation GetEncapsulation()
		{
			return this.m_encapsulation;
		}

		public override long Length
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public override long Position
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		internal Stream BaseStream;

		internal CompressionWindow Window;

		internal int ReadPosition;

		private RtfEncapsulation m_encapsulation;
	}
}
