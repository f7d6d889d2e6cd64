/*
 * Holds a float value, a write-only visibility flag and an untyped item list; its string form
 * joins each item's string form with no separator.
 */
using System.Collections;
using System.Text;

internal class GuideDescriptor
{
    ArrayList items = new ArrayList();
    private float guideValue;
    private bool visible;

    public float Value
    {
        get { return guideValue; }
        set { guideValue = value; }
    }

    public bool IsVisible
    {
        set { visible = value; }
    }

    public ArrayList Items
    {
        get { return items; }
    }

    public override string ToString()
    {
        System.Text.StringBuilder builder = new StringBuilder();

        foreach (object item in Items)
        {
            // An empty list yields an empty string, and a null item throws NullReferenceException
            // here.
            builder.Append(item.ToString());
        }

        return builder.ToString();
    }
}
