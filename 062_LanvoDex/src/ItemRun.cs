/*
 * Holds a list of items with a float value and a flag. ToString joins the text of each item.
 */
using System.Collections;
using System.Text;

internal class ItemRun
{
    private ArrayList items = new ArrayList();
    private float value;
    private bool flag;

    public float Value()
    {
        return this.value;
    }

    public void SetValue(float A_0)
    {
        this.value = A_0;
    }

    public void SetFlag(bool A_0)
    {
        this.flag = A_0;
    }

    public ArrayList Items()
    {
        // The live list is returned, so callers add to or change it in place.
        return this.items;
    }

    public override string ToString()
    {
        StringBuilder sB = new StringBuilder();
        // Item texts are joined with no separator, and an empty list gives an empty string.
        foreach (object o in Items())
            sB.Append(o.ToString());
        return sB.ToString();
    }
}
