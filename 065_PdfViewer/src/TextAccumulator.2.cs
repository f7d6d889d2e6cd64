/*
 * Collects text in one static StringBuilder shared by all instances, and assigning Text appends to
 * it rather than replacing it.
 */
using System.Text;

internal class TextAccumulator
{
	private static StringBuilder text;

	public StringBuilder Text
	{
		get
		{
			return text;
		}
		set
		{
			text.Append(value);
		}
	}

	static TextAccumulator()
	{
		text = new StringBuilder();
	}
}
