/*
 * Exposes an owner's borders as a collection keyed by BorderType. The owner's keyed table maps
 * each type to a slot index, and the type indexer turns that index into a Border2 held by the
 * owner, creating it on first use. The positional indexer and the enumerator walk the same table
 * in position order. Aggregate getters report the entry at position 0, while aggregate setters
 * write every straight border and leave the two diagonals untouched.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using System;
using System.Collections;
using System.Drawing;

internal class BorderCollection : IEnumerable
{
    /// <summary>
    /// Supplies both the type-to-slot table and the slot storage for Border2 instances; the
    /// collection keeps no border state of its own.
    /// </summary>
    private readonly spr᭯ owner;

    internal BorderCollection(spr᭯ owner)
    {
        this.owner = owner;
    }

    public Border2 this[BorderType borderType]
    {
        get
        {
            // A missing entry means the owner has no border of this type, and that is reported as
            // an InvalidOperationException rather than as a null result.
            object obj = this.owner.ᜀ()[borderType];
            if (obj == null)
            {
                throw new InvalidOperationException(BookmarkStart.b("瑳屲׶푹⾻ࡽ㉿筁佃瑅粇", 5));
            }
            // The table value is an int slot; the Border2 is created lazily and stored back, so
            // repeated lookups for the same type return the same instance.
            int index = (int)obj;
            Border2 border = (Border2)this.owner.ᜀ(index);
            if (border == null)
            {
                border = new Border2(this.owner, index);
                this.owner.ᜀ(index, border);
            }
            return border;
        }
    }

    public Border2 this[int index]
    {
        get
        {
            // A position maps to a type through the table's key at that index, and the type lookup
            // is then reused, so this[0] and this[key at position 0] yield the same Border2.
            BorderType item = (BorderType)this.owner.ᜀ().GetKey(index);
            return this[item];
        }
    }

    public Border2 LeftBorder()
    {
        return this[BorderType.Left];
    }

    public Border2 RightBorder()
    {
        return this[BorderType.Right];
    }

    public Border2 TopBorder()
    {
        return this[BorderType.Top];
    }

    public Border2 BottomBorder()
    {
        return this[BorderType.Bottom];
    }

    public Border2 HorizontalBorder()
    {
        return this[BorderType.Horizontal];
    }

    public Border2 VerticalBorder()
    {
        return this[BorderType.Vertical];
    }

    public int Count()
    {
        return this.owner.ᜀ().Count;
    }

    /// <summary>
    /// Like the other aggregate getters, this reads only the border at position 0, so it needs at
    /// least one entry in the table.
    /// </summary>
    public double Width()
    {
        return this[0].Width();
    }

    public void SetWidth(double value)
    {
        // Walks the table's keys and sets the width on each straight border; diagonal borders keep
        // their own width. The other setters below follow the same pattern.
        IEnumerator enumerator = this.owner.ᜀ().GetKeyList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BorderType current = (BorderType)enumerator.Current;
                if (!BorderCollection.IsStraight(current))
                {
                    continue;
                }
                this[current].Width(value);
            }
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    public BorderStyle Style()
    {
        return this[0].LineStyle();
    }

    public void SetStyle(BorderStyle value)
    {
        IEnumerator enumerator = this.owner.ᜀ().GetKeyList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BorderType current = (BorderType)enumerator.Current;
                if (!BorderCollection.IsStraight(current))
                {
                    continue;
                }
                this[current].LineStyle(value);
            }
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    public Color Color()
    {
        return this.FirstColor();
    }

    public void SetColor(Color value)
    {
        this.ApplyColor(value);
    }

    internal Color FirstColor()
    {
        return this[0].ResolvedColor();
    }

    internal void ApplyColor(Color value)
    {
        IEnumerator enumerator = this.owner.ᜀ().GetKeyList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BorderType current = (BorderType)enumerator.Current;
                if (!BorderCollection.IsStraight(current))
                {
                    continue;
                }
                this[current].Color(value);
            }
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    internal bool Visible()
    {
        return this[0].Frame();
    }

    internal void ApplyVisible(bool value)
    {
        IEnumerator enumerator = this.owner.ᜀ().GetKeyList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BorderType current = (BorderType)enumerator.Current;
                if (!BorderCollection.IsStraight(current))
                {
                    continue;
                }
                this[current].Frame(value);
            }
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    /// <summary>
    /// Checks the table for the type, so callers can test for it before using the type indexer,
    /// which throws for absent types.
    /// </summary>
    internal bool HasBorder(BorderType borderType)
    {
        return this.owner.ᜀ().Contains(borderType);
    }

    public double Spacing()
    {
        return this[0].Spacing();
    }

    public void SetSpacing(double value)
    {
        IEnumerator enumerator = this.owner.ᜀ().GetKeyList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BorderType current = (BorderType)enumerator.Current;
                if (!BorderCollection.IsStraight(current))
                {
                    continue;
                }
                this[current].Spacing(value);
            }
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    public bool Shadow()
    {
        return this[0].Shadow();
    }

    public void SetShadow(bool value)
    {
        IEnumerator enumerator = this.owner.ᜀ().GetKeyList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BorderType current = (BorderType)enumerator.Current;
                if (!BorderCollection.IsStraight(current))
                {
                    continue;
                }
                this[current].Shadow(value);
            }
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    /// <summary>
    /// Uses the positional enumerator, so unlike the setters it resets every border, diagonals
    /// included.
    /// </summary>
    public void ResetBorders()
    {
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                (enumerator.Current as Border2).Reset();
            }
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    public IEnumerator GetEnumerator()
    {
        return new BorderCollection.BorderEnumerator(this);
    }

    /// <summary>
    /// Stops at the first border whose IsVisible is true, and an empty table gives false. Diagonals
    /// count too, since every position is visited.
    /// </summary>
    internal bool AnyBorderSet()
    {
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                if (!(enumerator.Current as Border2).IsVisible())
                {
                    continue;
                }
                return true;
            }
            return false;
        }
        finally
        {
            if (enumerator as IDisposable != null)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    /// <summary>
    /// Everything except DiagonalDown and DiagonalUp counts as straight; the setters use this to
    /// skip the diagonals.
    /// </summary>
    private static bool IsStraight(BorderType borderType)
    {
        return (borderType == BorderType.DiagonalDown ? false : borderType != BorderType.DiagonalUp);
    }

    /// <summary>
    /// Walks positions 0 to Count-1 and yields borders through the positional indexer, so reading
    /// Current creates a border's Border2 if it does not exist yet.
    /// </summary>
    private class BorderEnumerator : IEnumerator
    {
        private readonly BorderCollection collection;

        private int index;

        internal BorderEnumerator(BorderCollection collection)
        {
            this.collection = collection;
            this.index = -1;
        }

        public bool MoveNext()
        {
            // Count is re-read on each call. With 3 entries the index goes -1, 0, 1, 2, and the
            // fourth call sees 2 >= 2 and returns false; with no entries the first call returns
            // false at once.
            if (this.index >= this.collection.Count() - 1)
            {
                return false;
            }
            this.index++;
            return true;
        }

        public void Reset()
        {
            // Moves back to before the first element, so the next MoveNext starts at position 0.
            this.index = -1;
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return this.collection[this.index];
            }
        }
    }
}
