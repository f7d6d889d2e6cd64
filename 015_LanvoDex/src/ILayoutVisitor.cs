/*
 * Visitor taking a PsTextureBrush, a ChartElementLayout and an ArrayList of items.
 */
using System.Collections;

internal interface ILayoutVisitor
{
    void Visit(PsTextureBrush brush, ChartElementLayout layout, ArrayList items);
}
