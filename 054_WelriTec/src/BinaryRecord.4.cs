/*
 * Reads and writes a binary record laid out as a length-prefixed header, a 16-byte signature, a
 * checksum value and a trailer that runs to the end of the stream. ReadFrom fills the fields in
 * that order through cipher.mbl and Stream.Read, and WriteTo emits them in the same order, so the
 * two must change together. The accessors hand out and store the arrays themselves.
 */
using System;

using System.IO;

[CLSCompliant(false)]
internal class BinaryRecord
{
	private byte[] header;

	private byte[] trailer;

	private int checksum;

	private byte[] signature = new byte[16];

	private AgileCipher cipher = new AgileCipher();

	internal byte[] GetHeader()
	{
		return header;
	}

	internal void SetHeader(byte[] value)
	{
		header = value;
	}

	internal byte[] GetSignature()
	{
		return signature;
	}

	internal void SetSignature(byte[] value)
	{
		signature = value;
	}

	internal byte[] GetTrailer()
	{
		return trailer;
	}

	internal void SetTrailer(byte[] value)
	{
		trailer = value;
	}

	internal int GetChecksum()
	{
		return checksum;
	}

	internal void SetChecksum(int value)
	{
		checksum = value;
	}

	internal BinaryRecord()
	{
	}

	internal BinaryRecord(Stream stream)
	{
		ReadFrom(stream);
	}

	internal void ReadFrom(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
		}
		byte[] buffer = new byte[4];
		int headerLength = cipher.mbl(stream, buffer);
		// The prefix must be non-negative and no larger than the bytes left in the stream, so a
		// corrupt length is rejected before the header array is allocated.
		if (headerLength < 0 || headerLength > stream.Length - stream.Position)
		{
			throw new InvalidDataException();
		}
		header = new byte[headerLength];
		stream.Read(header, 0, headerLength);
		stream.Read(signature, 0, signature.Length);
		checksum = cipher.mbl(stream, buffer);
		// The trailer takes everything after the checksum, so it is empty when the stream ends
		// there; this needs a stream that reports Length.
		int trailerLength = (int)(stream.Length - stream.Position);
		trailer = new byte[trailerLength];
		stream.Read(trailer, 0, trailerLength);
	}

	internal void WriteTo(Stream stream)
	{
		int headerLength = header.Length;
		cipher.mbl(stream, headerLength);
		stream.Write(header, 0, headerLength);
		stream.Write(signature, 0, signature.Length);
		cipher.mbl(stream, checksum);
		int trailerLength = trailer.Length;
		stream.Write(trailer, 0, trailerLength);
	}
}
