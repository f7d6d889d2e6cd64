/*
 * Stores CollectionEntry items in CollectionBase's inner list in the order added, appending
 * through Add and reading back by zero-based index through Get.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class EntryCollection : CollectionBase
{
    public EntryCollection()
    {
    }

    public void Add(CollectionEntry item)
    {
        while (true)
        {
            base.List.Add(item);
            break;
        }
    }

    public CollectionEntry Get(int index)
    {
        while (true)
        {
            return (CollectionEntry)base.List[index];
        }
    }
}
