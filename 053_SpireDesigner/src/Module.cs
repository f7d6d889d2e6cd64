/// <summary>
/// Helper for the hidden strings of this part. The texts are not held here, so each call hands
/// its text argument back unchanged (no decoding).
/// </summary>
internal static class Module
{
	internal static string DecryptString(string text, int key)
	{
		return text;
	}
}
