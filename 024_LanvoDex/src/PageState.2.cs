/// <summary>
/// Record of six long values that follow its RecordHeader2, read and written through BinaryHelper.
/// </summary>
internal class PageState : RecordBase
{
	internal RecordHeader2 Header { get; private set; }

	public long Left { get; set; }

	public long Right { get; set; }

	public long Top { get; set; }

	public long Height { get; set; }

	public long Width { get; set; }

	public long Bottom { get; set; }

	public PageState()
	{
		this.Header = new RecordHeader2();
	}

	/// <summary>
	/// The order Left, Right, Top, Height, Width, Bottom must match WriteFields exactly, or on a
	/// round trip the values land in the wrong properties.
	/// </summary>
	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		Header.__n5feceb66ffc86f38d952786c(reader);
		Left = BinaryHelper.hyg(reader);
		Right = BinaryHelper.hyg(reader);
		Top = BinaryHelper.hyg(reader);
		Height = BinaryHelper.hyg(reader);
		Width = BinaryHelper.hyg(reader);
		Bottom = BinaryHelper.hyg(reader);
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		Header.__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.hyf(writer, Left);
		BinaryHelper.hyf(writer, Right);
		BinaryHelper.hyf(writer, Top);
		BinaryHelper.hyf(writer, Height);
		BinaryHelper.hyf(writer, Width);
		BinaryHelper.hyf(writer, Bottom);
	}
}
