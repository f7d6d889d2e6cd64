/*
 * Holds a float measure next to an untyped ArrayList; GetItems returns the list itself, so callers
 * add to it directly.
 */
using System.Collections;

internal class MeasuredList
{
    private float measure;

    private ArrayList items = new ArrayList();

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList GetItems()
    {
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetMeasure()
    {
        return this.measure;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMeasure(float value)
    {
        this.measure = value;
    }
}
