/*
 * Forwards read, write, seek, close and length calls to a System.IO.Stream passed as an untyped
 * object; each method casts it first and throws ArgumentException when it is not a Stream.
 */
using System;
using System.IO;
using LanvoDex.Actions;

	internal class StreamAdapter
	{
		#region Methods
		public virtual int ReadStream(
			object s,
			byte[] buffer,
			int offset,
			int count)
		{
			Stream stream = s as Stream;
            if (stream == null)
                throw new ArgumentException(PdfNamedAction.b("郏跑", 10));

			// The result may be fewer than count bytes, and is 0 at end of stream.
			return stream.Read(buffer,offset, count);
		}

		public virtual void WriteStream(
			object s,
			byte[] buffer,
			int offset,
			int count)
		{
			Stream stream = s as Stream;
            if (stream == null)
                throw new ArgumentException(PdfNamedAction.b("郏鼸", 5));

            stream.Write(buffer, offset, count);
		}

		public virtual long SeekStream(
			object s,
			long pos,
			System.IO.SeekOrigin origin)
		{
			Stream stream = null;
			// A position of -1 returns -1 before the argument is checked, so no exception is
			// thrown then even for a non-stream.
			if (pos == -1)
				return -1;
			stream = s as Stream;
			if (stream == null)
                throw new ArgumentException(PdfNamedAction.b("郏跢", 7));

			return stream.Seek(pos, origin);
		}

		public virtual void CloseStream(
			 object s)
		{
			Stream stream = s as Stream;
			if (stream == null)
                throw new ArgumentException(PdfNamedAction.b("郏跕", 8));

			stream.Close();
		}

		public virtual long GetStreamLength(
			object s)
		{
			Stream stream = s as Stream;
			if (stream == null)
                throw new ArgumentException(PdfNamedAction.b("郏跮", 19));

			return stream.Length;
		}

		#endregion
	}
