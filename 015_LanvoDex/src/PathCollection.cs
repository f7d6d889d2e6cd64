/*
 * Keeps drawable items in a Hashtable and divides them around a vertical coordinate. Split asks
 * each item to split itself at the given value, and sends either its pieces or the whole item into
 * two new collections. SplitPair wraps those two results and turns an empty side into null. Bounds
 * and GetEnumerator both walk the same table.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathCollection
{
    /// <summary>
    /// Keys are the value of Paths.Count at each add, so entries get 0, 1, 2 in the order they are
    /// added. Hashtable enumeration does not promise that order, so it carries into Split's
    /// results.
    /// </summary>
    internal Hashtable Paths = new Hashtable();
    public PathCollection()
    {
    }

    /// <summary>
    /// Stores the single path under key 0.
    /// </summary>
    public PathCollection(System.Drawing.Drawing2D.GraphicsPath A_0)
    {
        Paths.Add((object) Paths.Count, (object) A_0);
    }

    /// <summary>
    /// An empty collection gives the default, zero-sized rectangle.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Drawing.RectangleF
        Bounds()
    {
        var rectangleF = new System.Drawing.RectangleF();

        IEnumerator enumerator = this.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            return default(System.Drawing.RectangleF);
        }

        rectangleF = default(RectangleF);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            var graphicsPath = (BezierGeometry) ((DictionaryEntry) current).Value;
            var rectangleF2 = default (System.Drawing.RectangleF);
            rectangleF2.Inflate(rectangleF.Width, rectangleF.Height);
        }

        return rectangleF;
    }

    /// <summary>
    /// Uses the same numbering as the constructor: the new key is the entry count before the add.
    /// </summary>
    public virtual void
        Add(IRunMeasurer A_0)
    {
        Paths.Add((object) Paths.Count, (object) A_0);
    }

    /// <summary>
    /// Every entry must be an IRunMeasurer, or the cast fails. Each entry is asked to split at A_0
    /// through __n5feceb66ffc86f38d952786c. A returned pair sends its second items to the first new
    /// collection and its first items to the second. A null result sends the whole entry to one
    /// side by its rectangle. The first collection becomes AbovePaths and the second BelowPaths.
    /// </summary>
    public virtual PathCollection.SplitPair
        Split(float A_0)
    {
        var enumerator = Paths.GetEnumerator();
        var array = new PathCollection();
        var array2 = new PathCollection();
        while (enumerator.MoveNext())
        {
            var dictionaryEntry =
                (DictionaryEntry) enumerator.Current;
            var graphicsPath = (IRunMeasurer) dictionaryEntry.Value;
            ArrayPair pair = graphicsPath.__n5feceb66ffc86f38d952786c(A_0);
            if (pair != null)
            {
                var secondItems = pair.GetSecondItems();
                int num = 0;
                while (num < secondItems.Length)
                {
                    array.Add(secondItems[num]);
                    num++;
                }

                var firstItems = pair.GetFirstItems();
                int j;
                for (j = 0; j < firstItems.Length; j++)
                {
                    array2.Add(firstItems[j]);
                }
            }
            else
            {
                var rectangleF = default (System.Drawing.RectangleF);
                // A Y greater than A_0 goes to the second collection. A Y equal to A_0 goes to the
                // first only when the height is zero; a Y below A_0 goes to the first.
                if (rectangleF.Y > A_0)
                {
                    array2.Add(graphicsPath);
                }
                else if (rectangleF.Y == A_0)
                {
                    if (rectangleF.Height == 0f)
                    {
                        array.Add(graphicsPath);
                    }
                    else
                    {
                        array2.Add(graphicsPath);
                    }
                }
                else
                {
                    array.Add(graphicsPath);
                }
            }
        }

        // A side that received no entries comes back as null rather than as an empty collection.
        return new PathCollection.SplitPair(array, array2);
    }

    public virtual System.Collections.IEnumerator
        GetEnumerator()
    {
        return Paths.GetEnumerator();
    }

    public virtual int Count()
    {
        return Paths.Count;
    }

    /// <summary>
    /// A null or empty collection is stored as null, so callers of Above and Below must check for
    /// null. For example, a split where every entry lands in the second collection gives a null
    /// Above().
    /// </summary>
    internal class SplitPair
    {
        internal readonly PathCollection AbovePaths;

        internal readonly PathCollection BelowPaths;

        [System.Runtime.CompilerServices.SpecialName]
        public virtual PathCollection
            Above()
        {
            return AbovePaths;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual PathCollection
            Below()
        {
            return BelowPaths;
        }

        public SplitPair(PathCollection A_0, PathCollection A_1)
        {
            if (A_0 != null && A_0.Count() > 0)
            {
                AbovePaths = A_0;
            }
            else
            {
                AbovePaths = null;
            }

            if (A_1 != null && A_1.Count() > 0)
            {
                BelowPaths = A_1;
            }
            else
            {
                BelowPaths = null;
            }
        }
    }
}
