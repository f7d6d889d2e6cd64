/*
 * PDF object kinds numbered 0 to 11, with Unknown at 0 as the default.
 */
namespace LanvoDex.IO
{
	internal enum PDFType
	{
		Unknown = 0,

		String = 1,

		Array = 2,

		Name = 3,

		Boolean = 4,

		Integer = 5,

		Real = 6,

		Reference = 7,

		Dictionary = 8,

		Stream = 9,

		Comment = 10,

		Null = 11
    }
}
