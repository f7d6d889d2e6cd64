/*
 * Holds a ratio, a visibility flag and an item list, and renders itself by joining each item's
 * ToString output with no separator.
 */
using System.Collections;
using System.Text;

internal class ObservableSettings
{
    private float ratio;
    private bool visible;
    private ArrayList items = new ArrayList();

    public float Ratio
    {
        get { return ratio; }
        set { ratio = value; }
    }

    public bool Visible
    {
        set { visible = value; }
    }

    public ArrayList Items
    {
        get { return items; }
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        foreach (object item in Items)
        {
            // A null item in the list throws here.
            builder.Append(item.ToString());
        }
        return builder.ToString();
    }
}
