/*
 * Holds a list, an enabled flag and a short level behind get/set method pairs. Accept passes the
 * instance to a visitor's Visit.
 */
using System.Collections;

internal class TableSource : IListenerRegistry
{
    private ArrayList items = new ArrayList();
    private bool enabled;
    private short level;

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Items()
    {
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Enabled()
    {
        return this.enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Enabled(bool value)
    {
        this.enabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short Level()
    {
        return this.level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Level(short value)
    {
        this.level = value;
    }

    public void Accept(Visitor visitor)
    {
        visitor.Visit(this);
    }
}
