/*
 * Holds a chart's numeric samples as ShapeElement objects tied to one ChartView and one
 * ChartSeriesGroup. Values come in through Add or AddValues, and each element is stored, given
 * this collection as owner, and applied in that order. SetValues and ApplyValues then update the
 * width value or scale factor of existing elements by position. Every indexed read returns null
 * for an out-of-range index instead of throwing, and SortedByValue gives a copy ordered by scale
 * factor.
 */
using System.Collections;

internal partial class SampleCollection : CollectionBase, IFormulaCollection
{
    private ChartSeriesGroup axis;
    private ChartView view;

    internal SampleCollection(ChartView A_0, ChartSeriesGroup A_1)
    {
        this.view = A_0;
        this.axis = A_1;
    }

    public ChartSeriesGroup Axis
    {
        get
        {
            return this.axis;
        }
    }

    public IWorkbookObject this[int A_0]
    {
        get
        {
            // On an empty collection Count - 1 is -1, so every index returns null.
            if (A_0 < 0 || A_0 > this.Count - 1)
            {
                return null;
            }
            return (ShapeElement)this.InnerList[A_0];
        }
    }

    public ShapeElement GetElement(int A_0)
    {
        if (A_0 < 0 || A_0 > this.Count - 1)
        {
            return null;
        }
        return (ShapeElement)this.InnerList[A_0];
    }

    // The names the renderers give GetElement and the series the points belong to.
    internal ShapeElement GetItem(int A_0) { return GetElement(A_0); }

    internal ShapeElement GetPoint(int A_0) { return GetElement(A_0); }

    internal ShapeElement GetSample(int A_0) { return GetElement(A_0); }

    internal ShapeElement ItemAt(int A_0) { return GetElement(A_0); }

    internal ShapeElement GetShape(int A_0) { return GetElement(A_0); }

    internal ShapeElement PointAt(int A_0) { return GetElement(A_0); }

    internal ShapeElement GetPointAt(int A_0) { return GetElement(A_0); }

    internal ShapeElement ncx(int A_0) { return GetElement(A_0); }

    internal ChartSeriesGroup ncx() { return this.axis; }

    internal ChartSeriesGroup GetSeriesGroup() { return this.axis; }

    public ChartView View
    {
        get
        {
            return this.view;
        }
    }

    /// <summary>
    /// Apply runs only after the element is in the list and owned by this collection.
    /// </summary>
    private int AddElement(ShapeElement A_0)
    {
        int num = this.InnerList.Add(A_0);
        A_0.SetOwner(this);
        A_0.Apply();
        return num;
    }

    public void AddValues(params double[] A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            ShapeElement element = new ShapeElement(this.view, A_0[i]);
            this.AddElement(element);
        }
    }

    public IWorkbookObject Add(double A_0)
    {
        ShapeElement element = new ShapeElement(this.view, A_0);
        this.AddElement(element);
        return element;
    }

    /// <summary>
    /// Values are matched to elements by position, and extra values are ignored: with 3 elements
    /// and 5 values, only the first 3 elements change.
    /// </summary>
    public void SetValues(params double[] A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            if (this.InnerList.Count < i + 1)
            {
                break;
            }
            this[i].SetWidthValue(A_0[i]);
        }
    }

    /// <summary>
    /// Uses the same position matching as SetValues but sets the scale factor.
    /// </summary>
    public void ApplyValues(params double[] A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            if (this.InnerList.Count < i + 1)
            {
                break;
            }
            this[i].SetScaleFactor(A_0[i]);
        }
    }

    /// <summary>
    /// Items added through this list skip AddElement, so they get no owner and are not applied.
    /// </summary>
    internal IList Samples
    {
        get
        {
            return this.InnerList;
        }
    }

    /// <summary>
    /// Insertion sort into a new list, ascending by scale factor; the collection itself is not
    /// reordered.
    /// </summary>
    internal ArrayList SortedByValue()
    {
        ShapeElement element = default(ShapeElement);
        bool flag = default(bool);
        int j = default(int);
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            element = this.GetElement(i);
            if (arrayList.Count == 0)
            {
                arrayList.Add(element);
            }
            else
            {
                flag = false;
                j = 0;
                while (j < arrayList.Count)
                {
                    ShapeElement element2 = (ShapeElement)arrayList[j];
                    // Strict comparison puts an element after any equal ones, so ties keep
                    // collection order: factors 2, 1, 2 give 1, first 2, second 2.
                    if (element2.GetScaleFactor() > element.GetScaleFactor())
                    {
                        arrayList.Insert(j, element);
                        flag = true;
                        break;
                    }
                    j++;
                }
                if (!flag)
                {
                    arrayList.Add(element);
                }
            }
        }
        return arrayList;
    }
}
