// Written from its callers for WT167 (session 26): the IPictureData members (WelriTec.3) ShapeProperties2.2 lacks, over the
// members it has under other names (SetImage, ImageContent, HasImageContent, CropSize, ImageType, ImageFileFormat,
// Description / FileName's setter, key 4103). Save writes GetBytes(); the one body that is new.
using System.IO;

internal partial class ShapeProperties2
{
	void IPictureData.LoadImage(System.Drawing.Image image)
	{
		SetImage(image);
	}

	void IPictureData.LoadImage(Stream stream)
	{
		SetImage(stream);
	}

	void IPictureData.LoadImage(string path)
	{
		SetImage(path);
	}

	void IPictureData.Save(Stream stream)
	{
		byte[] bytes = GetBytes();
		stream.Write(bytes, 0, bytes.Length);
	}

	void IPictureData.Save(string path)
	{
		File.WriteAllBytes(path, GetBytes());
	}

	byte[] IPictureData.ImageBytes
	{
		get { return ImageContent; }
		set { ImageContent = value; }
	}

	bool IPictureData.HasImage
	{
		get { return HasImageContent; }
	}

	WelriTec.Fields.Shape.ImageSize IPictureData.ImageInfo
	{
		get { return CropSize; }
	}

	// BlipImageType and Codec both hold the MS-ODRAW MSOBLIPTYPE values (Emf 2 .. Dib/Bmp 7).
	WelriTec.Codec IPictureData.Format
	{
		get { return (WelriTec.Codec)ImageType; }
	}

	bool IPictureData.IsMetafile
	{
		get { return ImageHelper.IsWmfOrEmfFormat(ImageFileFormat); }
	}

	// Key 4103: Description reads it, FileName's setter writes it.
	string IPictureData.Title
	{
		get { return Description; }
		set { FileName = value; }
	}
}
