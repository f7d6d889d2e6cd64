/*
 * Turns a text shape into a list of render items, one TableRenderItem per chart data table, in the
 * shape's order. The list is built once in the constructor, so tables added to the shape
 * afterwards are not included.
 */
using System;
using System.Collections;

internal class RenderCommand : IItemContainer
{
    private readonly ArrayList items;

    private readonly TextAnchorAdapter anchorProvider;

    public RenderCommand(ITextShape A_0, ResourceFilter A_1)
    {
        // GetResolver creates the shape's resolver if it has none yet, so the adapter always wraps
        // an object.
        this.anchorProvider = new TextAnchorAdapter(A_0.GetResolver());
        this.items = RenderCommand.CreateItems(A_0, A_1);
    }

    public ArrayList GetItems()
    {
        return this.items;
    }

    public ITextAnchorProvider GetAnchorProvider()
    {
        return this.anchorProvider;
    }

    private static ArrayList CreateItems(ITextShape A_0, ResourceFilter A_1)
    {
        ArrayList arrayList = new ArrayList();
        // Manual enumeration that disposes the enumerator in finally when it implements
        // IDisposable, as foreach would.
        IEnumerator enumerator = A_0.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ChartDataTable table = (ChartDataTable)enumerator.Current;
                arrayList.Add(new TableRenderItem(table, A_1));
            }
        }
        finally
        {
            IDisposable disposable;
            if ((disposable = (enumerator as IDisposable)) != null)
            {
                disposable.Dispose();
            }
        }

        return arrayList;
    }
}
