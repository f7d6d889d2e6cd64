/*
 * Keeps an ArrayList of items and a spacing value. Items returns the list itself, so changes made
 * through it change the group.
 */
using System.Collections;

internal class LayoutGroup
{
    private float d;

    public ArrayList Items()
    {
        return this.c;
    }

    public float GetSpacing()
    {
        return this.d;
    }

    public void SetSpacing(float value)
    {
        this.d = value;
    }

    private ArrayList c = new ArrayList();

    public LayoutGroup()
    {
    }
}
