/*
 * Stores four 32-bit integers as a 16-byte payload. The stream order is SecondCode, FourthCode,
 * ThirdCode, FirstCode, which is not the order of the names, and the read and write sides must
 * keep that same order.
 */
using System.IO;

internal class PageInfo : RecordBase
{
	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	internal int FirstCode { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	internal int FourthCode { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	internal int SecondCode { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	internal int ThirdCode { get; set; }

	#endregion

	#region Methods

	protected override void ReadPayload(BinaryReader br)
	{
		// Each ReadInt32 consumes 4 little-endian bytes, so a payload shorter than 16 bytes throws
		// EndOfStreamException partway through.
		this.SecondCode = br.ReadInt32();
		this.FourthCode = br.ReadInt32();
		this.ThirdCode = br.ReadInt32();
		this.FirstCode = br.ReadInt32();
	}

	protected override void WritePayload(BinaryWriter bw)
	{
		bw.Write(this.SecondCode);
		bw.Write(this.FourthCode);
		bw.Write(this.ThirdCode);
		bw.Write(this.FirstCode);
	}

	#endregion
}
