/*
 * Fixed message texts for font parsing and writing failures; the ones containing {0} are composite
 * format strings that need one argument, the table tag, filled in through string.Format.
 */
using System;

internal class ErrorMessage
{
    public const String UnexpectedParsingError = "Unexpected TTF font parsing error.";
    public const String WRONG_HEADER_TTC = "Incorrect TTC file header.";
    public const String PARSE_TABLE_ERROR = "Parsing of table '{0}' has failed.";
    public const String NO_TABLE_FOUND = "The required table '{0}' was not found.";
    public const String TableOutOfFile = "The required table '{0}' is out of file. The font file is broken.";
    public const String EOF_REACHED = "Unexpected end of file. The font file is cropped.";
    public const String ENCODING_UNSUPPORTED = "The encoding type is not supported by this font.";
    public const String WRITE_UNSUPPORTED = "This writing operation is not supported.";
}
