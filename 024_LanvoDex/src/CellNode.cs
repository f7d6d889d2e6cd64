using System.Collections;

/// <summary>
/// Holds a list of items together with a single numeric value.
/// </summary>
internal class CellNode
{
    private ArrayList items = new ArrayList();

    private float value;

    public ArrayList Items()
    {
        return items;
    }

    public float Value()
    {
        return value;
    }

    public void Value(float newValue)
    {
        value = newValue;
    }
}
