/// <summary>
/// Serializes an ObjectState followed by acxx; reading first checks the stream against the
/// CreateHeader header, which writing does not emit.
/// </summary>
internal class RecordBlock : RecordBase
{
	internal RecordBlock()
	{
		this.acxy = new ObjectState();
	}

	public static RecordHeader CreateHeader()
	{
		RecordHeader spr = new RecordHeader();
		spr.tpz(0);
		spr.tpy(15);
		spr.tpx((short)0);
		spr.tpx(0xF00D);
		spr.tpw(4L);
		return spr;
	}

	protected override void ReadContent(System.IO.BinaryReader A_0)
	{
		// On mismatch this throws before any field is read; afterwards fields follow
		// WriteContent's order.
		if (!RecordHeader.tpw(RecordBlock.CreateHeader(), A_0))
		{
			throw new System.Exception("sp.shapeContainer");
		}
		this.acxy.__n5feceb66ffc86f38d952786c(A_0);
		this.acxx = BinaryHelper.hoz(A_0);
	}

	protected override void WriteContent(System.IO.BinaryWriter A_0)
	{
		this.acxy.__n0e6523810856a138a75dec70(A_0);
		BinaryHelper.hoy(A_0, this.acxx);
	}
}
