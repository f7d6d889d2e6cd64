// Written from its callers (Base64Decoder, QuotedPrintableEncoder, StreamCopyDecoder, UuEncoder, UuDecoder,
// EncodedWordDecoder, EncodedWordEncoder, TextDecoding, MimeReader, and as Base64Transform QuotedPrintableDecoder and the
// other converter copies): the base of the byte converters of MIME transfer encodings, with the shared lookup tables
// and the stream loop that runs a converter over a whole stream.
using System;
using System.IO;

internal abstract class EncoderBase : IDisposable
{
	private const string Base64Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

	/// <summary>
	/// CR LF.
	/// </summary>
	internal static readonly byte[] fqr = { 13, 10 };

	/// <summary>
	/// The upper-case hexadecimal digits.
	/// </summary>
	internal static readonly byte[] fqs = System.Text.Encoding.ASCII.GetBytes("0123456789ABCDEF");

	internal static class ap
	{
		/// <summary>
		/// The base64 alphabet.
		/// </summary>
		internal static readonly byte[] fqv = System.Text.Encoding.ASCII.GetBytes(Base64Alphabet);

		/// <summary>
		/// Byte to base64 digit value; 64 and above for bytes that are no base64 digit.
		/// </summary>
		internal static readonly byte[] fqw = BuildBase64Map(0);

		/// <summary>
		/// Byte to hexadecimal digit value; above 15 for bytes that are no hex digit.
		/// </summary>
		internal static readonly byte[] fqx = BuildHexMap();
	}

	/// <summary>
	/// The tables under the names the Base64Transform converters use: the base64 alphabet (epq), byte to hex digit value
	/// (eps) and the per-byte class flags (ept).
	/// </summary>
	internal static class aj
	{
		internal static readonly byte[] epq = ap.fqv;
		internal static readonly byte[] eps = ap.fqx;
		internal static readonly byte[] ept = CharTables.CharFlags;
	}

	/// <summary>
	/// The upper-case hexadecimal digits (as fqs).
	/// </summary>
	internal static byte[] epn
	{
		get { return fqs; }
	}

	internal static byte[] HexDigits
	{
		get { return fqs; }
	}

	/// <summary>
	/// Checks the ranges of a conversion call (as fqt).
	/// </summary>
	internal static void epo(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount)
	{
		fqt(input, inputIndex, inputCount, output, outputIndex, outputCount);
	}

	internal static void ValidateArguments(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount)
	{
		fqt(input, inputIndex, inputCount, output, outputIndex, outputCount);
	}

	internal static class CharTables
	{
		/// <summary>
		/// As ap.fqw, indexed from the blank (byte - 32).
		/// </summary>
		internal static readonly byte[] Base64Map = BuildBase64Map(32);

		internal static readonly byte[] HexMap = BuildHexMap();

		/// <summary>
		/// Per byte: 64 marks white space (blank, tab, CR, LF).
		/// </summary>
		internal static readonly byte[] CharFlags = BuildCharFlags();
	}

	private static byte[] BuildBase64Map(int start)
	{
		byte[] map = new byte[256 - start];
		for (int i = 0; i < map.Length; i++)
			map[i] = 255;
		for (int i = 0; i < Base64Alphabet.Length; i++)
			map[Base64Alphabet[i] - start] = (byte)i;
		return map;
	}

	private static byte[] BuildHexMap()
	{
		byte[] map = new byte[256];
		for (int i = 0; i < map.Length; i++)
			map[i] = 255;
		for (int i = 0; i < 10; i++)
			map['0' + i] = (byte)i;
		for (int i = 0; i < 6; i++)
		{
			map['A' + i] = (byte)(10 + i);
			map['a' + i] = (byte)(10 + i);
		}
		return map;
	}

	private static byte[] BuildCharFlags()
	{
		byte[] flags = new byte[256];
		flags[' '] = 64;
		flags['\t'] = 64;
		flags['\r'] = 64;
		flags['\n'] = 64;
		// 16 marks the bytes an encoded word (RFC 2047 "Q") must write as "=XX": all but letters, digits and ! * + - /.
		for (int i = 0; i < 128; i++)
		{
			bool plain = (i >= 'A' && i <= 'Z') || (i >= 'a' && i <= 'z') || (i >= '0' && i <= '9') || i == '!' || i == '*' || i == '+' || i == '-' || i == '/';
			if (!plain)
				flags[i] |= 16;
		}
		return flags;
	}

	internal static bool IsWhitespace(byte value)
	{
		return (CharTables.CharFlags[value] & 64) != 0;
	}

	/// <summary>
	/// Checks the ranges of a conversion call.
	/// </summary>
	internal static void fqt(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount)
	{
		if (inputCount != 0 && input == null)
			throw new ArgumentNullException("input");
		if (inputIndex < 0 || inputCount < 0 || (input != null && inputIndex + inputCount > input.Length))
			throw new ArgumentOutOfRangeException("inputIndex");
		if (output == null)
			throw new ArgumentNullException("output");
		if (outputIndex < 0 || outputCount < 0 || outputIndex + outputCount > output.Length)
			throw new ArgumentOutOfRangeException("outputIndex");
	}

	/// <summary>
	/// Copies count bytes.
	/// </summary>
	internal static void fqt(byte[] source, int sourceIndex, byte[] target, int targetIndex, int count)
	{
		Buffer.BlockCopy(source, sourceIndex, target, targetIndex, count);
	}

	/// <summary>
	/// True for a whitespace byte (as IsWhitespace).
	/// </summary>
	internal static bool fqt(byte value)
	{
		return IsWhitespace(value);
	}

	/// <summary>
	/// True when the first length bytes of buffer from offset start with marker.
	/// </summary>
	internal static bool fqt(byte[] buffer, int offset, byte[] marker, int length)
	{
		if (length < marker.Length)
			return false;
		for (int i = 0; i < marker.Length; i++)
		{
			if (buffer[offset + i] != marker[i])
				return false;
		}
		return true;
	}

	// A converter overrides one of the names below for each step; each default hands on to the next name.
	internal virtual EncoderBase Clone() { return CreateCopy(); }
	internal virtual EncoderBase CreateCopy() { throw new NotSupportedException(); }

	/// <summary>
	/// Converts input into output; progress gets the bytes read (Width), written (Height) and whether all is done (Visible).
	/// </summary>
	internal virtual void __n5feceb66ffc86f38d952786c(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		Convert(input, inputIndex, inputCount, output, outputIndex, outputCount, flush, progress);
	}

	internal virtual void Convert(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		Encode(input, inputIndex, inputCount, output, outputIndex, outputCount, flush, progress);
	}

	internal virtual void Encode(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		EncodeInto(input, inputIndex, inputCount, output, outputIndex, outputCount, flush, progress);
	}

	internal virtual void EncodeInto(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		Decode(input, inputIndex, inputCount, output, outputIndex, outputCount, flush, progress);
	}

	internal virtual void Decode(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		rht(input, inputIndex, inputCount, output, outputIndex, outputCount, flush, progress);
	}

	internal virtual void rht(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// The most output bytes inputCount bytes can give.
	/// </summary>
	internal virtual int __n5feceb66ffc86f38d952786c(int inputCount) { return GetMaxEncodedLength(inputCount); }
	internal virtual int GetMaxEncodedLength(int inputCount) { return GetMaxDecodedLength(inputCount); }
	internal virtual int GetMaxDecodedLength(int inputCount) { return GetEncodedSize(inputCount); }
	internal virtual int GetEncodedSize(int inputCount) { return inputCount * 4 + 256; }

	internal virtual void __n5feceb66ffc86f38d952786c() { Reset(); }
	internal virtual void Reset() { ResetState(); }
	internal virtual void ResetState() { rht(); }
	internal virtual void rht() { }

	// The conversion and reset steps under the names TextDecoding calls them by.
	internal void fqt(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		__n5feceb66ffc86f38d952786c(input, inputIndex, inputCount, output, outputIndex, outputCount, flush, progress);
	}

	internal void fqt()
	{
		__n5feceb66ffc86f38d952786c();
	}

	protected virtual void HandleEndOfInput(bool flush) { }

	public void Dispose()
	{
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing) { fqt(disposing); }

	// The release step under the name the converters (UuDecoder, EncodedWordEncoder) override and call.
	protected virtual void fqt(bool disposing) { rht(disposing); }
	protected virtual void rht(bool disposing) { epo(disposing); }
	protected virtual void epo(bool disposing) { }

	/// <summary>
	/// Runs the converter over all of input and writes the result to output.
	/// </summary>
	internal void Decode(Stream input, Stream output)
	{
		byte[] inBuffer = new byte[4096];
		byte[] outBuffer = new byte[__n5feceb66ffc86f38d952786c(inBuffer.Length) + 16];
		WindowSettings progress = new WindowSettings();
		int read;
		while ((read = input.Read(inBuffer, 0, inBuffer.Length)) > 0)
			Run(inBuffer, read, outBuffer, false, progress, output);
		Run(inBuffer, 0, outBuffer, true, progress, output);
	}

	private void Run(byte[] inBuffer, int count, byte[] outBuffer, bool flush, WindowSettings progress, Stream output)
	{
		int offset = 0;
		while (true)
		{
			__n5feceb66ffc86f38d952786c(inBuffer, offset, count - offset, outBuffer, 0, outBuffer.Length, flush, progress);
			if (progress.Height > 0)
				output.Write(outBuffer, 0, progress.Height);
			offset += progress.Width;
			if (offset >= count && (!flush || progress.Visible || progress.Height == 0))
				return;
			if (progress.Width == 0 && progress.Height == 0)
				return;
		}
	}
}
