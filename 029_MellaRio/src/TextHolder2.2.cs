/*
 * Wraps one string, which is stored and returned unchanged.
 */
using MellaRio.Core;

internal class TextHolder2
{
	private string text;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}
}
