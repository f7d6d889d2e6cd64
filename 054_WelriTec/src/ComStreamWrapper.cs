/*
 * Adapts an IByteStream to the NamedStream API by forwarding reads, writes, seeks, resizing and
 * commits to the wrapped object. A cached position field tracks the wrapped stream's offset. Read
 * and Write add the byte count the wrapped call reports back, and Seek stores the offset it
 * returns. Because the wrapped calls take only a buffer and a count, a nonzero caller offset is
 * handled through a scratch array. Dispose commits, releases the COM object and sets position to
 * -1.
 */
using System;
using System.IO;
using Spire.CompoundFile.Doc;
using System.Runtime.InteropServices;
using WelriTec.Collections;

internal class ComStreamWrapper : NamedStream
{
	// Constructor.
	public ComStreamWrapper(IByteStream A_0, string A_1)
		: base(A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("iStream");
		}
		comStream = A_0;
	}

	public override int Read(byte[] A_0, int A_1, int A_2)
	{
		ValidateArguments(A_0, A_1, A_2);
		byte[] array;
		// Offset 0 lets the caller's array go straight through; otherwise a count-sized scratch
		// array receives the data and the reported byte count is copied to offset A_1.
		if (A_1 == 0)
		{
			array = A_0;
		}
		else
		{
			array = new byte[A_2];
		}
		uint num = 0u;
		comStream.Read(array, (uint)A_2, ref num);
		int i = (int)num;
		position += num;
		if (A_1 != 0)
		{
			Buffer.BlockCopy(array, 0, A_0, A_1, i);
		}
		return i;
	}

	public override void Write(byte[] A_0, int A_1, int A_2)
	{
		ValidateArguments(A_0, A_1, A_2);
		byte[] array;
		if (A_1 == 0)
		{
			array = A_0;
		}
		else
		{
			array = new byte[A_2];
			// The scratch copy is needed so the wrapped Write, which takes no offset, starts at
			// A_1's data.
			Buffer.BlockCopy(A_0, A_1, array, 0, A_2);
		}
		uint num = 0u;

		comStream.Write(array, (uint)A_2, ref num);
		position += num;
	}

	public override long Seek(long A_0, SeekOrigin A_1)
	{
		long num;
		comStream.Seek(A_0, A_1, out num);

		position = num;
		return num;
	}

	public override void SetLength(long A_0)
	{
		comStream.SetSize((ulong)A_0);
	}

	public override long Length
	{
		get
		{
			if (!lengthRequested)
			{
				lengthRequested = true;
			}
			long result;
			comStream.Seek(0L, SeekOrigin.End, out result);
			// Seeks back to the cached position after measuring, so reading Length leaves the
			// read/write point where it was.
			comStream.Seek(position, SeekOrigin.Begin, out position);
			return result;
		}
	}

	public override long Position
	{
		get
		{
			return position;
		}
		set
		{
			position = Seek(value, SeekOrigin.Begin);
		}
	}

	public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	public override bool CanWrite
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
			return true;
		}
	}

	public override void Flush()
	{
		comStream.Commit(0u);
	}

	protected override void Dispose(bool A_0)
	{
		base.Dispose(A_0);
		if (comStream != null)
		{
			comStream.Commit(0u);
			// FinalReleaseComObject drops every runtime reference to the COM object at once, not
			// just one.
			Marshal.FinalReleaseComObject(comStream);
			comStream = null;
		}
		position = -1L;
	}

	private IByteStream comStream;

	private long position;

	private void ValidateArguments(byte[] A_0, int A_1, int A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("iArray");
		}
		if (A_1 + A_2 > A_0.Length)
		{
			throw new ArgumentOutOfRangeException("iCount");
		}
		if (A_1 < 0)
		{
			throw new ArgumentOutOfRangeException("iOffset");
		}
		if (A_2 < 0)
		{
			throw new ArgumentOutOfRangeException("iCount");
		}
	}

	private static bool lengthRequested;
}
