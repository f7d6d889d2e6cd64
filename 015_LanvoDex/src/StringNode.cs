/*
 * Wraps a string as a content source whose single part is a FileResource built from that string.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class StringNode : ByteContentSource
{
	private readonly string text;

	public StringNode(string text)
	{
		this.text = text;
	}

	public string Text()
	{
		return text;
	}

	internal override StreamSource[] GetParts()
	{
		return new StreamSource[1]
		{
			new FileResource(text)
		};
	}
}
