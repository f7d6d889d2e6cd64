/*
 * Stores a TreeNode3's entries in CollectionBase's inner list, wrapping each added value in a new
 * TreeNode3 built with the owner, and returns them by index.
 */
using System.Collections;

internal class EntryCollection6 : CollectionBase, IEntryList
{
	private TreeNode3 owner;

	internal EntryCollection6(TreeNode3 owner)
	{
		this.owner = owner;
	}

	public IEntry this[int index]
	{
		get
		{
			return (IEntry)InnerList[index];
		}
	}

	internal TreeNode3 GetEntry(int index)
	{
		return (TreeNode3)InnerList[index];
	}

	public IEntry Add(object value)
	{
		TreeNode3 node = new TreeNode3(owner, value);
		InnerList.Add(node);
		return node;
	}

	public void Add(params object[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			// Each value gets its own node, in array order; an empty array adds nothing.
			Add(values[i]);
		}
	}
}
