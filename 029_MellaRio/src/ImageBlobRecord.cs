internal class ImageBlobRecord : PacketBase
{
	private byte[] imageData;

	internal ImageBlobRecord()
	{
		ftx((short)144);
	}

	internal byte[] ImageData()
	{
		return imageData;
	}

	internal void SetImageData(byte[] value)
	{
		imageData = value;
	}

	internal override void WriteRecord(RecordWriter5 writer)
	{
		base.WriteRecord(writer);
		if (imageData != null)
		{
			writer.uoe(512);
			writer.Write((short)imageData.Length);
			writer.Write(imageData);
		}
	}
}
