// Written from its callers for WT167 (session 26): the EscherBlipRecord members (GetPictureData/SetPictureData, GetBlipRecord/
// SetBlipRecord, GetPresetTexture; BlipShape's names, PictureShape3 and the blip store call them) over BlipImage's own
// Data, Image and Texture. BlipImage is the JPEG/PNG/DIB blip PictureShape3 makes for a picture that is no metafile.
using WelriTec.Fields.Shape;

internal partial class BlipImage
{
	internal override PresetTexture GetPresetTexture()
	{
		return Texture;
	}

	internal override byte[] GetPictureData()
	{
		return Data;
	}

	internal override void SetPictureData(byte[] data)
	{
		Data = data;
	}

	internal override ImageData GetBlipRecord()
	{
		return Image;
	}

	internal override void SetBlipRecord(ImageData image)
	{
		Image = image;
	}
}
