using System.Resources;

/// <summary>
/// Localized messages class.
/// </summary>
internal class FontErrorMessages
{
    /// <summary>
    /// Contains unexpected TTF parsing error messages. This constant is public.
    /// </summary>
    public const string UnexpectedFontError = "Unexpected TTF font parsing error.";
    /// <summary>
    /// Contains incorrect TTC file header error messages. This constant is public.
    /// </summary>
    public const string IncorrectTtcHeader = "Incorrect TTC file header.";
    /// <summary>
    /// Contains table parsing error messages. This constant is public.
    /// </summary>
    public const string TableParsingFailed = "Parsing of table '{0}' has failed.";
    /// <summary>
    /// Contains missing required table error messages. This constant is public.
    /// </summary>
    public const string RequiredTableMissing = "The required table '{0}' was not found.";
    /// <summary>
    /// Contains required table out of file error messages. This constant is public.
    /// </summary>
    public const string RequiredTableOutOfFile = "The required table '{0}' is out of file. The font file is broken.";
    /// <summary>
    /// Contains unexpected end of stream reading messages. This constant is public.
    /// </summary>
    public const string UnexpectedEndOfFile = "Unexpected end of file. The font file is cropped.";
    /// <summary>
    /// Contains encoding type support messages. This constant is public.
    /// </summary>
    public const string EncodingNotSupported = "The encoding type is not supported by this font.";
    /// <summary>
    /// Contains unsupported writing operation messages. This constant is public.
    /// </summary>
    public const string WritingNotSupported = "This writing operation is not supported.";
}
