/*
 * Decodes a deflate stream with a two-byte header and a four-byte trailing check, one byte at a
 * time, driven by Mode so each Decompress call resumes where the previous input ran out.
 * Initialize sets the window size and creates the InflateTree codec, which decodes the compressed
 * blocks. Decompress walks the header, an optional dictionary id, the blocks and the trailer.
 * After a NeedDictionary result the caller must call SetDictionary. Sync skips ahead to a marker
 * after bad data, and End drops the codec.
 */
using LanvoDex.Actions;

internal sealed class InflateState
{
	private const int MaxWindowBits = 15;

	private const int PresetDictionary = 32;

	internal const int FlushNone = 0;

	internal const int FlushPartial = 1;

	internal const int FlushSync = 2;

	internal const int FlushFull = 3;

	internal const int FlushFinish = 4;

	private const int Deflated = 8;

	private const int Ok = 0;

	private const int StreamEnd = 1;

	private const int NeedDictionary = 2;

	private const int Errno = -1;

	private const int StreamError = -2;

	private const int DataError = -3;

	private const int MemoryError = -4;

	private const int BufferError = -5;

	private const int VersionError = -6;

	/// <summary>
	/// Mode values in the order Decompress visits them: method byte, flag byte, four dictionary id
	/// bytes, blocks, four check bytes, then done, or bad on error.
	/// </summary>
	private const int ModeMethod = 0;

	private const int ModeFlag = 1;

	private const int ModeDict4 = 2;

	private const int ModeDict3 = 3;

	private const int ModeDict2 = 4;

	private const int ModeDict1 = 5;

	private const int ModeDict0 = 6;

	private const int ModeBlocks = 7;

	private const int ModeCheck4 = 8;

	private const int ModeCheck3 = 9;

	private const int ModeCheck2 = 10;

	private const int ModeCheck1 = 11;

	private const int ModeDone = 12;

	private const int ModeBad = 13;

	internal int Mode;

	internal int Flags;

	internal long Check;

	/// <summary>
	/// In Sync this holds how many marker bytes have matched so far, so a search can resume in a
	/// later call; error paths in Decompress also write it.
	/// </summary>
	internal int BlockState;

	/// <summary>
	/// Nonzero when Initialize got a negative window size; Decompress then skips the header bytes
	/// and the trailing check.
	/// </summary>
	internal int IsLastBlock;

	internal int WindowBits;

	internal InflateTree Codec;

	private static readonly byte[] SyncMarker;

	/// <summary>
	/// One-element array that the codec fills with the check it computed over the output;
	/// ModeCheck1 compares it with the trailer.
	/// </summary>
	internal long[] ExpectedCheck = new long[1];

	static InflateState()
	{
		SyncMarker = new byte[] { 0, 0, (byte)RandomSource.adqo(255L), (byte)RandomSource.adqo(255L) };
	}

	/// <summary>
	/// Returns the stream to its start: both byte totals are zeroed, the message is cleared, the
	/// first mode is chosen (straight to blocks when no header is expected) and the codec is reset.
	/// </summary>
	internal int Reset(CompressionState state)
	{
		if (state == null || state.jvx == null)
		{
			return StreamError;
		}
		state.jvu = 0L;
		state.jvq = 0L;
		state.jvv = null;
		state.jvx.Mode = ((state.jvx.IsLastBlock != 0) ? ModeBlocks : ModeMethod);
		state.jvx.Codec.ablv(state, (long[])null);
		return Ok;
	}

	/// <summary>
	/// A second call finds Codec null and only returns Ok.
	/// </summary>
	internal int End(CompressionState state)
	{
		if (Codec != null)
		{
			Codec.ablv(state);
		}
		Codec = null;
		return Ok;
	}

	/// <summary>
	/// A negative windowBits asks for no header or trailer, and its magnitude must lie in 8..15;
	/// for example, -15 gives WindowBits 15 and IsLastBlock 1. The codec gets a window of 1
	/// &lt;&lt; windowBits bytes (32768 for 15) and receives this object only when a trailer check
	/// is expected.
	/// </summary>
	internal int Initialize(CompressionState state, int windowBits)
	{
		state.jvv = null;
		Codec = null;
		IsLastBlock = 0;
		if (windowBits < 0)
		{
			windowBits = -windowBits;
			IsLastBlock = 1;
		}
		if (windowBits < 8 || windowBits > MaxWindowBits)
		{
			End(state);
			return StreamError;
		}
		WindowBits = windowBits;
		// The fields above are set on this object, while the codec and Reset go through state.jvx,
		// so state.jvx must be this instance.
		state.jvx.Codec = new InflateTree(state, (state.jvx.IsLastBlock != 0) ? null : this, 1 << windowBits);
		Reset(state);
		return Ok;
	}

	internal int Decompress(CompressionState state, int flush)
	{
		int messageKey = 9;
		if (state == null || state.jvx == null || state.jvn == null)
		{
			return StreamError;
		}
		// Each consumed byte sets result to this value, so running out of input returns Ok after
		// progress. It returns BufferError when no byte was consumed or when the caller passed
		// FlushFinish.
		flush = ((flush == FlushFinish) ? BufferError : Ok);
		int result = BufferError;
		int header;
		while (true)
		{
			switch (state.jvx.Mode)
			{
			case ModeMethod:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				// The low four bits must be 8, and the high four bits plus 8 give the window size,
				// which may not exceed WindowBits; 0x78 gives method 8 and 7 + 8 = 15.
				header = state.jvn[state.jvo++];
				state.jvx.Flags = header;
				if ((header & 0xF) != Deflated)
				{
					state.jvx.Mode = ModeBad;
					state.jvv = PdfNamedAction.b("", messageKey);
					state.jvx.BlockState = 5;
					break;
				}
				if ((state.jvx.Flags >> 4) + 8 > state.jvx.WindowBits)
				{
					state.jvx.Mode = ModeBad;
					state.jvv = PdfNamedAction.b("", messageKey);
					state.jvx.BlockState = 5;
					break;
				}
				state.jvx.Mode = ModeFlag;
				break;
			case ModeFlag:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				header = state.jvn[state.jvo++] & 0xFF;
				// Both header bytes read as one big-endian number must be a multiple of 31; 0x78
				// then 0x9C gives 0x789C = 30876 = 31 × 996. Bit 32 of the second byte requests a
				// preset dictionary, and 0x9C has it clear, so decoding goes straight to blocks.
				if (((state.jvx.Flags << 8) + header) % 31 != 0)
				{
					state.jvx.Mode = ModeBad;
					state.jvv = PdfNamedAction.b("", messageKey);
					state.jvx.BlockState = 5;
					break;
				}
				if ((header & PresetDictionary) == 0)
				{
					state.jvx.Mode = ModeBlocks;
					break;
				}
				state.jvx.Mode = ModeDict4;
				break;
			case ModeDict4:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				// The dictionary id arrives as four big-endian bytes, one per mode, so input may
				// run out between any two of them.
				state.jvx.Check = (state.jvn[state.jvo++] & 0xFF) << 24 & -16777216;
				state.jvx.Mode = ModeDict3;
				break;
			case ModeDict3:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				state.jvx.Check += (state.jvn[state.jvo++] & 0xFF) << 16 & 0xFF0000L;
				state.jvx.Mode = ModeDict2;
				break;
			case ModeDict2:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				state.jvx.Check += (state.jvn[state.jvo++] & 0xFF) << 8 & 0xFF00L;
				state.jvx.Mode = ModeDict1;
				break;
			case ModeDict1:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				state.jvx.Check += state.jvn[state.jvo++] & 0xFFL;
				// The id is published in state.jvz and NeedDictionary is returned; SetDictionary
				// must run next to move on to ModeBlocks.
				state.jvz = state.jvx.Check;
				state.jvx.Mode = ModeDict0;
				return NeedDictionary;
			case ModeDict0:
				// Reaching this mode means Decompress was called again without a successful
				// SetDictionary.
				state.jvx.Mode = ModeBad;
				state.jvv = PdfNamedAction.b("", messageKey);
				state.jvx.BlockState = 0;
				return StreamError;
			case ModeBlocks:
				// DataError loops back through ModeBad so that DataError is returned. Ok becomes
				// the flush result, and anything other than StreamEnd is returned to the caller.
				result = state.jvx.Codec.ablv(state, result);
				if (result == DataError)
				{
					state.jvx.Mode = ModeBad;
					state.jvx.BlockState = 0;
					break;
				}
				if (result == Ok)
				{
					result = flush;
				}
				if (result != StreamEnd)
				{
					return result;
				}
				result = flush;
				// At stream end the codec writes its computed check into ExpectedCheck before the
				// trailer bytes are read.
				state.jvx.Codec.ablv(state, state.jvx.ExpectedCheck);
				if (state.jvx.IsLastBlock != 0)
				{
					state.jvx.Mode = ModeDone;
					break;
				}
				state.jvx.Mode = ModeCheck4;
				break;
			case ModeCheck4:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				state.jvx.Check = (state.jvn[state.jvo++] & 0xFF) << 24 & -16777216;
				state.jvx.Mode = ModeCheck3;
				break;
			case ModeCheck3:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				state.jvx.Check += (state.jvn[state.jvo++] & 0xFF) << 16 & 0xFF0000L;
				state.jvx.Mode = ModeCheck2;
				break;
			case ModeCheck2:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				state.jvx.Check += (state.jvn[state.jvo++] & 0xFF) << 8 & 0xFF00L;
				state.jvx.Mode = ModeCheck1;
				break;
			case ModeCheck1:
				if (state.jvp == 0)
				{
					return result;
				}
				result = flush;
				state.jvp--;
				state.jvq++;
				state.jvx.Check += state.jvn[state.jvo++] & 0xFFL;
				// Only the low 32 bits of the two values are compared.
				if ((int)state.jvx.ExpectedCheck[0] != (int)state.jvx.Check)
				{
					state.jvx.Mode = ModeBad;
					state.jvv = PdfNamedAction.b("", messageKey);
					state.jvx.BlockState = 5;
					break;
				}
				state.jvx.Mode = ModeDone;
				return StreamEnd;
			case ModeDone:
				return StreamEnd;
			case ModeBad:
				return DataError;
			default:
				return StreamError;
			}
		}
	}

	/// <summary>
	/// Valid only in ModeDict0. The dictionary's check from state.jwa.zdl must equal the id read
	/// from the header; state.jvz is then restarted. Only the last window-minus-one bytes are
	/// passed to the codec: with WindowBits 15 and a 40000-byte dictionary, count becomes 32767 and
	/// index 7233.
	/// </summary>
	internal int SetDictionary(CompressionState state, byte[] dictionary, int length)
	{
		int index = 0;
		int count = length;
		if (state == null || state.jvx == null || state.jvx.Mode != ModeDict0)
		{
			return StreamError;
		}
		if (state.jwa.zdl(1L, dictionary, 0, length) != state.jvz)
		{
			return DataError;
		}
		state.jvz = state.jwa.zdl(0L, null, 0, 0);
		if (count >= 1 << state.jvx.WindowBits)
		{
			count = (1 << state.jvx.WindowBits) - 1;
			index = length - count;
		}
		state.jvx.Codec.ablv(dictionary, index, count);
		state.jvx.Mode = ModeBlocks;
		return Ok;
	}

	/// <summary>
	/// Scans input for the four-byte SyncMarker and keeps partial progress in BlockState so that a
	/// later call can continue. A nonmatching nonzero byte restarts the count, and a nonmatching
	/// zero byte sets it to 4 minus the count. Scanned bytes stay consumed. On a full match, Reset
	/// runs with both byte totals saved and restored, and decoding resumes at ModeBlocks; otherwise
	/// DataError is returned.
	/// </summary>
	internal int Sync(CompressionState state)
	{
		if (state == null || state.jvx == null)
		{
			return StreamError;
		}
		if (state.jvx.Mode != ModeBad)
		{
			state.jvx.Mode = ModeBad;
			state.jvx.BlockState = 0;
		}
		int available = state.jvp;
		if (available == 0)
		{
			return BufferError;
		}
		int position = state.jvo;
		int matched = state.jvx.BlockState;
		while (available != 0 && matched < 4)
		{
			if (state.jvn[position] == SyncMarker[matched])
			{
				matched++;
			}
			else if (state.jvn[position] != 0)
			{
				matched = 0;
			}
			else
			{
				matched = 4 - matched;
			}
			position++;
			available--;
		}
		state.jvq += position - state.jvo;
		state.jvo = position;
		state.jvp = available;
		state.jvx.BlockState = matched;
		if (matched != 4)
		{
			return DataError;
		}
		long totalIn = state.jvq;
		long totalOut = state.jvu;
		Reset(state);
		state.jvq = totalIn;
		state.jvu = totalOut;
		state.jvx.Mode = ModeBlocks;
		return Ok;
	}

	/// <summary>
	/// Delegates to the codec, returning StreamError when there is none, as after End.
	/// </summary>
	internal int Flush(CompressionState state)
	{
		if (state == null || state.jvx == null || state.jvx.Codec == null)
		{
			return StreamError;
		}
		return state.jvx.Codec.ablv();
	}
}
