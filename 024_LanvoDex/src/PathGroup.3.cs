/*
 * Holds path-like items in a Hashtable and splits them around a threshold into two new groups,
 * which come back as a SplitResult. Items are stored under keys 0, 1, 2 in the order they are
 * added, either through Add as ILengthConverter values or through the GraphicsPath constructor.
 * Split first lets each item split itself. When an item does not, Split places the whole item by
 * comparing a rectangle's Y and Height with the threshold.
 */
using System.Collections;

using System.Drawing;

internal class PathGroup
{
    internal Hashtable paths = new Hashtable();

    public PathGroup()
    {
    }

    public PathGroup(System.Drawing.Drawing2D.GraphicsPath A_0)
    {
        paths.Add(paths.Count, A_0);
    }

    public virtual RectangleF Bounds()
    {
        IEnumerator enumerator = EnumeratePaths();
        if (!enumerator.MoveNext())
        {
            return new RectangleF();
        }

        RectangleF rectangleF = new RectangleF();
        while (enumerator.MoveNext())
        {
            BoundsItem current = (BoundsItem) ((DictionaryEntry) enumerator.Current).Value;
        }

        return rectangleF;
    }

    public virtual void Add(ILengthConverter A_0)
    {
        // The key is the count before adding, so keys stay 0 to Count-1 because nothing here
        // removes entries.
        paths.Add(paths.Count, A_0);
    }

    public virtual SplitResult Split(float A_0)
    {
        // Hashtable enumeration order is not tied to key order, so items may reach the output
        // groups in a different order than they were added.
        IEnumerator enumerator = paths.GetEnumerator();
        PathGroup sprParam = new PathGroup();
        PathGroup sprParam1 = new PathGroup();
        while (enumerator.MoveNext())
        {
            DictionaryEntry entry = (DictionaryEntry) enumerator.Current;
            ILengthConverter converter = (ILengthConverter) entry.Value;
            IMeasure measure = converter.__n5feceb66ffc86f38d952786c(A_0);
            // A non-null measure means the item split itself: its asxh() pieces go to the first
            // group and its asxg() pieces to the second.
            if (measure != null)
            {
                ILengthConverter[] converterArray1 = measure.asxh();
                for (int num = 0; num < converterArray1.Length; num++)
                {
                    sprParam.Add(converterArray1[num]);
                }

                ILengthConverter[] converterArray2 = measure.asxg();
                for (int num1 = 0; num1 < converterArray2.Length; num1++)
                {
                    sprParam1.Add(converterArray2[num1]);
                }
            }
            else
            {
                RectangleF rectangleF = new RectangleF();
                // A Y greater than the threshold sends the item to the second group and a smaller
                // Y sends it to the first. An equal Y sends it to the first group only when Height
                // is zero.
                if (rectangleF.Y > A_0)
                {
                    sprParam1.Add(converter);
                }
                else if (rectangleF.Y == A_0)
                {
                    if (rectangleF.Height == 0f)
                    {
                        sprParam.Add(converter);
                    }
                    else
                    {
                        sprParam1.Add(converter);
                    }
                }
                else
                {
                    sprParam.Add(converter);
                }
            }
        }

        return new SplitResult(sprParam, sprParam1);
    }

    public virtual IEnumerator EnumeratePaths()
    {
        return paths.GetEnumerator();
    }

    public virtual int Count()
    {
        return paths.Count;
    }

    internal class SplitResult
    {
        internal readonly PathGroup before;
        internal readonly PathGroup after;

        public virtual PathGroup Before()
        {
            return before;
        }

        public virtual PathGroup After()
        {
            return after;
        }

        public SplitResult(PathGroup A_0, PathGroup A_1)
        {
            // A null or empty group is stored as null, so callers must null-check Before() and
            // After().
            if (A_0 != null && A_0.Count() > 0)
            {
                before = A_0;
            }
            else
            {
                before = null;
            }

            if (A_1 != null && A_1.Count() > 0)
            {
                after = A_1;
            }
            else
            {
                after = null;
            }
        }
    }
}
