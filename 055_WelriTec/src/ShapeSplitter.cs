/// <summary>
/// Processes a source through a fresh instance; each node becomes the array gp.ᜁ returns for it and
/// node.ᜀ().ᜉ(), or for it and null when node.ᜀ() is null.
/// </summary>
internal class ShapeSplitter : sprᝧ
{
	internal static void Process(__n9780e523757772a5b6a120fc source)
	{
		ShapeSplitter splitter = new ShapeSplitter();
		splitter.ᜃ(source);
	}

	protected override ShapeNode[] ᜁ(ShapeNode node)
	{
		ShapeNode shape = node;
		__n25f2efbdf719ff1aebcefea7 imageByIndex;
		if (node.ᜀ() == null)
		{
			imageByIndex = null;
		}
		else
		{
			imageByIndex = node.ᜀ().ᜉ();
		}

		return gp.ᜁ(shape, imageByIndex);
	}
}
