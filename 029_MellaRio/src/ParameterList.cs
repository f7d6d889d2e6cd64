/*
 * Holds a public ArrayList, Items, which the constructor creates empty.
 */
using System.Collections;

class ParameterList
{
    public ArrayList Items;
    internal ParameterList()
    {
        Items = new ArrayList();
    }
}
