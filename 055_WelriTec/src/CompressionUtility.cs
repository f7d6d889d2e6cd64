/*
 * Compresses and decompresses byte arrays and streams by passing the data through a codec stream
 * that is chosen by compression method, either Stored or Deflated. The byte-array methods wrap
 * their input in a MemoryStream and hand it to the matching stream method, and every path creates
 * its codec stream through CreateCodecStream. Each codec stream is disposed before any result is
 * read. The methods that compress into a caller's stream return the number of bytes added,
 * measured from that stream's Position.
 */
using System;
using System.IO;

internal class CompressionUtility
{
	private CompressionUtility()
	{
	}

	public static byte[] DecompressBytesWithSize(byte[] A_0, int A_1, Spire.Compression.Zip.CompressionMethod A_2)
	{
		Stream stream = new MemoryStream(A_0);
		byte[] result;
		try
		{
			result = CompressionUtility.DecompressStreamWithSize(stream, A_1, A_2);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		return result;
	}

	public static byte[] DecompressStreamWithSize(Stream A_0, int A_1, Spire.Compression.Zip.CompressionMethod A_2)
	{
		// When A_1 is 0, the input length is used instead. For example, a 500-byte compressed
		// input starts with a 500-byte buffer. This value only presizes the MemoryStream and does
		// not cap the output.
		if (A_1 == 0)
		{
			A_1 = (int)A_0.Length;
		}
		MemoryStream result = new MemoryStream(A_1);
		Stream stream = CompressionUtility.CreateCodecStream(A_2, A_0, Spire.Compression.Zip.CompressionMode.Decompress);
		try
		{
			StringHelper.CopyStream(stream, result);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		// ToArray copies only the bytes actually written, not the unused capacity.
		return result.ToArray();
	}

	public static byte[] CompressBytes(byte[] A_0, Spire.Compression.Zip.CompressionMethod A_1)
	{
		Stream stream = new MemoryStream(A_0);
		byte[] result;
		try
		{
			result = CompressionUtility.CompressStreamToBytes(stream, A_1);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		return result;
	}

	public static byte[] CompressStreamToBytes(Stream A_0, Spire.Compression.Zip.CompressionMethod A_1)
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		try
		{
			CompressionUtility.CompressStreamInto(A_0, memoryStream, A_1);
			result = memoryStream.ToArray();
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	public static int CompressStreamInto(Stream A_0, MemoryStream A_1, Spire.Compression.Zip.CompressionMethod A_2)
	{
		// The starting Position is recorded so the result counts only the bytes appended. For
		// example, starting at 100 and ending at 160 returns 60.
		int position = (int)A_1.Position;
		Stream stream = CompressionUtility.CreateCodecStream(A_2, A_1, Spire.Compression.Zip.CompressionMode.Compress);
		try
		{
			StringHelper.CopyStream(A_0, stream);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		// Position is read after the codec stream is disposed, so any output written during
		// disposal is counted.
		return (int)A_1.Position - position;
	}

	/// <summary>
	/// Compresses A_2 bytes of A_0, starting at offset A_1, into A_3 and returns how far A_3's
	/// Position advanced.
	/// </summary>
	public static int WriteCompressedBytes(byte[] A_0, int A_1, int A_2, Stream A_3, Spire.Compression.Zip.CompressionMethod A_4)
	{
		int position = (int)A_3.Position;
		Stream stream = CompressionUtility.CreateCodecStream(A_4, A_3, Spire.Compression.Zip.CompressionMode.Compress);
		try
		{
			stream.Write(A_0, A_1, A_2);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		return (int)A_3.Position - position;
	}

	private static Stream CreateCodecStream(Spire.Compression.Zip.CompressionMethod A_0, Stream A_1, Spire.Compression.Zip.CompressionMode A_2)
	{
		Spire.Compression.Zip.CompressionMethod compressionMethod = A_0;
		// Only Stored and Deflated are handled, and any other method throws
		// InvalidOperationException.
		if (compressionMethod == Spire.Compression.Zip.CompressionMethod.Stored)
		{
			return new StoredCodecStream(A_1, A_2, true);
		}
		if (compressionMethod == Spire.Compression.Zip.CompressionMethod.Deflated)
		{
			return new DeflateCodecStream(A_1, A_2, true);
		}
		throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.DecryptString("⊭ᖰ᏶ᆶᆱ᏶ᅠᎯᏮᅹᎯᏲᅵᏱ艿㟾㟠㟮㟴㟣㟷㟣㟺㟹㟾➌㟻㟰㟥㟰㟩㟯㟸㟣㟷㟸㟱㟹㟺㟳㟣㟾㟰㟾㟮㟣㟠㟮㟯㟹㟺㟮㟳㟥㟹㟶㟹㠽㟯㟣㟳㟣㟷㟣㟰㟩㟣㟱㟫㟮㟥㟫㠶㟢㟲㟸㟹㟮㟯", 6));
	}
}
