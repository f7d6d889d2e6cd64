/*
 * Reads a record as a character count followed by twice that many payload bytes, and writes the
 * count and payload back in the same order.
 */
using System.IO;
internal partial class StringRecord : RecordBase
{
	internal int CharacterCount
	{
		get
		{
			return this.arbo;
		}
		set
		{
			this.arbo = value;
		}
	}

	internal byte[] Payload
	{
		get
		{
			return this.arbp;
		}
		set
		{
			this.arbp = value;
		}
	}

	protected override void ReadFrom(BinaryReader A_0)
	{
		this.CharacterCount = StreamHelper.hya(A_0);
		// Two bytes per character, so a count of 5 reads 10 bytes; fewer come back if the stream
		// ends first.
		this.Payload = A_0.ReadBytes(this.CharacterCount * 2);
	}

	protected override void WriteTo(BinaryWriter A_0)
	{
		StreamHelper.hxy(A_0, this.CharacterCount);
		A_0.Write(this.Payload);
	}
}
