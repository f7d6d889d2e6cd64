/*
 * List of PivotCacheFieldInfo items; AddShape appends one item to the end.
 */
using System.Collections.Generic;

internal class ShapeList : List<PivotCacheFieldInfo>
{
    public void AddShape(PivotCacheFieldInfo shape)
    {
        Add(shape);
    }
}
