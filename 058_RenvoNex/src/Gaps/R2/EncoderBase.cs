// Gap written from its callers (Base64Decoder, QuotedPrintableEncoder, StreamCopyDecoder, UuEncoder, EncodedWordDecoder,
// EncodedWordEncoder, TextDecoding, MimeReader): the base of the byte converters of MIME transfer encodings, with the
// shared lookup tables and the stream loop that runs a converter over a whole stream.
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
		throw new NotSupportedException();
	}

	/// <summary>
	/// The most output bytes inputCount bytes can give.
	/// </summary>
	internal virtual int __n5feceb66ffc86f38d952786c(int inputCount) { return GetMaxEncodedLength(inputCount); }
	internal virtual int GetMaxEncodedLength(int inputCount) { return inputCount * 4 + 256; }

	internal virtual void __n5feceb66ffc86f38d952786c() { Reset(); }
	internal virtual void Reset() { ResetState(); }
	internal virtual void ResetState() { }

	protected virtual void HandleEndOfInput(bool flush) { }

	public void Dispose()
	{
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing) { }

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
