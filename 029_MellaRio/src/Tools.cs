// Written from its caller (ReferenceCodec): the holder its string literals were replaced by. Hidden strings are not restored
// (house rule): the plainest member that compiles, holding no text.
internal static class Tools
{
	internal static readonly string defaultString = string.Empty;
}
