/*
 * Color filter whose Process builds a new Color from the input's ᜁ() and a ContentWriter given
 * ᜂ().ᜀ().
 */
using LanvoDex.General;

internal class BlockProcessor : ColorFilter
{
	public override Color Process(Color currentParameters)
	{
		ContentWriter xclr = new ContentWriter(currentParameters);
		xclr.ᜀ(ᜂ().ᜀ());
		return new Color(currentParameters.ᜁ(), xclr.ᜁ());
	}

	/// <summary>
	/// Core clone implementation.
	/// </summary>
	protected override ColorFilter CreateNew()
	{
		return new BlockProcessor();
	}
}
