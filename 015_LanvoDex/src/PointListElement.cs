/*
 * Stores a polyline as PointF values boxed in an ArrayList. Constructors accept two endpoints, a
 * point array, or a flat x,y float array. ApplyTransform passes all points through a
 * TransformMatrix and writes the results back in order. Clone returns a new element with its own
 * list.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class PointListElement : PathElement2, ContentElement
{
    private ArrayList aafz;

    public PointListElement()
    {
        this.aafz = new ArrayList();
    }

    public PointListElement(PointF A_0, PointF A_1)
    {
        this.aafz = new ArrayList();
        this.aafz.Add(A_0);
        this.aafz.Add(A_1);
    }

    public PointListElement(float[] A_0)
    {
        this.aafz = new ArrayList();
        // Values are taken in pairs, so an odd trailing value is dropped: [1, 2, 3, 4, 5] gives
        // (1, 2) and (3, 4).
        int j = A_0.Length / 2;

        for (int k = 0; k < j; k++)
            this.aafz.Add(new PointF(A_0[k * 2], A_0[k * 2 + 1]));
    }

    public PointListElement(PointF[] A_0)
    {
        this.aafz = new ArrayList();
        PointF[] k = A_0;
        int l;

        for (l = 0; l < k.Length; l++)
        {
            PointF j = k[l];
            this.aafz.Add(j);
        }
    }

    /// <summary>
    /// Returns the live list, so callers that add to or change it alter this element.
    /// </summary>
    public ArrayList Points
    {
        get
        {
            return this.aafz;
        }
    }

    /// <summary>
    /// The copy gets its own list, so later edits to either element's points do not affect the
    /// other.
    /// </summary>
    public PathElement2 __n5feceb66ffc86f38d952786c()
    {
        PointListElement j = new PointListElement();
        int k = 0;
        PointF l;

        while (k < this.aafz.Count)
        {
            l = (PointF)this.aafz[k];
            j.aafz.Add(new PointF(l.X, l.Y));
            k++;
        }

        return j;
    }

    public void ApplyTransform(TransformMatrix A_0)
    {
        PointF[] j = new PointF[this.aafz.Count];
        int k = 0;

        while (k < this.aafz.Count)
        {
            j[k] = (PointF)this.aafz[k];
            k++;
        }

        // The same array is read back below, so whatever ahbe leaves in it replaces the stored
        // points.
        A_0.ahbe(j);
        k = 0;

        while (k < j.Length)
        {
            this.aafz[k] = j[k];
            k++;
        }
    }

    public override void Accept(Dispatcher A_0)
    {
        A_0.Visit(this);
    }

    public override PathElement2 Clone()
    {
        return this.__n5feceb66ffc86f38d952786c();
    }
}
