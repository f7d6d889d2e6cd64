namespace WelriTec
{
	/// <summary>
	/// Compression of punctuation (and kana) in East Asian text; the binary settings keep it in two bits.
	/// </summary>
	public enum CharacterSpacing
	{
		doNotCompress = 0,
		compressPunctuation = 1,
		compressPunctuationAndJapaneseKana = 2
	}
}
