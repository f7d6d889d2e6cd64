// Written from its callers (MimeBodyPart, MimePart2, MimePart3, RenvoNex.6): the Content-Transfer-Encoding of a MIME part.
namespace RenvoNex.Mime
{
	internal enum TransferEncoding
	{
		Unknown = -1,
		QuotedPrintable = 0,
		Base64 = 1,
		SevenBit = 2,
		EightBit = 3,
		Binary = 4,
		Bit7 = SevenBit,
	}
}
