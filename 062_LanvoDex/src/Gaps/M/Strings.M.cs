// Written from its one caller, 015 Token (the CSS token): the resource strings it reads from the holder Strings, which no file declares; hidden strings, so each is empty.
internal partial class Strings
{
    // Token.NormalizedValue: the text removed from a token's normalized value.
    internal static readonly string TokenValueIgnoredText = "";

    // Token.ToString: the format of the raw value and its place.
    internal static readonly string CssTokenFormatString = "";

    // Token's static constructor: the pattern of an escape in a token's text.
    internal static readonly string CssRegex__regex15 = "";
}
