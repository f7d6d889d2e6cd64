// Fields of QuotedPrintableDecoder (QuotedPrintableDecoder.cs) that its methods use and no chosen copy declares: where the
// decoder is in an "=XX" escape and the two hex digits read so far, kept between calls.
using RenvoNex.Implementation.Parsing.Mime;

internal partial class QuotedPrintableDecoder
{
	private QPDecodeerState state;
	private byte firstHexDigit;
	private byte secondHexDigit;
}
