/*
 * An image filter whose Filter step returns the stream unchanged and whose Decode returns null.
 */
using System.IO;
using LanvoDex.Actions;

internal class NamedActionFilter : ImageFilter
{
	protected override string Name
	{
		get
		{
			return PdfNamedAction.DecryptString("", 17);
		}
	}

	internal override MemoryStream Filter(MemoryStream data)
	{
		return data;
	}

	protected override FilterStream Decode(Stream stream)
	{
		return null;
	}
}
