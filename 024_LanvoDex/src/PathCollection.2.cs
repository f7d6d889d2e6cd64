/*
 * Stores items in a Hashtable keyed by their insertion count. Split asks each stored
 * IScaleProvider to split at a position and sorts the resulting parts into left and right
 * collections. A provider that does not split goes to one side whole. The two sides are wrapped in
 * PathPair, which turns an empty side into null. Hashtable enumeration order does not follow
 * insertion order, so the item order within each side is not fixed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathCollection
{
    /// <summary>
    /// Keys are the Count at the time of insertion, giving 0, 1, 2 and so on, and this class
    /// removes nothing.
    /// </summary>
    internal System.Collections.Hashtable paths = new System.Collections.Hashtable();

    public PathCollection()
    {
    }

    public PathCollection(GraphicsPath path)
    {
        System.Collections.Hashtable hashtable = this.paths;
        hashtable.Add(hashtable.Count, path);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual RectangleF Bounds()
    {
        System.Collections.IEnumerator enumerator = this.Enumerate();
        RectangleF emptyRectangle = RectangleF.Empty;
        RectangleF result;
        if (enumerator.MoveNext())
        {
            while (enumerator.MoveNext())
            {
                ArcFactory current = (ArcFactory)((DictionaryEntry)enumerator.Current).Value;
            }
        }
        result = emptyRectangle;
        return result;
    }

    public virtual void Add(IScaleProvider provider)
    {
        System.Collections.Hashtable hashtable = this.paths;
        // Using Count as the key gives each item the next free integer.
        hashtable.Add(hashtable.Count, provider);
    }

    public virtual PathPair Split(float position)
    {
        System.Collections.IEnumerator enumerator = this.paths.GetEnumerator();
        PathCollection left = new PathCollection();
        PathCollection right = new PathCollection();
        while (enumerator.MoveNext())
        {
            DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
            IScaleProvider provider = (IScaleProvider)dictionaryEntry.Value;
            GlyphRun run = provider.SplitAt(position);
            // A provider that does not split is placed by its rectangle. It goes right when it
            // starts after the position. At the position, it goes left only if its height is zero;
            // before the position, it goes left.
            if (run == null)
            {
                // A default rectangle has Y 0 and Height 0. So position 5 sends the provider left,
                // position 0 sends it left because the height is zero, and position -1 sends it
                // right.
                RectangleF rectangleF = default(RectangleF);
                if (rectangleF.Y > position)
                {
                    right.Add(provider);
                }
                else if (!(rectangleF.Y != position))
                {
                    if (rectangleF.Height == 0f)
                    {
                        left.Add(provider);
                    }
                    else
                    {
                        right.Add(provider);
                    }
                }
                else
                {
                    left.Add(provider);
                }
            }
            else
            {
                // A split provider contributes all of its left parts and right parts instead of
                // itself.
                IScaleProvider[] array = run.GetLeftParts();
                for (int i = 0; i < array.Length; i++)
                {
                    left.Add(array[i]);
                }
                IScaleProvider[] array2 = run.GetRightParts();
                for (int j = 0; j < array2.Length; j++)
                {
                    right.Add(array2[j]);
                }
            }
        }
        return new PathPair(left, right);
    }

    /// <summary>
    /// Result of Split; a side is null instead of empty, so callers test for null rather than
    /// checking the count.
    /// </summary>
    internal class PathPair
    {
        internal readonly PathCollection leftPaths;

        internal readonly PathCollection rightPaths;

        [System.Runtime.CompilerServices.SpecialName]
        public virtual PathCollection Left()
        {
            return this.leftPaths;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual PathCollection Right()
        {
            return this.rightPaths;
        }

        public PathPair(PathCollection left, PathCollection right)
        {
            if (left == null || left.GetCount() <= 0)
            {
                this.leftPaths = null;
            }
            else
            {
                this.leftPaths = left;
            }
            if (right != null && right.GetCount() > 0)
            {
                this.rightPaths = right;
            }
            else
            {
                this.rightPaths = null;
            }
        }
    }

    public virtual System.Collections.IEnumerator Enumerate()
    {
        return this.paths.GetEnumerator();
    }

    public virtual int GetCount()
    {
        return this.paths.Count;
    }
}
