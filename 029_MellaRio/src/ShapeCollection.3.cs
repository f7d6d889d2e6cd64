/*
 * Keeps ShapeStyle items in insertion order and draws them onto a canvas in that same order.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Collections;

internal class ShapeCollection : CollectionBase
{
    private object owner;

    internal ShapeCollection(object owner)
    {
        this.owner = owner;
    }

    public ShapeStyle this[int index]
    {
        get
        {
            return (ShapeStyle)this.InnerList[index];
        }
    }

    public int Add(ShapeStyle shape)
    {
        return this.InnerList.Add((object)shape);
    }

    public ShapeStyle AddNew(ShapeData2 data)
    {
        // The collection itself is handed to the new style, unlike Add, which stores a style built
        // elsewhere.
        var l = new ShapeStyle(this, data);
        this.InnerList.Add((object)l);
        return l;
    }

    public void DrawAll(Canvas context)
    {
        // The same false flag is passed for every shape.
        foreach (ShapeStyle shape in (IEnumerable)this.InnerList)
            shape.acww(context, false);
    }
}
