/*
 * Keeps an ordered list of TreeNode3 entries that all share the worksheet given at construction,
 * and returns them by index as IValueHolder or as TreeNode3.
 */
using System.Collections;

internal class PageCollection2 : CollectionBase, ItemList2
{
    private TreeNode3 _worksheet;

    internal PageCollection2(TreeNode3 parentWorkSheet)
    {
        _worksheet = parentWorkSheet;
    }

    public IValueHolder this[int index]
    {
        get
        {
            return (IValueHolder)InnerList[index];
        }
    }

    internal TreeNode3 GetEntry(int index)
    {
        return (TreeNode3)InnerList[index];
    }

    /// <summary>
    /// Each call builds a new TreeNode3 for the name and appends it without looking for an existing
    /// one, so a repeated name gives a second entry.
    /// </summary>
    public IValueHolder Find(object name)
    {
        TreeNode3 pivotTable = new TreeNode3(_worksheet, name);
        InnerList.Add(pivotTable);
        return pivotTable;
    }

    public void Add(params object[] objects)
    {
        foreach (object name in objects)
        {
            Find(name);
        }
    }
}
