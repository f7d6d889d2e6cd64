/*
 * Keeps page elements in columns inside `dud` and treats the whole group as one element whose
 * bounds, center, average, origin, density and font style come from its children. Those derived
 * values sit in the fields `dty`, `dtz`, `dua`, `dub` and `dtx`. They are rebuilt lazily by
 * `Recalculate` whenever the `dtw` flag is set, and every add or remove sets that flag again. The
 * class is its own enumerator: each enumeration resets and walks one shared cursor held by `dud`,
 * and each yielded `sprᦵ` records a column, an index and `dud` itself. On top of this sit region
 * queries over rectangles, neighbour searches that step from one column to the next, a sorted view
 * cached in `duc`, and aggregate helpers that work on any sequence of `sprᦵ`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

[System.Reflection.DefaultMember("Item")]
internal partial class spr᭱ : sprῙ, spr᮸, IEnumerator, IEnumerable
{
    /// <summary>
    /// Starts with `dtw` set, so the first read of any derived value runs `Recalculate`, which
    /// resets the values to defaults while the group is empty.
    /// </summary>
    internal spr᭱()
    {
        dtw = true;
        dud = new sprỆ();
    }

    /// <summary>
    /// Each element goes through the virtual single-element add, so subclasses that override it see
    /// every element, and each add sets the dirty flag again.
    /// </summary>
    internal spr᭱(ArrayList elements)
    {
        dtw = true;
        dud = new sprỆ();
        foreach (sprῙ item in elements)
        {
            ᜀ(item);
        }
    }

    /// <summary>
    /// Stores the element, calls its `ᜅ` with this container, then marks the cached values stale.
    /// It always returns true, whatever the element is.
    /// </summary>
    internal virtual bool ᜀ(sprῙ element)
    {
        dud.ᜇ(element);
        element.ᜅ(this);
        __n6235e2d6b703075f237d6e78();
        return true;
    }

    /// <summary>
    /// Enumerating `other` resets `other`'s shared cursor, so no other walk over `other` may be in
    /// progress while this runs.
    /// </summary>
    internal void ᜀ(spr᭱ other)
    {
        foreach (sprᦵ item in other)
        {
            ᜀ(item.ᜇ());
        }
    }

    /// <summary>
    /// Flattens the columns in column-major order: with columns [a, b] and [c] the result is a, b,
    /// c.
    /// </summary>
    internal ArrayList dug()
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < dul(); i++)
        {
            for (int j = 0; j < dud.ᜀ(i).Count; j++)
            {
                arrayList.Add(dud.ᜀ(i)[j]);
            }
        }

        return arrayList;
    }

    /// <summary>
    /// Besides setting the dirty flag, this resets the cached font style to Undefined straight
    /// away, before it is rebuilt.
    /// </summary>
    internal override void __n6235e2d6b703075f237d6e78()
    {
        dtx = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        dtw = true;
        base.__n6235e2d6b703075f237d6e78();
    }

    /// <summary>
    /// Draws a short marker starting at the origin `ᜂ()`, then has every child draw itself on the
    /// same canvas, so nested containers draw their own markers as well.
    /// </summary>
    internal override void ᜀ(sprᱭ canvas)
    {
        PointF location = ᜂ();
        // The marker ends 2 units to the right of the origin at the same height. For an origin of
        // (10, 5) it ends at (12, 5).
        PointF end = new PointF(location.X + 2f, ᜂ().Y);
        bo boVar = bo.ᜁ(ᜂ(), end);
        boVar.ᜀ(new sprᜈ(sprṯ.ᜡ));
        canvas.ᜁ(boVar);
        foreach (sprᦵ item in this)
        {
            item.ᜇ().ᜀ(canvas);
        }
    }

    /// <summary>
    /// Builds or refills the sorted view stored in `duc` and returns that same shared object, so a
    /// result obtained from an earlier call is emptied and refilled by the next call.
    /// </summary>
    internal sprᤣ ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool sortFlag)
    {
        if (duc == null)
        {
            duc = new sprᤣ(dimension, sortFlag);
        }
        else
        {
            // Reuses the existing view: it is cleared with `ᜅ` and given the new dimension and
            // flag before any entries are added.
            duc.ᜅ();
            duc.ᜀ(dimension, sortFlag);
        }

        for (int i = 0; i < dul(); i++)
        {
            for (int j = 0; j < dud.ᜀ(i).Count; j++)
            {
                duc.ᜄ(new sprᦵ(i, j, dud));
            }
        }

        // The dimension and flag are applied a second time after every entry has been added, so
        // the filled view is ordered according to them.
        duc.ᜀ(dimension, sortFlag);
        return duc;
    }

    /// <summary>
    /// Unlike the single-element overload, this hands the whole list to `dud` in one call and marks
    /// the cache stale only once, after every element has had `ᜅ` called on it with this container.
    /// </summary>
    internal virtual void ᜀ(ArrayList elements)
    {
        dud.ᜁ(elements);
        foreach (sprῙ item in elements)
        {
            item.ᜅ(this);
        }

        __n6235e2d6b703075f237d6e78();
    }

    /// <summary>
    /// Returns true as soon as any child, checked at this level only, is a `sprἉ`. It returns false
    /// for an empty group.
    /// </summary>
    internal bool ᜤ()
    {
        bool result = false;
        foreach (sprᦵ item in this)
        {
            if (item.ᜇ() is sprἉ)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Hands the element to `dud.ᜅ` and marks the cached values stale, so bounds and averages are
    /// rebuilt on the next read.
    /// </summary>
    internal void ᜃ(sprῙ element)
    {
        dud.ᜅ(element);
        __n6235e2d6b703075f237d6e78();
    }

    void spr᮸.ᜀ()
    {
        dud.ᜅ();
    }

    public override void __n31947bfb9e0da96472aaac41()
    {
        dud.ᜅ();
    }

    bool spr᮸.ᜁ()
    {
        return dud.ᜁ();
    }

    bool spr᮸.ᜂ()
    {
        return dud.ᜄ();
    }

    /// <summary>
    /// Tries `dud.ᜄ()`, and while that fails and `dud.ᜁ()` still succeeds, tries again. Positions
    /// where `ᜄ` fails are skipped until a valid one is found or `ᜁ` reports no more. The
    /// single-step `spr᮸.ᜂ` does not retry.
    /// </summary>
    public override bool __nb90eea43b1018d208bd0d121()
    {
        bool found = dud.ᜄ();
        while (!found && dud.ᜁ())
        {
            found = dud.ᜄ();
        }

        return found;
    }

    /// <summary>
    /// Resets the shared cursor and returns this same instance, so only one walk over a container
    /// can be active at a time.
    /// </summary>
    internal spr᮸ duh()
    {
        spr᮸ iterator = this;
        iterator.ᜀ();
        return iterator;
    }

    /// <summary>
    /// Returns this instance after resetting it. A `foreach` nested over the same container
    /// restarts and then ends the outer walk's cursor, which is why no method here enumerates
    /// `this` from inside its own loop.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal bool dui()
    {
        return dud.ᜃ();
    }

    internal sprᤣ ᜂ(System.Drawing.RectangleF area)
    {
        return ᜁ(area, true);
    }

    /// <summary>
    /// Collects the children whose overlap with `area` is more than 2 units in both width and
    /// height, adds each of them to a new `lk`, and calls `ᜆ()` on each collected item. It then
    /// runs `ᜣ()` on this container and returns the `lk`.
    /// </summary>
    internal lk ᜁ(System.Drawing.RectangleF area)
    {
        sprᤣ candidates = ᜀ(area, 2f, false);
        lk result = new lk();
        IEnumerator enumerator = candidates.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprᦵ item = (sprᦵ)enumerator.Current;
                ((spr᭱)result).ᜀ(item.ᜇ());
                // This is the same `sprᦵ` call that `ᜣ()` makes on nested containers left with
                // zero elements.
                item.ᜆ();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // The loop may have emptied nested containers, and `ᜣ()` deals with those and marks this
        // container's values stale.
        ᜣ();
        return result;
    }

    /// <summary>
    /// Returns null, not an empty result, when `area` is empty. Children whose bounds do not
    /// intersect `area` are always skipped. When `containedOnly` is true, a child must also pass
    /// `th.ᜅ` against `area`.
    /// </summary>
    internal sprᤣ ᜁ(System.Drawing.RectangleF area, bool containedOnly)
    {
        if (area.IsEmpty)
        {
            return null;
        }

        sprᤣ result = new sprᤣ();
        // The walk over the children is bracketed by `dud.ᜊ()` and `dud.ᜂ()`. Both calls must stay
        // paired around the loop, as they are in every bracketed walk here.
        dud.ᜊ();
        foreach (sprᦵ item in this)
        {
            System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(item.ᜇ().ᜆ(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }

            if (!containedOnly || th.ᜅ(item.ᜇ().ᜆ(), area))
            {
                result.ᜄ(item);
            }
        }

        dud.ᜂ();
        return result;
    }

    internal sprᤣ ᜀ(System.Drawing.RectangleF area, float threshold)
    {
        return ᜀ(area, threshold, true);
    }

    /// <summary>
    /// Searches recursively: matches that are themselves `spr᭱` are replaced by their own matches
    /// for the same area and threshold, so only non-container elements reach the result. Because
    /// the inner call uses coverage, an empty `area` makes it return null and the loop then throws.
    /// </summary>
    internal sprᤣ ᜁ(System.Drawing.RectangleF area, float threshold)
    {
        sprᤣ result = new sprᤣ();
        foreach (sprᦵ item in ᜀ(area, threshold))
        {
            if (item.ᜇ() is spr᭱)
            {
                result.ᜀ(((spr᭱)item.ᜇ()).ᜁ(area, threshold));
            }
            else
            {
                result.ᜄ(item);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null for an empty `area`. Otherwise a child must intersect `area` and pass one of
    /// two tests on the overlap: a plain size test when `useCoverage` is false, or the coverage
    /// test when it is true.
    /// </summary>
    internal sprᤣ ᜀ(System.Drawing.RectangleF area, float threshold, bool useCoverage)
    {
        if (area.IsEmpty)
        {
            return null;
        }

        sprᤣ result = new sprᤣ();
        dud.ᜊ();
        foreach (sprᦵ item in this)
        {
            System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(item.ᜇ().ᜆ(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }

            if (!useCoverage)
            {
                if (IsLargerThan(threshold, overlap))
                {
                    result.ᜄ(item);
                }
            }
            else if (IsMostlyCovered(item, threshold, overlap, area))
            {
                result.ᜄ(item);
            }
        }

        dud.ᜂ();
        return result;
    }

    /// <summary>
    /// Accepts an item by any of three checks, each compared strictly against `threshold`. The
    /// first uses the ratio of `th.ᜀ` for the overlap to `th.ᜀ` for the area; the divisor comes
    /// from a non-empty `area`, because callers return early for an empty one.
    /// </summary>
    private static bool IsMostlyCovered(sprᦵ item, float threshold, System.Drawing.RectangleF overlap, System.Drawing.RectangleF area)
    {
        if (th.ᜀ(overlap) / th.ᜀ(area) > threshold)
        {
            return true;
        }

        // The second check applies only when `th.ᜆ` of the item bounds against `area` is exactly
        // 1, and then needs `th.ᜇ` in that same order to exceed the threshold.
        if (th.ᜆ(item.ᜇ().ᜆ(), area) == 1f && th.ᜇ(item.ᜇ().ᜆ(), area) > threshold)
        {
            return true;
        }

        // The third check is the mirror of the second, with `area` and the item bounds swapped in
        // both calls.
        if (th.ᜆ(area, item.ᜇ().ᜆ()) == 1f)
        {
            return th.ᜇ(area, item.ᜇ().ᜆ()) > threshold;
        }

        return false;
    }

    /// <summary>
    /// Both sides must strictly exceed `size`. With size 2, an overlap of 3 by 1 fails and 3 by 2.5
    /// passes.
    /// </summary>
    private static bool IsLargerThan(float size, System.Drawing.RectangleF rectangle)
    {
        if (rectangle.Width > size)
        {
            return rectangle.Height > size;
        }

        return false;
    }

    /// <summary>
    /// Walks backwards through the columns and stops after the first column that yields matches. An
    /// unrelated column is skipped rather than ending the walk.
    /// </summary>
    internal sprᤣ ᜂ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return CollectAcrossColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst);
    }

    /// <summary>
    /// Backward like `ᜂ`, but an unrelated column, as judged by `th.mpb`, ends the walk.
    /// </summary>
    internal sprᤣ ᜁ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return CollectAcrossColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst, true);
    }

    /// <summary>
    /// Walks forwards and stops at the first column with matches. Forward walks already end at an
    /// unrelated column, so the last flag changes nothing here and this behaves like `ᜄ`.
    /// </summary>
    internal sprᤣ ᜇ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return CollectAcrossColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst, true);
    }

    internal sprᤣ ᜄ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return CollectAcrossColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst);
    }

    /// <summary>
    /// Collects matches from every related column to the right. It then adds matches from the
    /// item's own column, skipping the item's own index, through `ᜃ` rather than `ᜄ`.
    /// </summary>
    internal sprᤣ ᜅ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = true;
        bool stopAtFirst = false;
        sprᤣ result = CollectAcrossColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst);
        // The tolerances are passed in swapped order, which fixes which test each one limits
        // inside `FindMatchingIndices`.
        ArrayList indices = FindMatchingIndices(position.ᜇ(), ᜀ(position.ᜀ()), secondTolerance, firstTolerance);
        foreach (int item in indices)
        {
            if (item == position.ᜈ())
            {
                continue;
            }

            result.ᜃ(new sprᦵ(position.ᜀ(), item, dud));
        }

        return result;
    }

    /// <summary>
    /// The backward counterpart of `ᜅ`: it collects matches from every related column to the left,
    /// then from the item's own column, leaving out the item itself.
    /// </summary>
    internal sprᤣ ᜀ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = false;
        bool stopAtFirst = false;
        sprᤣ result = CollectAcrossColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst);
        ArrayList indices = FindMatchingIndices(position.ᜇ(), ᜀ(position.ᜀ()), secondTolerance, firstTolerance);
        foreach (int item in indices)
        {
            if (item == position.ᜈ())
            {
                continue;
            }

            result.ᜃ(new sprᦵ(position.ᜀ(), item, dud));
        }

        return result;
    }

    /// <summary>
    /// Scans every column rather than stepping outward from the item's column. The two tolerances
    /// are not read on this path.
    /// </summary>
    internal sprᤣ ᜃ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = true;
        bool stopAtFirst = false;
        return CollectInColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst);
    }

    internal sprᤣ ᜆ(sprᦵ position, float firstTolerance, float secondTolerance)
    {
        bool forward = false;
        bool stopAtFirst = false;
        return CollectInColumns(position.ᜀ(), position.ᜈ(), firstTolerance, secondTolerance, forward, stopAtFirst);
    }

    /// <summary>
    /// Works depth first: each nested container runs `ᜣ()` on its own children before this
    /// container checks whether that child now holds zero elements.
    /// </summary>
    internal virtual bool ᜣ()
    {
        foreach (sprᦵ item in this)
        {
            if (item.ᜇ() is spr᭱)
            {
                spr᭱ child = (spr᭱)item.ᜇ();
                child.ᜣ();
                // Only children that are containers and were left with zero elements get `ᜆ()`
                // called on them. Other elements are never touched here.
                if (child.dun() == 0)
                {
                    item.ᜆ();
                }
            }
        }

        // Calls the base method directly, so the dirty flag is set but the cached font style is
        // not reset as the override would do.
        base.__n6235e2d6b703075f237d6e78();
        return dud.ᜍ();
    }

    internal sprᦵ ᜁ(int column, int index)
    {
        return new sprᦵ(column, index, dud);
    }

    internal void duj()
    {
        dud.ᜈ();
    }

    /// <summary>
    /// Returns true when every column's `ᜌ()` is 0, and also when there are no columns at all.
    /// </summary>
    internal bool ᜠ()
    {
        bool result = true;
        for (int i = 0; i < dul(); i++)
        {
            if (ᜀ(i).ᜌ() != 0)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    internal void ᜄ(sprῙ element)
    {
        dud.ᜆ(element);
    }

    /// <summary>
    /// Runs `dud.ᜉ()` and then, if `ᜦ()` is set, calls the parent's `ᜄ` with this container. The
    /// cast throws InvalidCastException if the parent is not a `spr᭱`.
    /// </summary>
    private void NotifyParent()
    {
        dud.ᜉ();
        if (ᜦ() != null)
        {
            ((spr᭱)ᜦ()).ᜄ(this);
        }
    }

    /// <summary>
    /// Returns Undefined for an empty sequence, the shared style when every item agrees, and Mixed
    /// as soon as one item differs. For the styles A, A, B the result is Mixed.
    /// </summary>
    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜂ(IEnumerable items)
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool first = true;
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprᦵ item = (sprᦵ)enumerator.Current;
                if (first)
                {
                    fontStyle = item.ᜇ().ᜈ();
                    first = false;
                }

                if (fontStyle != item.ᜇ().ᜈ())
                {
                    return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return fontStyle;
    }

    /// <summary>
    /// Averages the `ᜑ()` points of the items. For (0,0) and (4,2) it returns (2,1).
    /// </summary>
    internal static System.Drawing.PointF ᜁ(IEnumerable items)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprᦵ item = (sprᦵ)enumerator.Current;
                sprῙ element = item.ᜇ();
                sumX += element.ᜑ().X;
                sumY += element.ᜑ().Y;
                count += 1f;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // With no items this divides 0 by 0 and both coordinates are NaN. `Recalculate` avoids
        // that case by checking `ᜠ()` first.
        return new System.Drawing.PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Arithmetic mean of the items' `ᜍ()` values. An empty sequence gives 0/0, which is NaN.
    /// </summary>
    internal static float ᜀ(IEnumerable items)
    {
        float sum = 0f;
        int count = 0;
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprᦵ item = (sprᦵ)enumerator.Current;
                sprῙ element = item.ᜇ();
                sum += element.ᜍ();
                count++;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return sum / (float)count;
    }

    /// <summary>
    /// A `sprẽ` adds its full width times height. Every other element adds that area scaled by its
    /// `ᜐ()`. For a 10 by 10 `sprẽ`, a 10 by 10 element with `ᜐ()` 0.5 and a 20 by 10 box, the
    /// result is (100 + 50) / 200 = 0.75.
    /// </summary>
    internal static float ᜀ(IEnumerable items, float width, float height)
    {
        float total = 0f;
        foreach (sprᦵ item in items)
        {
            sprῙ element = item.ᜇ();
            if (element is sprẽ)
            {
                total += element.ᜆ().Width * element.ᜆ().Height;
                continue;
            }

            total += element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
        }

        // A zero width or height yields 0 instead of dividing by zero.
        if (width * height != 0f)
        {
            return total / (width * height);
        }

        return 0f;
    }

    /// <summary>
    /// Compares the anchor at `column`/`index` with every other element in every column. `sprᯊ`
    /// candidates are ignored and do not change whether the scan of that column goes on.
    /// </summary>
    private sprᤣ CollectInColumns(int column, int index, float firstTolerance, float secondTolerance, bool forward, bool stopAtFirst)
    {
        sprᤣ result = new sprᤣ();
        sprῙ anchor = ᜀ(column).ᜀ(index);
        for (int i = 0; i < dul(); i++)
        {
            bool more = dud.ᜀ(i).Count != 0;
            for (int j = 0; more; j++)
            {
                if (i != column || j != index)
                {
                    sprῙ candidate = ᜀ(i).ᜀ(j);
                    if (!(candidate is sprᯊ))
                    {
                        // When `forward` is set, the first candidate whose right edge passes the
                        // anchor's right edge stops the scan of that column, so the code treats
                        // each column as ordered by right edge. When `forward` is not set the scan
                        // always continues.
                        more = !forward || candidate.ᜆ().Right <= anchor.ᜆ().Right;
                        if (more)
                        {
                            bool related = th.mpa(anchor, candidate);
                            // Without `forward`, a candidate also needs a left edge at or right of
                            // the anchor's left edge. A candidate must pass `th.mpa` in either
                            // mode.
                            bool aligned = forward || candidate.ᜆ().Left >= anchor.ᜆ().Left;
                            if (related && aligned)
                            {
                                result.ᜄ(new sprᦵ(i, j, dud));
                                if (stopAtFirst)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }

                // Ends the inner loop after the last index. Together with the initial `Count != 0`
                // test this keeps `j` inside the column.
                more = more && j + 1 < dud.ᜀ(i).Count;
            }
        }

        return result;
    }

    private sprᤣ CollectAcrossColumns(int column, int index, float firstTolerance, float secondTolerance, bool forward, bool stopAtFirst)
    {
        return CollectAcrossColumns(column, index, firstTolerance, secondTolerance, forward, stopAtFirst, false);
    }

    /// <summary>
    /// Steps one column at a time from `column` in the chosen direction. Empty columns and columns
    /// with empty bounds are skipped. A column related to the anchor's column by `th.mpb`
    /// contributes its matching indices. Starting at column 3 and going backwards visits 2, 1 and
    /// 0, then stops.
    /// </summary>
    private sprᤣ CollectAcrossColumns(int column, int index, float firstTolerance, float secondTolerance, bool forward, bool stopAtFirst, bool stopOnUnrelated)
    {
        sprᤣ result = new sprᤣ();
        sprῙ anchor = ᜀ(column).ᜀ(index);
        int current = column;
        sprḷ anchorColumn = ᜀ(column);
        bool proceed = true;
        while (proceed)
        {
            if (forward)
            {
                current++;
            }
            else
            {
                current--;
            }

            // Leaving the column range ends the walk, either at the column count or below 0.
            if (forward ? current >= dul() : current < 0)
            {
                proceed = false;
                continue;
            }

            sprḷ candidateColumn = ᜀ(current);
            if (candidateColumn.ᜌ() == 0)
            {
                continue;
            }

            System.Drawing.RectangleF bounds = candidateColumn.ᜆ();
            if (bounds.IsEmpty)
            {
                continue;
            }

            // A related column with no matches is passed over, so the walk goes on even when
            // `stopAtFirst` is set.
            if (th.mpb(anchorColumn, candidateColumn))
            {
                ArrayList indices = FindMatchingIndices(anchor, candidateColumn, secondTolerance, firstTolerance);
                if (indices.Count == 0)
                {
                    continue;
                }

                foreach (int item in indices)
                {
                    result.ᜄ(new sprᦵ(current, item, dud));
                }

                if (stopAtFirst)
                {
                    proceed = false;
                }
            }
            else if (forward || stopOnUnrelated)
            {
                // An unrelated column ends forward walks, and backward walks only when
                // `stopOnUnrelated` is set. Otherwise a backward walk looks past it.
                proceed = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the indices in `column` of non-`sprᯊ` candidates that pass both limits, in index
    /// order.
    /// </summary>
    private ArrayList FindMatchingIndices(sprῙ anchor, sprḷ column, float firstLimit, float secondLimit)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < column.ᜌ(); i++)
        {
            sprῙ candidate = column.ᜀ(i);
            if (candidate is sprᯊ)
            {
                continue;
            }

            // Because callers swap the tolerances, `secondLimit` here is their first tolerance,
            // and `th.moz` must be strictly below it.
            if (!(th.moz(anchor, candidate) < secondLimit))
            {
                continue;
            }

            // Either `th.ᜆ` holds for the pair, or `th.moy` is strictly below `firstLimit`, which
            // is the callers' second tolerance.
            if (th.ᜆ(anchor, candidate) || th.moy(anchor, candidate) < firstLimit)
            {
                arrayList.Add(i);
            }
        }

        return arrayList;
    }

    /// <summary>
    /// Rebuilds every cached derived value from the current children, or resets them to defaults
    /// when all columns are empty.
    /// </summary>
    private void Recalculate()
    {
        // The flag is cleared first, so `UpdateDensity` can read the bounds through `ᜆ()` without
        // starting `Recalculate` again.
        dtw = false;
        if (ᜠ())
        {
            // An empty group reports a zero center, average, origin and density and an Undefined
            // font style.
            dty = default(System.Drawing.PointF);
            dtz = 0f;
            dua = default(System.Drawing.PointF);
            dub = 0f;
            dtx = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        else
        {
            dud.ᜊ();
            NotifyParent();
            UpdateCenter();
            UpdateAverage();
            UpdateOrigin();
            UpdateDensity();
            UpdateFontStyle();
            dud.ᜂ();
        }
    }

    private void UpdateCenter()
    {
        dty = ᜁ((IEnumerable)this);
    }

    private void UpdateAverage()
    {
        dtz = ᜀ((IEnumerable)this);
    }

    /// <summary>
    /// The origin comes from the first element of the first column. This throws when that column is
    /// empty even if later columns hold elements, although `Recalculate` only calls it after `ᜠ()`
    /// has found a non-empty column.
    /// </summary>
    private void UpdateOrigin()
    {
        if (dud.ᜋ() == 0)
        {
            throw new InvalidOperationException("This layout is empty.");
        }

        if (dud.ᜀ(0).Count == 0)
        {
            throw new InvalidOperationException("The first column is empty.");
        }

        dua = ((sprῙ)dud.ᜀ(0)[0]).ᜂ();
    }

    private void UpdateDensity()
    {
        dub = ᜀ((IEnumerable)this, ᜆ().Width, ᜆ().Height);
    }

    private void UpdateFontStyle()
    {
        dtx = ᜂ((IEnumerable)this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int dul()
    {
        return dud.ᜋ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprḷ ᜀ(int column)
    {
        // Wraps the column in a new `sprḷ` on every call, so callers must not expect the same
        // wrapper object twice.
        return new sprḷ(dud.ᜀ(column));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ᜀ(int column, sprḷ value)
    {
        // Replaces the column with the flattened contents of `value`. It does not set the dirty
        // flag.
        dud.ᜀ(column, value.dug());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF ᜆ()
    {
        // Bounds come from `dud.ᜌ()`, but only after any pending recalculation has run.
        if (dtw)
        {
            Recalculate();
        }

        return dud.ᜌ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string ᜋ()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Concatenates each column's element texts and appends two spaces after every column, the
        // last included. Columns ["a","b"] and ["c"] give "ab  c  ".
        for (int i = 0; i < dud.ᜋ(); i++)
        {
            foreach (sprῙ item in dud.ᜀ(i))
            {
                stringBuilder.Append(item.ᜋ());
            }

            stringBuilder.Append("  ");
        }

        return stringBuilder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF ᜑ()
    {
        if (dtw)
        {
            Recalculate();
        }

        return dty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float ᜍ()
    {
        if (dtw)
        {
            Recalculate();
        }

        return dtz;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF ᜂ()
    {
        if (dtw)
        {
            Recalculate();
        }

        return dua;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void ᜀ(System.Drawing.PointF value)
    {
        // Sets the origin directly without clearing `dtw`, so if a recalculation is pending, the
        // next read replaces this value with the first element's origin.
        dua = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float ᜐ()
    {
        if (dtw)
        {
            Recalculate();
        }

        return dub;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
    {
        if (dtw)
        {
            Recalculate();
        }

        return dtx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double dum()
    {
        return dud.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    sprᦵ spr᮸.ᜃ()
    {
        return dud.ᜇ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object __nf49f21b85715087a7275ff65()
    {
        return dud.ᜇ();
    }

    /// <summary>
    /// Counts elements at this level across all columns. Children of nested containers are not
    /// counted.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int dun()
    {
        int count = 0;
        for (int i = 0; i < dud.ᜋ(); i++)
        {
            count += dud.ᜀ(i).Count;
        }

        return count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ᜎ()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float ᜉ()
    {
        float maximum = float.NegativeInfinity;
        for (int i = 0; i < dul(); i++)
        {
            if (maximum < Math.Abs(ᜀ(i).ᜉ()))
            {
                maximum = ᜀ(i).ᜉ();
            }
        }

        if (maximum == float.NegativeInfinity)
        {
            return 0f;
        }

        return maximum;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string ᜏ()
    {
        // Returns "" for an empty group. Otherwise it returns the shared `ᜏ()` text of all
        // children, or Environment.NewLine as soon as one child's text differs from the first
        // element's.
        string text = "";
        if (ᜠ())
        {
            return text;
        }

        text = ᜀ(0).ᜀ(0).ᜏ();
        foreach (sprᦵ item in this)
        {
            string itemText = item.ᜇ().ᜏ();
            if (text != itemText)
            {
                text = Environment.NewLine;
                break;
            }
        }

        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float ᜅ()
    {
        float sum = 0f;
        for (int i = 0; i < dul(); i++)
        {
            sum += ᜀ(i).ᜅ();
        }

        // Computes the mean of the columns' `ᜅ()` values, divided by the column count, or 0 when
        // every column is empty. For values 2 and 4 over two columns the result is 3.
        if (ᜠ())
        {
            return 0f;
        }

        return sum / (float)dul();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ᜊ()
    {
        return true;
    }

    static spr᭱()
    {
        // Shared static defaults, set once for the type: `due` starts at -1 and `duf` at positive
        // infinity.
        due = -1;
        duf = float.PositiveInfinity;
    }
}
