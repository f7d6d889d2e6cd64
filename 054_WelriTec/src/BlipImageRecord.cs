using WelriTec.Fields.Shape;
using System;
using System.Drawing;
using System.IO;
using WelriTec.Documents;

/// <summary>
/// Represents resource properties for a blip.
/// </summary>
internal class BlipImageRecord : BlipRecord
{
	#region Fields

	private ImageDataReader imageDataReader;

	/// <summary>
	/// Contains blip image.
	/// </summary>
	private byte[] imageData;

	/// <summary>
	/// Image processing method.
	/// </summary>
	private WelriTec.Fields.Shape.PresetTexture texture;

	#endregion // Fields

	#region Constructor(s)

	/// <summary>
	/// Initializes a new instance of the BlipImageRecord.
	/// </summary>
	internal BlipImageRecord() {}

	/// <summary>
	/// Initializes a new instance of the BlipImageRecord class.
	/// </summary>
	/// <param name="uid">A unique identifier (UID) of the associated Blip.</param>
	/// <param name="image">Image to add.</param>
	/// <param name="texture">Texture method.</param>
	internal BlipImageRecord(Guid uid, Byte[] image, WelriTec.Fields.Shape.PresetTexture texture)
		: base(uid)
	{
		this.texture = texture;

		Image img = ImageUtilities.LoadImage(ImageUtilities.CreateStream(image));
		DetectImageType(img);

		if(GetImageType() == WelriTec.Documents.BlipImageType.Jpeg ||
		   GetImageType() == WelriTec.Documents.BlipImageType.Png||
			GetImageType() == WelriTec.Documents.BlipImageType.Bmp)
			imageData = image;
		else
			throw new InvalidOperationException("BlipImage: Unexpected image type.");
	}


	#endregion // Constructor(s)

	#region Methods

	/// <summary>
	/// Fills object data from stream.
	/// </summary>
	/// <param name="reader"></param>
	protected override void ReadData(BinaryReader reader)
	{
		int pos = (int)reader.BaseStream.Position;
		ReadHeader(reader);

		texture = (WelriTec.Fields.Shape.PresetTexture)reader.ReadByte();

		int step = (int)reader.BaseStream.Position - pos;
		int toRead = GetHeader().GetLength() - step;
		imageDataReader = new ImageDataReader(reader, (int) reader.BaseStream.Position, toRead, GetImageType());

		reader.BaseStream.Position = pos + GetHeader().GetLength();
	}

	protected override void WriteData(BinaryWriter writer)
	{
		GetImageData();
		WriteHeader(writer);
		writer.Write((byte)texture);

		if (GetImageType() == BlipImageType.Bmp)
		{
			// Skipping BitmapFileHeader only
			writer.Write(imageData, 14, imageData.Length - 14);
		}
		else
			writer.Write(imageData);
	}

	#endregion // Methods

	#region Properties

	/// <summary>
	/// Gets image data.
	/// </summary>
	/// <value>Image data.</value>
	internal override byte[] GetImageData()
	{
		if (imageData == null && imageDataReader != null) imageData = imageDataReader.Read();
		return imageData;
	}

	internal override WelriTec.Fields.Shape.PresetTexture GetTexture()
	{
		return texture;
	}


	#endregion Properties

	#region Inner Classes
	private class ImageDataReader
	{
		private readonly BinaryReader reader;
		private readonly int position;
		private readonly int size;
		private readonly BlipImageType imageType;

		internal ImageDataReader(BinaryReader reader, int streamPos, int sizeToRead, BlipImageType biType)
		{
			this.reader = reader;
			position = streamPos;
			size = sizeToRead;
			imageType = biType;
		}

		/// <summary>
		/// Reads image data block.
		/// </summary>
		/// <returns></returns>
		internal byte[] Read()
		{
			reader.BaseStream.Position = position;

			if (imageType == WelriTec.Documents.BlipImageType.Bmp)
				return ImageUtilities.ReadBitmapData(reader, size);

			return reader.ReadBytes(size);
		}
	}
	#endregion
}
