/*
 * Keeps an ordered list of LayoutNode items built from numbers, each tied to the shared
 * PagePreview and made a child of this collection. Items are added one at a time or in bulk, then
 * changed by position through width values and scale factors. They are read back by index, with
 * null when the index is out of range, or as a new list ordered by scale factor.
 */
using System.Collections;

internal partial class SampleCollection2 : CollectionBase, IFormulaCollection
{
    private ChartSeries2 axis;
    private PagePreview sheet;

    internal SampleCollection2(PagePreview sheet, ChartSeries2 HeaderFooter)
    {
        this.sheet = sheet;
        this.axis = HeaderFooter;
    }

    internal ChartSeries2 Axis
    {
        get { return this.axis; }
    }

    public IWorkbookObject this[int index]
    {
        get
        {
            if ((index >= 0) && (index <= (Count - 1)))
            {
                return (IWorkbookObject) InnerList[index];
            }
            return null;
        }
    }

    public LayoutNode GetSample(int index)
    {
        if ((index >= 0) && (index <= (Count - 1)))
        {
            return (LayoutNode) InnerList[index];
        }
        return null;
    }

    internal PagePreview Sheet
    {
        get { return this.sheet; }
    }

    /// <summary>
    /// Sets the parent before UpdateState, so the item already points at this collection when it
    /// updates.
    /// </summary>
    private int Add(LayoutNode comment)
    {
        int retVal = InnerList.Add(comment);
        comment.SetParentHost(this);
        comment.UpdateState();
        return retVal;
    }

    public void AddValues(params double[] x_axis)
    {
        for (int i = 0; i < x_axis.Length; i++)
        {
            this.Add(new LayoutNode(this.sheet, x_axis[i]));
        }
    }

    public IWorkbookObject Add(double x_axis)
    {
        LayoutNode comment = new LayoutNode(this.sheet, x_axis);
        this.Add(comment);
        return comment;
    }

    /// <summary>
    /// Pairs values with items by index; values past Count are dropped, and items past the array
    /// keep their old width.
    /// </summary>
    public void UpdateValues(params double[] y_axis)
    {
        for (int i = 0; i < y_axis.Length && i < InnerList.Count; i++)
        {
            this[i].SetWidthValue(y_axis[i]);
        }
    }

    public void SetScaleFactors(params double[] z_axis)
    {
        for (int i = 0; i < z_axis.Length && i < InnerList.Count; i++)
        {
            this[i].SetScaleFactor(z_axis[i]);
        }
    }

    internal IList ItemList
    {
        get { return this.InnerList; }
    }

    /// <summary>
    /// Insertion sort into a new list, ascending by scale factor; ties keep insertion order because
    /// only a strictly greater factor inserts ahead. Factors 2, 1, 2 give 1, 2, 2, with the first 2
    /// kept before the second.
    /// </summary>
    internal ArrayList GetSortedSamples()
    {
        ArrayList list = new ArrayList();
        for (int i = 0; i < InnerList.Count; i++)
        {
            LayoutNode item = this.GetSample(i);
            if (list.Count == 0)
            {
                list.Add(item);
                continue;
            }
            bool flag = false;
            for (int j = 0; j < list.Count; j++)
            {
                LayoutNode value = (LayoutNode) list[j];
                if (value.GetScaleFactor() > item.GetScaleFactor())
                {
                    list.Insert(j, item);
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                list.Add(item);
            }
        }
        return list;
    }
}
