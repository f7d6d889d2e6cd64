/// <summary>
/// Reads and writes a fixed-order binary record: a nested HeaderBlock of two values, then a
/// version, then three values of which only the middle one is kept as offset.
/// </summary>
internal class FileHeader2 : RecordBase
{
	internal int version;
	private long offset;
	internal HeaderBlock header = new HeaderBlock();
	protected override void Read(System.IO.BinaryReader A_0)
	{
		header.__n5feceb66ffc86f38d952786c(A_0);
		version = BinaryHelper.ise(A_0);
		BinaryHelper.isd(A_0);
		offset = BinaryHelper.isd(A_0);
		BinaryHelper.isd(A_0);
	}
	protected override void Write(System.IO.BinaryWriter A_0)
	{
		header.__n06de973bb45531d52cdbd483(A_0);
		BinaryHelper.isc(A_0, version);
		// The value skipped by Read is not kept, so Write emits 0 in each of those two positions.
		BinaryHelper.isc(A_0, 0L);
		BinaryHelper.isc(A_0, offset);
		BinaryHelper.isc(A_0, 0L);
	}
	internal class HeaderBlock : RecordBase
	{
		private long firstValue;
		private long secondValue;
		protected override void Read(System.IO.BinaryReader A_0)
		{
			firstValue = BinaryHelper.isd(A_0);
			secondValue = BinaryHelper.isd(A_0);
		}
		protected override void Write(System.IO.BinaryWriter A_0)
		{
			BinaryHelper.isc(A_0, firstValue);
			BinaryHelper.isc(A_0, secondValue);
		}
	}
}
