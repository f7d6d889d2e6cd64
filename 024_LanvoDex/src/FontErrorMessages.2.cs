/// <summary>
/// Holds the message texts for font parsing and writing failures. Three of them carry a {0}
/// placeholder for string.Format, which takes the name of the table involved.
/// </summary>
internal class FontErrorMessages
{
	// Error messages
	public const string UnexpectedParsingError = "Unexpected TTF font parsing error.";
	public const string IncorrectCollectionHeader = "Incorrect TTC file header.";
	public const string TableParsingFailed = "Parsing of table '{0}' has failed.";
	public const string RequiredTableMissing = "The required table '{0}' was not found.";
	public const string RequiredTableOutOfRange = "The required table '{0}' is out of file. The font file is broken.";
	public const string UnexpectedEndOfFile = "Unexpected end of file. The font file is cropped.";
	public const string EncodingNotSupported = "The encoding type is not supported by this font.";
	public const string WriteNotSupported = "This writing operation is not supported.";
}
