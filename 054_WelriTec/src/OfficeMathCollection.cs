/*
 * Lists BorderNode items for a Document, which is passed as both base constructor arguments.
 */
using WelriTec;
using WelriTec.Collections;

internal class OfficeMathCollection : CollectionEx
{
    internal OfficeMathCollection(Document doc) : base(doc, doc)
    {
    }

    public new BorderNode this[int index]
    {
        get
        {
            // Entries that are not BorderNode come back as null.
            return this.InnerList[index] as BorderNode;
        }
    }

    public void AddItem(BorderNode item)
    {
        this.InnerList.Add(item);
    }
}
