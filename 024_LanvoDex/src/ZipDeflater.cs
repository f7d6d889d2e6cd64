/*
 * Holds the input and output buffer cursors and running byte totals for a streaming compressor,
 * and drives one of two engines. A ZlibCodec is set up through the BeginCompress methods and a
 * DeflateEngine through InitializeDeflate and its setter wrappers. Each setup refuses to run while
 * the other engine is set, and FinishCompress or EndDeflate clears its engine so another can be
 * started. Callers set InputBuffer/NextIn/AvailIn and OutputBuffer/NextOut/AvailOut before
 * flushing. ReadInput and CopyPendingOutput move bytes between these buffers and the engine state,
 * advancing the cursors and totals.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base.Zip;

internal sealed class ZipDeflater
{
	public byte[] InputBuffer;
	public int NextIn;
	public int AvailIn;
	public long TotalIn;

	public byte[] OutputBuffer;
	public int NextOut;
	public int AvailOut;
	public long TotalOut;
	public long Adler32()
	{
		return Adler32Value;
	}

	public string Comment;

	internal DeflateEngine DeflateState;
	internal ZlibCodec Codec;
	internal long Adler32Value;

	public CompressionLevel Level = CompressionLevel.Default;
	/// <summary>
	/// Window size handed to either engine unless a setter or BeginCompressLevel replaces it.
	/// </summary>
	public int WindowBits = 15;
	public CompressionStrategy Strategy;

	public ZipDeflater()
	{
	}


	/// <summary>
	/// Compress mode sets up the DeflateEngine with a header and Decompress sets up the ZlibCodec;
	/// a nonzero status or any other mode throws.
	/// </summary>
	public ZipDeflater(CompressionMode mode)
	{
		switch (mode)
		{
		case CompressionMode.Compress:
			if (BeginCompressWrapped() != 0)
			{
				throw new ZipException2(PdfNamedAction.b("в¬&Үв°Б‚¶‚гЂЂА”ЂЂф„ЂЉ", 14));
			}
			break;
		case CompressionMode.Decompress:
			if (BeginCompress() != 0)
			{
				throw new ZipException2(PdfNamedAction.b("в¬&Үв°Б‚¶‚гЂЂА”ЂЂф„ЂЉ", 14));
			}
			break;
		default:
			throw new ZipException2(PdfNamedAction.b("в¬&Үв°Б‚¶‚гЂЂА”ЂЂф„ЂЉ", 14));
		}
	}

	public int BeginCompress()
	{
		return BeginCompressLevel(WindowBits);
	}

	public int BeginCompressNoHeader(bool expectHeader)
	{
		return BeginCompressRaw(WindowBits, expectHeader);
	}

	public int BeginCompressLevel(int windowBits)
	{
		WindowBits = windowBits;
		return BeginCompressRaw(windowBits, true);
	}

	public int BeginCompressRaw(int windowBits, bool expectHeader)
	{
		WindowBits = windowBits;
		// A DeflateEngine that is still set blocks the codec, so both engines are never set
		// together.
		if (DeflateState != null)
		{
			throw new ZipException2(PdfNamedAction.b("в¬„‚°Ђ‚Ђ€Ђ€”‘„ЂЉт…Ђ", 18));
		}
		Codec = new ZlibCodec(expectHeader);
		return Codec.alsh(this, windowBits);
	}

	public int FlushCompress(FlushType flush)
	{
		if (Codec == null)
		{
			throw new ZipException2(PdfNamedAction.b("в¬„‚°Ђ‚ЂЂА”ЂЂф„ЂЉт…Ђ", 12));
		}
		return Codec.alsh(flush);
	}

	public int FinishCompress()
	{
		if (Codec == null)
		{
			throw new ZipException2(PdfNamedAction.b("в¬‡‚ЂЂӢЂЂ”", 3));
		}
		int result = Codec.alsh();
		Codec = null;
		return result;
	}

	public int ReadOutput()
	{
		if (Codec == null)
		{
			throw new ZipException2(PdfNamedAction.b("®Ђј„ц€€јЂ€‚¬©‚", 4));
		}
		return Codec.alsj();
	}

	public int BeginCompressWrapped()
	{
		return InitializeDeflate(true);
	}

	public int SetLevelAndBegin(CompressionLevel level)
	{
		Level = level;
		return InitializeDeflate(true);
	}

	public int SetLevelAndBeginWrapped(CompressionLevel level, bool wantHeader)
	{
		Level = level;
		return InitializeDeflate(wantHeader);
	}

	public int SetLevelWindow(CompressionLevel level, int windowBits)
	{
		Level = level;
		WindowBits = windowBits;
		return InitializeDeflate(true);
	}

	public int SetLevelWindowAndBegin(CompressionLevel level, int windowBits, bool wantHeader)
	{
		Level = level;
		WindowBits = windowBits;
		return InitializeDeflate(wantHeader);
	}

	/// <summary>
	/// Reads the current Level, WindowBits and Strategy fields, which is why each setter wrapper
	/// assigns them before calling this.
	/// </summary>
	private int InitializeDeflate(bool wantHeader)
	{
		// A codec that is still set blocks this setup; it is cleared only by FinishCompress.
		if (Codec != null)
		{
			throw new ZipException2(PdfNamedAction.b("¬ў‚ЂоB‚1B‚ ¬‘‚¶ц’‚†€ЂایЂ€‚ўЂž‘‚€с€‘‚", 3));
		}
		DeflateState = new DeflateEngine();
		DeflateState.mmf(wantHeader);
		return DeflateState.mmf(this, Level, WindowBits, Strategy);
	}

	public int FlushDeflate(FlushType flush)
	{
		if (DeflateState == null)
		{
			throw new ZipException2(PdfNamedAction.b("¬ў‚ЂоB‚1B‚ ¬‘‚¶ц’‚†€ЂایЂ€‚ўЂž‘‚€с€‘‚", 19));
		}
		return DeflateState.mmf(flush);
	}

	public int EndDeflate()
	{
		if (DeflateState == null)
		{
			throw new ZipException2(PdfNamedAction.b("¬·‚кCЂЂҲЂ€ь‰Ђ", 2));
		}
		int result = DeflateState.mmp();
		DeflateState = null;
		return result;
	}

	public void ResetDeflate()
	{
		if (DeflateState == null)
		{
			throw new ZipException2(PdfNamedAction.b("ЁjЂ‰шЂ€ЂЂЂ‚¬Ђй Ђ€№ЂӨˆ", 13));
		}
		DeflateState.mmo();
	}

	public int ApplyLevelStrategy(CompressionLevel level, CompressionStrategy strategy)
	{
		if (DeflateState == null)
		{
			throw new ZipException2(PdfNamedAction.b("С±‚©гС‚€Ђ‚€ЂЂаЂ„ЂЂ±ЂЂ°Ђ„ЂЂҰҚ‰Ђŕ€„ЂЂд€€ЂारЂ‚", 0));
		}
		return DeflateState.mmf(level, strategy);
	}

	/// <summary>
	/// Routes to whichever engine is set, trying the DeflateEngine first, and throws when neither
	/// is set.
	/// </summary>
	public int CompressBuffer(byte[] dictionary)
	{
		if (DeflateState != null)
		{
			return DeflateState.mmf(dictionary);
		}
		if (Codec != null)
		{
			return Codec.alsh(dictionary);
		}
		throw new ZipException2(PdfNamedAction.b("¬ў‚ЂоB‚1B‚ ¬‘‚¶ц’‚†€ЂایЂ€‚ўЂž‘‚i§Ђ¬а", 1));
	}

	/// <summary>
	/// Copies at most AvailOut of the engine's pending bytes; with 10 pending and AvailOut 4, four
	/// bytes move, leaving 6 pending and the read position advanced by 4.
	/// </summary>
	internal void CopyPendingOutput()
	{
		int num = DeflateState.mls;
		if (num > AvailOut)
		{
			num = AvailOut;
		}
		if (num == 0)
		{
			return;
		}
		// Throws if the pending range would run past the end of the engine's buffer.
		if (DeflateState.mlr.Length <= DeflateState.mlp || DeflateState.mlr.Length < DeflateState.mlp + num)
		{
			throw new ZipException2(string.Format(PdfNamedAction.b("sec{vk", 5), DeflateState.mlr.Length, DeflateState.mls));
		}
		// Throws if the copy would run past the end of OutputBuffer.
		if (OutputBuffer.Length <= NextOut || OutputBuffer.Length < NextOut + num)
		{
			throw new ZipException2(string.Format(PdfNamedAction.b("sec{vk", 5), DeflateState.mlr.Length, DeflateState.mls));
		}
		Array.Copy(DeflateState.mlr, DeflateState.mlp, OutputBuffer, NextOut, num);
		NextOut += num;
		DeflateState.mlp += num;
		TotalOut += num;
		AvailOut -= num;
		DeflateState.mls -= num;
		// Once everything pending has been copied, the read position returns to the start of the
		// engine buffer.
		if (DeflateState.mls == 0)
		{
			DeflateState.mlp = 0;
		}
	}

	/// <summary>
	/// Copies at most size bytes from InputBuffer; with AvailIn 100 and size 30, 30 bytes move and
	/// AvailIn drops to 70, and zero is returned when nothing is available.
	/// </summary>
	internal int ReadInput(byte[] buffer, int start, int size)
	{
		int num = AvailIn;
		if (num > size)
		{
			num = size;
		}
		if (num == 0)
		{
			return 0;
		}
		AvailIn -= num;
		// The checksum covers the same bytes that are about to be copied, computed before NextIn
		// moves past them.
		if (DeflateState.mme())
		{
			Adler32Value = Adler32Utility.ahvl(Adler32Value, InputBuffer, NextIn, num);
		}
		Array.Copy(InputBuffer, NextIn, buffer, start, num);
		NextIn += num;
		TotalIn += num;
		return num;
	}
}
