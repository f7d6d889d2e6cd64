/*
 * Compresses and decompresses byte arrays and streams by passing the data through a codec stream
 * picked from a CompressionMethod, copied with Utilities2.CopyStream. The array overloads wrap
 * their input in a MemoryStream and call the stream methods, which get their codec from
 * CreateCodecStream. Codec streams leave the underlying stream open, so callers keep ownership of
 * the streams they pass in.
 */
using System;
using System.IO;
using System.IO.Compression;
using Spire.Compression.Zip;
using WelriTec;

internal class ZipCompressionHelper
{
	private ZipCompressionHelper()
	{
	}

	public static byte[] DecompressLength(byte[] A_0, int A_1, CompressionMethod A_2)
	{
		using (MemoryStream memoryStream = new MemoryStream(A_0))
		{
			return DecompressStreamLength(memoryStream, A_1, A_2);
		}
	}

	public static byte[] DecompressStreamLength(Stream A_0, int A_1, CompressionMethod A_2)
	{
		// A length of zero means no size hint was given, so the whole input stream's length
		// becomes the output buffer's initial capacity.
		if (A_1 == 0)
		{
			A_1 = (int)A_0.Length;
		}
		using (MemoryStream memoryStream = new MemoryStream(A_1))
		{
			using (Stream source = CreateCodecStream(A_2, A_0, CompressionMode.Decompress))
			{
				Utilities2.CopyStream(source, memoryStream);
			}
			return memoryStream.ToArray();
		}
	}

	public static byte[] CompressBytes(byte[] A_0, CompressionMethod A_1)
	{
		byte[] result;
		using (MemoryStream a_ = new MemoryStream(A_0))
		{
			byte[] array = CompressToArray(a_, A_1);
			result = array;
		}
		return result;
	}

	public static byte[] CompressToArray(Stream A_0, CompressionMethod A_1)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			CompressStreamInto(A_0, memoryStream, A_1);
			byte[] array = memoryStream.ToArray();
			result = array;
		}
		return result;
	}

	public static int CompressStreamInto(Stream A_0, MemoryStream A_1, CompressionMethod A_2)
	{
		// Returns the bytes appended, as the position difference; the codec stream is disposed
		// first so its buffered output reaches A_1.
		int num = (int)A_1.Position;
		using (Stream a_ = CreateCodecStream(A_2, A_1, CompressionMode.Compress))
		{
			Utilities2.CopyStream(A_0, a_);
		}
		return (int)A_1.Position - num;
	}

	public static int CompressBytesInto(byte[] A_0, int A_1, int A_2, Stream A_3, CompressionMethod A_4)
	{
		int num = (int)A_3.Position;
		using (Stream stream = CreateCodecStream(A_4, A_3, CompressionMode.Compress))
		{
			stream.Write(A_0, A_1, A_2);
		}
		return (int)A_3.Position - num;
	}

	private static Stream CreateCodecStream(CompressionMethod A_0, Stream A_1, CompressionMode A_2)
	{
		if (A_0 == CompressionMethod.Stored)
		{
			return new ZlibDataStream(A_1, A_2, true);
		}
		if (A_0 == CompressionMethod.Deflated)
		{
			return new DeflateStream(A_1, A_2, true);
		}
		// Any method other than Stored or Deflated is rejected.
		string message = BookmarkStart.b("NDZkMjAxY2U2OTM5MWFmOWI3ODZmMDE4ZWI1NzZjNWViMWJhNDUzNjMzMzc0NjA0ZjJmNzhkMmYzMTQxMmNjNA==", 2);
		throw new InvalidOperationException(message);
	}
}
