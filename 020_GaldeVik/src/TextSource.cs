/// <summary>
/// 文本源
/// </summary>
internal class TextSource : UpcCheckDigit
{
	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="text">条码文本</param>
	public TextSource(string text)
		: base(text) { }
}
