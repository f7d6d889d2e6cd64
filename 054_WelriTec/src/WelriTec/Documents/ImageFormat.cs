// The Word model's image format (what an image's bytes hold), written from its callers.
namespace WelriTec.Documents
{
	/// <summary>
	/// The format of a picture's image bytes: found by the header readers (ImageReader, ImageHeaderReader,
	/// ImageSizeReader, ImageHelper), given by the BLIP records and keyed by number in CodeNameTables and
	/// FormatRegistry. The numbers are those of CodeNameTables' own table (its twin ImageEncoder writes them:
	/// Bmp 8, Unknown 1, Jpeg 5, Pict 4, Emf 2, Png 6, Gif 10, Wmf 3, Tiff 11); 1 to 6 are the BLIP types of the
	/// .doc drawing (Escher) format, whose 0 means no image. Icon stands in no table and only lives in memory.
	/// </summary>
	internal enum ImageFormat
	{
		None = 0,
		Unknown = 1,
		Emf = 2,
		Wmf = 3,
		Pict = 4,
		Jpeg = 5,
		Png = 6,
		Bmp = 8,
		Gif = 10,
		Tiff = 11,
		Icon,

		Undefined = None,
		MacPICT = Pict
	}
}
