/*
 * Token with an integer tag, text and an arbitrary payload, plus a text validity check.
 */
using System.Runtime.CompilerServices;

internal class TokenValue
{
	public int Tag;

	public string Text;

	public object Payload;

	/// <summary>
	/// Validity is decided by StreamHelper.IsValidText on the current Text.
	/// </summary>
	[SpecialName]
	public bool HasValidText()
	{
		return StreamHelper.IsValidText(Text);
	}

	public TokenValue(int tag, string text, object payload)
	{
		Tag = tag;
		Text = text;
		Payload = payload;
	}
}
