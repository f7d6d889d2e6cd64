// The 062 member name (ElementList4, an alias of ObjectList) that compiled callers use on the bezier-quad list element.
using System.Collections;

internal partial class ObjectList
{
    // GraphicsPathVisitor: the quads of the list.
    public ArrayList Items()
    {
        return GetItems();
    }
}
