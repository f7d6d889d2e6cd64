// Written from its callers (BlipRecord, BlipImageRecord, BitmapBlip, ImageHelper): the BLIP type of a .doc drawing picture, MS-ODRAW MSOBLIPTYPE (record type 0xF018 + value).
namespace WelriTec.Documents
{
	internal enum BlipImageType
	{
		NoImage = 0,
		Emf = 2,
		Wmf = 3,
		Pict = 4,
		Jpeg = 5,
		Png = 6,
		Bmp = 7
	}
}
