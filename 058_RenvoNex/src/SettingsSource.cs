/// <summary>
/// The decoding settings EncodedWordDecoder reads when it is made (SettingsSource.GetCurrent().GetMaxEncodedWordLength():
/// how long an encoded word may grow before the decoder gives up on it and keeps it as plain text). No copy holds the
/// class or a value; nothing in the build sets one, so the current settings carry the length RFC 2047 (section 2) allows
/// an encoded word, 75 characters (the decoder raises anything below its 80-byte buffer to 80).
/// </summary>
internal sealed class SettingsSource
{
	private const int Rfc2047MaxEncodedWordLength = 75;
	private static readonly SettingsSource current = new SettingsSource();

	internal static SettingsSource GetCurrent()
	{
		return current;
	}

	internal int GetMaxEncodedWordLength()
	{
		return Rfc2047MaxEncodedWordLength;
	}
}
