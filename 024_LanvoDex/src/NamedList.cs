/*
 * Pairs the token's value, kept as the name, with an item list that starts empty and that callers
 * fill through Items.
 */
using System.Text;

internal class NamedList : NodeBase
{
    private string name;
    private ItemList items;

    public NamedList(CssToken token)
    {
        name = token.Value;
        // Items is never null, so callers can add to it at once.
        items = new ItemList();
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public ItemList Items
    {
        get
        {
            return items;
        }
    }

    public override string ToString()
    {
        StringBuilder retVal = new StringBuilder();
        retVal.AppendFormat("", Name);
        foreach (CssNode node in Items)
        {
            retVal.AppendFormat("", node);
        }

        retVal.Append("");
        return retVal.ToString();
    }
}
