/*
 * Picks tag 1761 when both niz() and njb() are non-null and 1760 otherwise, treats 1761 as a
 * terminator, reports size 17 for 1760 and 33 for any other tag, and on Read only throws unless
 * ValueBuffer.vms accepts the stream against CreateTag.
 */
using System.IO;

internal class TagRecord : TagRecordBase
{
	public static ValueBuffer CreateTag()
	{
		ValueBuffer buffer = new ValueBuffer();
		buffer.vmv(0);
		buffer.vms((short)1760);
		buffer.vms((short)1761);
		buffer.vmt(61470);
		return buffer;
	}

	public override ValueBuffer Create()
	{
		return CreateTag();
	}

	protected override bool IsTerminator()
	{
		return njd().xsp() == 1761;
	}

	protected override int GetSize()
	{
		if (njd().xsp() != 1760)
		{
			return 33;
		}
		return 17;
	}

	protected override short ResolveTag()
	{
		if (niz() != null && njb() != null)
		{
			return 1761;
		}
		return 1760;
	}

	protected override void Read(BinaryReader A_0)
	{
		if (!ValueBuffer.vms(CreateTag(), A_0))
		{
			throw new System.Exception("无效的命令标签, aW={");
		}
	}
}
