/*
 * Reads and writes a record made of a unit count followed by that many two-byte units of raw
 * bytes; Read checks the count before reading, and Write emits the same layout.
 */
using System.IO;

internal class PayloadRecord: RecordBase
{
	private int unitCount;

	private byte[] payload;

	internal int UnitCount
	{
		get
		{
			return this.unitCount;
		}
		set
		{
			this.unitCount=value;
		}
	}

	internal byte[] Payload
	{
		get
		{
			return this.payload;
		}
		set
		{
			this.payload=value;
		}
	}

	protected override void Read(BinaryReader A_0)
	{
		this.UnitCount=BinaryHelper.ReadValue(A_0);
		// Capping at int.MaxValue / 2 keeps UnitCount * 2 from overflowing; 1,073,741,823 units
		// gives 2,147,483,646 bytes.
		if (this.UnitCount < 0 || this.UnitCount > int.MaxValue / 2)
		{
			throw new InvalidDataException("Unit count is out of range.");
		}
		this.Payload=ReadPayload(A_0, this.UnitCount * 2);
	}

	private static byte[] ReadPayload(BinaryReader reader, int byteCount)
	{
		const int chunkSize = 81920;
		if (byteCount <= chunkSize)
		{
			return reader.ReadBytes(byteCount);
		}
		using (MemoryStream buffer = new MemoryStream())
		{
			int remaining = byteCount;
			// Larger payloads are read in 81,920-byte chunks.
			while (remaining > 0)
			{
				byte[] chunk = reader.ReadBytes(remaining < chunkSize ? remaining : chunkSize);
				// An empty chunk means the stream has ended, so a shorter array is returned
				// instead of throwing.
				if (chunk.Length == 0)
				{
					break;
				}
				buffer.Write(chunk, 0, chunk.Length);
				remaining -= chunk.Length;
			}
			return buffer.ToArray();
		}
	}

	protected override void Write(BinaryWriter A_0)
	{
		BinaryHelper.WriteValue(A_0, this.UnitCount);
		// Payload bytes follow with no separate length prefix.
		A_0.Write(this.Payload);
	}
}
