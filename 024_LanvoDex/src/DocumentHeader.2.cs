/*
 * Holds a fixed-layout header record. ReadFrom and WriteTo move it to and from a binary stream in
 * the same field order: a 32-bit value, a byte, a packed flags byte, nine raw bytes, a byte, two
 * 32-bit values and four trailing bytes, 28 bytes in all. The paired get/set methods read or
 * replace single fields without touching the stream.
 */
using System.IO;

internal partial class DocumentHeader : RecordBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public int Signature()
	{
		return this.ajpz;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Signature(int A_0)
	{
		this.ajpz = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Format()
	{
		return this.ajqa;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Format(byte A_0)
	{
		this.ajqa = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Category()
	{
		return this.ajqb;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Category(byte A_0)
	{
		this.ajqb = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Kind()
	{
		return this.ajqi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Kind(byte A_0)
	{
		this.ajqi = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Tag()
	{
		return this.ajqk;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Tag(byte A_0)
	{
		this.ajqk = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Marker()
	{
		return this.ajql;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Marker(byte A_0)
	{
		this.ajql = A_0;
	}

	protected override void ReadFrom(BinaryReader A_0)
	{
		int var_1;
		int var_2;
		int var_3;

		this.ajpz = A_0.ReadInt32();

		this.ajqa = A_0.ReadByte();

		// The flags byte packs Category in bits 0–1 and five booleans in bits 2–6, and bit 7 is
		// dropped. For example, 0x2D gives Category 1 with the 4, 8 and 32 flags set.
		var_2 = A_0.ReadByte();

		this.ajqb = (byte) (var_2 & 3);

		this.ajqc = (var_2 & 4) == 4;

		this.ajqd = (var_2 & 8) == 8;

		this.ajqe = (var_2 & 16) == 16;

		this.ajqf = (var_2 & 32) == 32;

		this.ajqg = (var_2 & 64) == 64;

		this.ajqh = new byte[9];

		for (var_1 = 0; var_1 < this.ajqh.Length; var_1++)
		{
			this.ajqh[var_1] = A_0.ReadByte();
		}

		this.ajqi = A_0.ReadByte();

		this.ajqj = A_0.ReadInt32();

		// The second 32-bit value is read only to advance the stream and is not kept.
		var_3 = A_0.ReadInt32();

		this.ajqk = A_0.ReadByte();

		this.ajql = A_0.ReadByte();

		this.ajqm = A_0.ReadByte();

		this.ajqn = A_0.ReadByte();
	}

	protected override void WriteTo(BinaryWriter A_0)
	{
		byte[] var_1;
		byte var_2;
		int var_3;

		A_0.Write(this.ajpz);

		A_0.Write(this.ajqa);

		A_0.Write((byte) (this.ajqb
			| (this.ajqc ? 4 : 0)
			| (this.ajqd ? 8 : 0)
			| (this.ajqe ? 16 : 0)
			| (this.ajqf ? 32 : 0)
			| (this.ajqg ? 64 : 0)));

		// Writes as many bytes as ajqh holds, and ReadFrom always fills it with nine.
		var_1 = this.ajqh;
		for (var_3 = 0; var_3 < var_1.Length; var_3++)
		{
			var_2 = var_1[var_3];

			A_0.Write(var_2);
		}

		A_0.Write(this.ajqi);

		A_0.Write(this.ajqj);

		// A zero 32-bit int goes where ReadFrom skipped a value, so that value is not
		// round-tripped.
		A_0.Write(0);

		A_0.Write(this.ajqk);

		A_0.Write(this.ajql);

		A_0.Write(this.ajqm);

		A_0.Write(this.ajqn);
	}
}
