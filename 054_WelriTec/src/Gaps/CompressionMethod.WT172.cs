// Written from its callers (BlipShape, EmfPictureBlip: the compression byte of the EMF/WMF metafile blip) for WT172; values are MS-ODRAW's OfficeArtMetafileHeader compression field.
namespace WelriTec.Core.Escher
{
	internal enum CompressionMethod : byte
	{
		msocompressionDeflate = 0x00,
		msocompressionNone = 0xFE,
	}
}
