/*
 * Holds one short code that Read fills and Write emits through BinaryHelper.hym, followed by 12
 * bytes that reading skips and writing zero-fills.
 */
using System.IO;

internal class CodeRecord : RecordBase
{
	private short code;

	[System.Runtime.CompilerServices.SpecialName]
	internal short Code()
	{
		return code;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCode(short A_0)
	{
		code = A_0;
	}

	protected override void Read(BinaryReader A_0)
	{
		SetCode(BinaryHelper.hym(A_0));
		A_0.ReadBytes(12);
	}

	protected override void Write(BinaryWriter A_0)
	{
		BinaryHelper.hym(A_0, Code());
		A_0.Write(new byte[12]);
	}

	public CodeRecord()
	{
	}
}
