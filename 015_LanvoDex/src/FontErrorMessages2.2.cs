/// <summary>
/// Holds constant English texts for font read and write failures, covering TTF and TTC headers,
/// missing, broken or cropped tables, encodings and writing. Three texts contain a {0} placeholder
/// that must be filled with a table name, for example through string.Format.
/// </summary>
internal class FontErrorMessages2
{
	public const string UnexpectedTtfError = "Unexpected TTF font parsing error.";

	public const string IncorrectTtcHeader = "Incorrect TTC file header.";

	public const string TableParsingFailed = "Parsing of table '{0}' has failed.";

	public const string RequiredTableNotFound = "The required table '{0}' was not found.";

	public const string RequiredTableOutOfFile = "The required table '{0}' is out of file. The font file is broken.";

	public const string UnexpectedEndOfFile = "Unexpected end of file. The font file is cropped.";

	public const string EncodingNotSupported = "The encoding type is not supported by this font.";

	public const string WritingNotSupported = "This writing operation is not supported.";
}
