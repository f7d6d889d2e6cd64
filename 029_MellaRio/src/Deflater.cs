/*
 * Holds input and output buffers, positions and byte totals for one of two engines: a DecoderState
 * created by the Begin overloads, or a StreamProcessor created by Finish, Initialize or
 * InitializeEngine. Only one engine may exist at a time, because each start path throws if the
 * other engine is present. Once started, each engine is driven by its own calls (Transform, Reset
 * or End for DecoderState; Process, Close or GetResult for StreamProcessor), while Process(byte[])
 * goes to whichever exists. FlushOutput moves pending DecoderState bytes into OutputBuffer, and
 * ReadBlock pulls bytes from InputBuffer.
 */
using System;
using System.Runtime.InteropServices;
using MellaRio.Core.Spreadsheet.Collections;

[ComVisible(true)]
[Guid("ebc25cf6-9120-4283-b972-0e5520d0000D")]
[ClassInterface(ClassInterfaceType.AutoDispatch)]
internal sealed class Deflater
{
	public byte[] InputBuffer;

	public int NextIn;

	public int AvailableIn;

	public long TotalIn;

	public byte[] OutputBuffer;

	public int NextOut;

	public int AvailableOut;

	public long TotalOut;

	public string Message;

	/// <summary>
	/// Level and WindowBits keep their last values, and the Begin overloads that take no level or
	/// window reuse them.
	/// </summary>
	public ResolveResult Level = ResolveResult.Default;

	public int WindowBits = 15;

	internal DecoderState deflateState;

	internal StreamProcessor inflateState;

	public BlockTable2 Strategy;

	internal uint runningChecksum;

	/// <summary>
	/// The running value is reinterpreted as int, so totals with the high bit set come out
	/// negative.
	/// </summary>
	public int Checksum => (int)runningChecksum;

	public Deflater()
	{
	}

	public Deflater(PaneState A_0)
	{
		// Compress starts the DecoderState path and Decompress starts the StreamProcessor path;
		// any other value, or a nonzero start result, throws.
		switch (A_0)
		{
		case PaneState.Compress:
			if (Begin() != 0)
			{
				throw new StorageException(RecordTableEnumerator.b("", 10));
			}
			break;
		case PaneState.Decompress:
			if (Finish() != 0)
			{
				throw new StorageException(RecordTableEnumerator.b("", 10));
			}
			break;
		default:
			throw new StorageException(RecordTableEnumerator.b("", 10));
		}
	}

	public int Finish()
	{
		return Initialize(WindowBits);
	}

	public int FinishWithFlush(bool A_0)
	{
		return InitializeEngine(WindowBits, A_0);
	}

	public int Initialize(int A_0)
	{
		WindowBits = A_0;
		// Initialize always passes true as the StreamProcessor flag; FinishWithFlush lets the
		// caller choose it.
		return InitializeEngine(A_0, A_1: true);
	}

	public int InitializeEngine(int A_0, bool A_1)
	{
		WindowBits = A_0;
		if (deflateState != null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 4));
		}
		inflateState = new StreamProcessor(A_1);
		return inflateState.abcy(this, A_0);
	}

	public int Process(EventKind2 A_0)
	{
		if (inflateState == null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 5));
		}
		return inflateState.abcy(A_0);
	}

	public int Close()
	{
		if (inflateState == null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 14));
		}
		int result = inflateState.abda();
		// Clearing the engine lets a later Begin create a DecoderState without the conflict check
		// throwing.
		inflateState = null;
		return result;
	}

	public int GetResult()
	{
		if (inflateState == null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 19));
		}
		return inflateState.abdb();
	}

	public int Begin()
	{
		return BeginCore(A_0: true);
	}

	public int Begin(ResolveResult A_0)
	{
		Level = A_0;
		return BeginCore(A_0: true);
	}

	public int Begin(ResolveResult A_0, bool A_1)
	{
		Level = A_0;
		return BeginCore(A_1);
	}

	public int Begin(ResolveResult A_0, int A_1)
	{
		Level = A_0;
		WindowBits = A_1;
		return BeginCore(A_0: true);
	}

	public int Begin(ResolveResult A_0, int A_1, bool A_2)
	{
		Level = A_0;
		WindowBits = A_1;
		return BeginCore(A_2);
	}

	private int BeginCore(bool A_0)
	{
		if (inflateState != null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 5));
		}
		// A fresh DecoderState replaces any earlier one, and it is configured with the flag before
		// the level, window and strategy are applied.
		deflateState = new DecoderState();
		deflateState.arer(A_0);
		return deflateState.arer(this, Level, WindowBits, Strategy);
	}

	public int Transform(EventKind2 A_0)
	{
		if (deflateState == null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 11));
		}
		return deflateState.aret(A_0);
	}

	public int End()
	{
		if (deflateState == null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 0));
		}
		// Only the reference is dropped; no finishing call is made on the engine, and the result
		// is always 0.
		deflateState = null;
		return 0;
	}

	public void Reset()
	{
		if (deflateState == null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 18));
		}
		deflateState.arez();
	}

	/// <summary>
	/// This overload needs a DecoderState that is already running and passes the level and strategy
	/// straight to it, without storing them in Level or Strategy.
	/// </summary>
	public int Begin(ResolveResult A_0, BlockTable2 A_1)
	{
		if (deflateState == null)
		{
			throw new StorageException(RecordTableEnumerator.b("", 18));
		}
		return deflateState.arer(A_0, A_1);
	}

	public int Process(byte[] A_0)
	{
		if (deflateState != null)
		{
			return deflateState.arer(A_0);
		}
		if (inflateState != null)
		{
			return inflateState.abcy(A_0);
		}
		throw new StorageException(RecordTableEnumerator.b("", 9));
	}

	internal void FlushOutput()
	{
		// Copies at most AvailableOut pending bytes; for example, 10 pending and 4 free copies 4,
		// leaving 6 pending with the read position 4 bytes further on.
		int num = deflateState.arcq;
		if (num > AvailableOut)
		{
			num = AvailableOut;
		}
		if (num == 0)
		{
			return;
		}
		// Throws when the pending start lies outside its buffer, NextOut lies outside
		// OutputBuffer, or the copy would overrun either array.
		if (deflateState.arco.Length <= deflateState.arcp || OutputBuffer.Length <= NextOut || deflateState.arco.Length < deflateState.arcp + num || OutputBuffer.Length < NextOut + num)
		{
			throw new StorageException(string.Format(RecordTableEnumerator.b("", 11), deflateState.arco.Length, deflateState.arcq));
		}
		Array.Copy(deflateState.arco, deflateState.arcp, OutputBuffer, NextOut, num);
		NextOut += num;
		deflateState.arcp += num;
		TotalOut += num;
		AvailableOut -= num;
		deflateState.arcq -= num;
		// Once everything is drained, the pending read position returns to the front so new data
		// starts at offset 0.
		if (deflateState.arcq == 0)
		{
			deflateState.arcp = 0;
		}
	}

	internal int ReadBlock(byte[] A_0, int A_1, int A_2)
	{
		// Reads min(AvailableIn, A_2) bytes; zero returns at once without touching positions or
		// the checksum. The method dereferences deflateState, so it needs a running DecoderState.
		int num = AvailableIn;
		if (num > A_2)
		{
			num = A_2;
		}
		if (num == 0)
		{
			return 0;
		}
		AvailableIn -= num;
		if (deflateState.arey())
		{
			// The checksum covers the bytes taken, starting at NextIn, before NextIn moves past
			// them.
			runningChecksum = Adler32Checksum.UpdateChecksum(runningChecksum, InputBuffer, NextIn, num);
		}
		Array.Copy(InputBuffer, NextIn, A_0, A_1, num);
		NextIn += num;
		TotalIn += num;
		return num;
	}
}
