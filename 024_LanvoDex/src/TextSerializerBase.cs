/*
 * Abstract base whose GetDescription returns the text of a new, empty StringBuilder without
 * reading item.
 */
using System.Text;
internal abstract class TextSerializerBase
{

	public string GetDescription(sprḆ item)
	{
		StringBuilder stringBuilder = new StringBuilder();
		return stringBuilder.ToString();
	}
}
