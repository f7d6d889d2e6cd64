/*
 * Writes a one-byte marker followed by its PayloadData body into a byte buffer, or writes the
 * marker and the body's three vector components to a BinaryWriter.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.CompilerServices;
[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
internal class PacketHeader : ByteBlock
{
	internal byte marker;

	internal PayloadData body;

	/// <summary>
	/// Creates the body up front so WriteTo and WriteState have a payload to serialize.
	/// </summary>
	internal PacketHeader()
	{
		body = new PayloadData();
	}

	[SpecialName]
	internal byte GetMarker()
	{
		return marker;
	}

	[SpecialName]
	internal void SetMarker(byte value)
	{
		marker = value;
	}

	[SpecialName]
	internal PayloadData GetBody()
	{
		return body;
	}

	[SpecialName]
	internal override int Kind()
	{
		return 13;
	}

	internal override void ReadFrom(byte[] buffer, int offset)
	{
		marker = buffer[offset];
		offset++;
	}

	internal override int WriteTo(byte[] buffer, int offset)
	{
		buffer[offset] = marker;
		offset++;
		// The result adds one for the marker byte to whatever body.hqa returns, so 12 becomes 13.
		return body.hqa(buffer, offset) + 1;
	}

	internal void WriteState(BinaryWriter writer)
	{
		writer.Write(marker);
		// The stream gets the marker first, then umi, umj and umk in that order.
		Vector3Data vector = body.hpw();
		writer.Write(vector.umi);
		writer.Write(vector.umj);
		writer.Write(vector.umk);
	}
}
