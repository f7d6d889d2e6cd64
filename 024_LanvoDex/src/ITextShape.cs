/*
 * Keeps a list of chart data tables plus one layout and one resolver object, each created on first
 * request and then reused. AddItem sets the table's owner to this shape before appending it.
 */
using System.Collections;

internal class ITextShape
{
    private ArrayList items;

    private ChartLayoutOptions resolver;

    private ChartPlotOptions layout;

    public ChartPlotOptions GetLayout()
    {
        if (this.layout == null)
        {
            this.layout = new ChartPlotOptions();
        }

        return this.layout;
    }

    public ChartLayoutOptions GetResolver()
    {
        if (this.resolver == null)
        {
            this.resolver = new ChartLayoutOptions();
        }

        return this.resolver;
    }

    /// <summary>
    /// Never returns null: a shape with no tables yields a new empty list.
    /// </summary>
    public ArrayList Items
    {
        get
        {
            if (this.items == null)
            {
                this.items = new ArrayList();
            }

            return this.items;
        }
    }

    public void AddItem(ChartDataTable A_0)
    {
        A_0.SetOwner(this);
        this.Items.Add(A_0);
    }
}
