/// <summary>
/// Holds an optional image byte array. WriteTo writes the base packet output, then, only when an
/// array is set, the value 512, the array length as a short, and the bytes.
/// </summary>
internal class ImageBlobRecord : PacketBase
{
	private byte[] imageData;

	internal ImageBlobRecord()
	{
		Tag(144);
	}

	internal byte[] ImageData()
	{
		return imageData;
	}

	internal void SetImageData(byte[] value)
	{
		imageData = value;
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		base.WriteTo(writer);
		if (imageData != null)
		{
			writer.WriteInt16(512);
			writer.Write((short)imageData.Length);
			writer.Write(imageData);
		}
	}
}
