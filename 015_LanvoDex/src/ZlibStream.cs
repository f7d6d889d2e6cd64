/*
 * Holds zlib-style stream state that a DeflateState or InflateState works on. The caller sets
 * input and output buffers, each with a cursor, an available count and a running total, and an
 * Adler-32 value is kept alongside. Each operation passes the call to the current state and
 * returns -2 when that state has not been created. The Init methods create the state, and the End
 * methods discard it after its final call. FlushOutput and ReadInput move bytes between the
 * caller's buffers and the inflate state.
 */
using System;

internal sealed class ZlibStream
{
	private const int MaxWindowBits = 15;

	private const int DefaultWindowBits = 15;

	private const int NoFlush = 0;

	private const int PartialFlush = 1;

	private const int SyncFlush = 2;

	private const int FullFlush = 3;

	private const int Finish = 4;

	private const int MaxMemoryLevel = 9;

	private const int Ok = 0;

	private const int StreamEnd = 1;

	private const int NeedDictionary = 2;

	private const int ErrorNumber = -1;

	private const int StreamError = -2;

	private const int DataError = -3;

	private const int MemoryError = -4;

	private const int BufferError = -5;

	private const int VersionError = -6;

	public byte[] InputBuffer;

	public int NextInIndex;

	public int AvailIn;

	public long TotalIn;

	public byte[] OutputBuffer;

	public int NextOutIndex;

	public int AvailOut;

	public long TotalOut;

	public string message;

	internal InflateState inflateState;

	internal DeflateState deflateState;

	internal int dataType;

	public long adlerValue;

	internal Adler32Checksum checksumCalculator = new Adler32Checksum();

	public int InitDeflateDefault()
	{
		return InitDeflate(15);
	}

	public int Deflate()
	{
		if (deflateState == null)
		{
			return -2;
		}
		return deflateState.aemm(this);
	}

	public int InitDeflate(int level)
	{
		deflateState = new DeflateState();
		return deflateState.aemm(this, level);
	}

	public int DeflateWithFlush(int flush)
	{
		if (deflateState == null)
		{
			return -2;
		}
		return deflateState.aemn(this, flush);
	}

	public int EndDeflate()
	{
		if (deflateState == null)
		{
			return -2;
		}
		int result = deflateState.aemn(this);
		// Cleared even when the final call reports an error, so later deflate calls return -2.
		deflateState = null;
		return result;
	}

	public int FlushDeflate()
	{
		if (deflateState == null)
		{
			return -2;
		}
		return deflateState.aemo(this);
	}

	public int DeflateInto(byte[] buffer, int length)
	{
		if (deflateState == null)
		{
			return -2;
		}
		return deflateState.aemm(this, buffer, length);
	}

	public int InitInflateDefault(int option)
	{
		return InitInflate(option, 15);
	}

	public int InitInflate(int option, int windowBits)
	{
		// Any earlier inflate state is replaced without being ended.
		inflateState = new InflateState();
		return inflateState.jkh(this, option, windowBits);
	}

	public int InflateWithFlush(int flush)
	{
		if (inflateState == null)
		{
			return -2;
		}
		return inflateState.jkj(this, flush);
	}

	public int EndInflate()
	{
		if (inflateState == null)
		{
			return -2;
		}
		int result = inflateState.jkn();
		inflateState = null;
		return result;
	}

	public int InflateWithWindow(int first, int second)
	{
		if (inflateState == null)
		{
			return -2;
		}
		return inflateState.jkj(this, first, second);
	}

	public int InflateInto(byte[] buffer, int length)
	{
		if (inflateState == null)
		{
			return -2;
		}
		return inflateState.jkh(this, buffer, length);
	}

	internal void FlushOutput()
	{
		int length = inflateState.jie;
		// Copies as much pending output as fits. With 100 bytes pending and AvailOut at 40, 40 are
		// copied and 60 stay for the next call.
		if (length > AvailOut)
		{
			length = AvailOut;
		}
		if (length == 0)
		{
			return;
		}
		Buffer.BlockCopy((Array)inflateState.jib, inflateState.jid, (Array)OutputBuffer, NextOutIndex, length);
		NextOutIndex += length;
		inflateState.jid += length;
		TotalOut += length;
		AvailOut -= length;
		inflateState.jie -= length;
		if (inflateState.jie == 0)
		{
			// Once everything is drained, the pending offset restarts at the start of the buffer.
			inflateState.jid = 0;
		}
	}

	internal int ReadInput(byte[] buffer, int offset, int size)
	{
		int length = AvailIn;
		if (length > size)
		{
			length = size;
		}
		if (length == 0)
		{
			return 0;
		}
		AvailIn -= length;
		// The checksum is taken over the bytes before they are copied, and only while
		// inflateState.jif is zero.
		if (inflateState.jif == 0)
		{
			adlerValue = checksumCalculator.Update(adlerValue, InputBuffer, NextInIndex, length);
		}
		Buffer.BlockCopy((Array)InputBuffer, NextInIndex, (Array)buffer, offset, length);
		NextInIndex += length;
		TotalIn += length;
		return length;
	}

	public void ResetStreams()
	{
		// Drops the buffers, the message and the checksum helper, while the deflate and inflate
		// states stay as they are.
		InputBuffer = null;
		OutputBuffer = null;
		message = null;
		checksumCalculator = null;
	}
}
