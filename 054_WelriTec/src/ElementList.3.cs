/*
 * Wraps the base collection's index getter and setter, casting each entry to lx.
 */
using System.Reflection;

[DefaultMember("Item")]
internal class ElementList : ObjectCollection
{
	public lx ᜀ(int A_0)
	{
		return (lx)base.ᜀ(A_0);
	}

	public void ᜀ(int A_0, lx A_1)
	{
		base.ᜀ(A_0, A_1);
	}
}
