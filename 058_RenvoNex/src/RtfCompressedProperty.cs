/// <summary>
/// Writes an RTF-compressed property entry. The raw bytes are written first under the tag from
/// Size(), and when the data is non-empty and decompresses, the decompressed bytes follow as a
/// second item under Constants.zzh.
/// </summary>
internal class RtfCompressedProperty : EntryWriter
{
	protected override void Write(byte[] data, PropertyWriter2 writer)
	{
		writer.__n5feceb66ffc86f38d952786c(new PropertyItem(Size(), PropertyItem.DefaultTypeCode, data), PropertyItem.DefaultTypeCode, Size());
		if (data != null)
		{
			byte[] decompressed;
			// Null or empty data, or data that fails to decompress, produces only the first item.
			if (data.Length > 0 && RtfCompressionHelper.TryDecompress(data, out decompressed))
			{
				writer.__n5feceb66ffc86f38d952786c(new PropertyItem(Constants.zzh, PropertyItem.DefaultTypeCode, decompressed), PropertyItem.DefaultTypeCode, Constants.zzh);
			}
		}
	}
	public override PropertyValue CreateEntry()
	{
		return new RtfCompressedProperty();
	}
	public override string Name()
	{
		return DefaultName;
	}
	public override long Size()
	{
		return DefaultTag;
	}
	public static string DefaultName
	{
		get
		{
			return "RtfCompressed";
		}
	}
	public static long DefaultTag
	{
		get
		{
			return Constants.zup;
		}
	}
}
