/*
 * Compresses or decompresses byte arrays and streams with the method chosen by PsZipMethod. The
 * byte-array overloads wrap their data in a MemoryStream and hand it to the stream overloads.
 * Every path gets its codec stream from CreateStream, which picks a stream type for the method.
 * Decompression copies the codec stream into a MemoryStream and returns its bytes. CompressTo and
 * CompressBytesTo write into the caller's output and return how far its position moved.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base.Zip;
using LanvoDex.General.Paper.Drawing.Ps;

    internal class PsZipCompression
	{
		/// <summary>
		/// The private constructor leaves the class usable only through its static methods.
		/// </summary>
		private PsZipCompression()
		{
		}

		public static byte[] Decompress(byte[] data, int expectedLength, PsZipMethod method)
		{
			MemoryStream input = new MemoryStream(data);
			byte[] result;
			try
			{
				result = PsZipCompression.Decompress(input, expectedLength, method);
			}
			finally
			{
				if (input != null)
				{
					input.Dispose();
				}
			}
			return result;
		}

		public static byte[] Decompress(Stream input, int expectedLength, PsZipMethod method)
		{
			// Zero means no size hint, so the input's Length becomes the initial capacity, for
			// example 500 for a 500-byte input; this needs a seekable input.
			if (expectedLength == 0)
			{
				expectedLength = (int)input.Length;
			}
			MemoryStream memoryStream = new MemoryStream(expectedLength);
			Stream stream = PsZipCompression.CreateStream(method, input, CompressionMode.Decompress);
			try
			{
				sprḬ.ᜀ(stream, memoryStream);
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
			// ToArray returns only the bytes written, so the capacity hint never changes the
			// result's length.
			return memoryStream.ToArray();
		}

		public static byte[] Compress(byte[] data, PsZipMethod method)
		{
			MemoryStream input = new MemoryStream(data);
			byte[] result;
			try
			{
				result = PsZipCompression.Compress(input, method);
			}
			finally
			{
				if (input != null)
				{
					input.Dispose();
				}
			}
			return result;
		}

		public static byte[] Compress(Stream input, PsZipMethod method)
		{
			MemoryStream memoryStream = new MemoryStream();
			byte[] result;
			try
			{
				PsZipCompression.CompressTo(input, memoryStream, method);
				// This runs after the codec stream has been disposed, so bytes written during
				// disposal are included.
				result = memoryStream.ToArray();
			}
			finally
			{
				if (memoryStream != null)
				{
					memoryStream.Dispose();
				}
			}
			return result;
		}

		public static int CompressTo(Stream input, MemoryStream output, PsZipMethod method)
		{
			// The start position makes the result count only this call's bytes; from 100 to 160 it
			// returns 60.
			int num = (int)output.Position;
			Stream stream = PsZipCompression.CreateStream(method, output, CompressionMode.Compress);
			try
			{
				sprḬ.ᜀ(input, stream);
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
			return (int)output.Position - num;
		}

		public static int CompressBytesTo(byte[] data, int offset, int count, Stream output, PsZipMethod method)
		{
			int num = (int)output.Position;
			Stream stream = PsZipCompression.CreateStream(method, output, CompressionMode.Compress);
			try
			{
				stream.Write(data, offset, count);
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
			}
			return (int)output.Position - num;
		}

		private static Stream CreateStream(PsZipMethod method, Stream baseStream, CompressionMode mode)
		{
			switch (method)
			{
			case PsZipMethod.Deflate:
				return new RawDeflateStream(baseStream, mode, true);
			case PsZipMethod.Zlib:
				return new DeflateWriter2(baseStream, mode, true);
			default:
				// Any method other than Deflate or Zlib throws here.
				throw new InvalidOperationException("Unsupported CompressionMethod, this CompressionMethod is not supported");
			}
		}
	}
