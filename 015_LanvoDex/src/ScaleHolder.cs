/*
 * Holds a list and a scale factor; the list reference cannot be replaced from outside, but its
 * contents can be changed.
 */
using System.Collections;

internal class ScaleHolder
{
    private ArrayList items = new ArrayList();

    private float scaleFactor;

    public ArrayList Items
    {
        get
        {
            return items;
        }
    }

    public float ScaleFactor
    {
        get
        {
            return scaleFactor;
        }
        set
        {
            scaleFactor = value;
        }
    }
}
