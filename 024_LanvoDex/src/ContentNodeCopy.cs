/*
 * Node that writes hoo() into the target's qqn() through acor, and clones itself by passing a
 * fresh instance to hom.
 */
using LanvoDex.Exporting.XPS.Model;
using LanvoDex.General.Paper.Draw;

internal class ContentNodeCopy : ContentNode
{
	public override void __n5feceb66ffc86f38d952786c(ContentTarget A_0)
	{
		A_0.qqn().acor(hoo());
	}

	public override ContentNode __n5feceb66ffc86f38d952786c()
	{
		ContentNodeCopy copy = new ContentNodeCopy();
		hom(copy);
		return copy;
	}
}
