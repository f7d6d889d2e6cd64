/*
 * Holds elements in an ordered set of columns stored in hdr and exposes them both as columns and
 * as a flat sequence of (column, index) entries. Adding or removing elements marks the group dirty
 * through hdk, and the cached center, average, location, density and font style are rebuilt lazily
 * by Recalculate the next time a getter runs. The group is its own enumerator, so the cursor lives
 * in hdr and each GetEnumerator or hdv call resets it; one enumeration should finish before
 * another starts. On top of this sit rectangle-based selection, recursive pruning of emptied child
 * groups, and searches for matching elements in neighbouring columns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    internal partial class sprᷚ : hx, sprṆ, IEnumerator, IEnumerable
    {
        /// <summary>
        /// Starts dirty so the first getter call runs Recalculate.
        /// </summary>
        internal sprᷚ()
        {
            hdk = true;
            hdr = new bob();
        }

        /// <summary>
        /// Adds elements one at a time through ᜀ(hx), so each one is registered with this group and
        /// invalidates the cache; a non-hx item throws InvalidCastException from the foreach cast.
        /// </summary>
        internal sprᷚ(ArrayList elements)
        {
            hdk = true;
            hdr = new bob();
            foreach (hx element in elements)
            {
                this.ᜀ(element);
            }
        }

        /// <summary>
        /// Appends to hdr, passes this group to the element's ᜅ, and invalidates cached values; it
        /// always returns true.
        /// </summary>
        internal virtual bool ᜀ(hx element)
        {
            hdr.ᜇ(element);
            element.ᜅ(this);
            __n8e460346e8391531988bbcb9();
            return true;
        }

        /// <summary>
        /// Copies every element of another group into this one; enumerating the other group resets
        /// its own cursor.
        /// </summary>
        internal void ᜀ(sprᷚ group)
        {
            foreach (sprᬸ current in group)
            {
                this.ᜀ(current.ᜇ());
            }
        }

        /// <summary>
        /// Flattens the columns into one list, column 0 first and each column in stored order.
        /// </summary>
        internal ArrayList hdu()
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < hdr.ᜋ(); i++)
            {
                for (int j = 0; j < hdr.ᜀ(i).Count; j++)
                {
                    arrayList.Add(hdr.ᜀ(i)[j]);
                }
            }
            return arrayList;
        }

        /// <summary>
        /// Invalidation step: clears the cached font style and sets the dirty flag so the next
        /// getter recalculates, then runs the base step.
        /// </summary>
        internal override void __n8e460346e8391531988bbcb9()
        {
            hdl = FontStyle.Undefined;
            hdk = true;
            base.__n8e460346e8391531988bbcb9();
        }

        /// <summary>
        /// Draws a short marker from the group's location to a point 2 units to its right, then
        /// asks every element to draw itself. Reading ᜂ() may trigger Recalculate.
        /// </summary>
        internal override void ᜀ(sprὤ canvas)
        {
            PointF location = this.ᜂ();
            float x = location.X;
            PointF location2 = this.ᜂ();
            PointF pointF = new PointF(x + 2f, location2.Y);
            eb marker = eb.ᜁ(this.ᜂ(), pointF);
            marker.ᜀ(new spr᜕(ajg.ᜡ));
            canvas.ᜁ((sprᣆ)marker);
            foreach (sprᬸ current in this)
            {
                current.ᜇ().ᜀ(canvas);
            }
        }

        /// <summary>
        /// Reuses the sorter in hdq across calls, so every caller gets the same instance back and a
        /// later call refills it. An existing sorter is cleared with ᜅ and configured before
        /// filling, then configured again after one entry per (column, index) has been added.
        /// </summary>
        internal sprᩨ ᜀ(PageElementSortDimensionEnum dimension, bool sortFlag)
        {
            if (this.hdq == null)
            {
                this.hdq = new sprᩨ(dimension, sortFlag);
            }
            else
            {
                this.hdq.ᜅ();
                this.hdq.ᜀ(dimension, sortFlag);
            }
            for (int i = 0; i < this.hdz(); i++)
            {
                for (int j = 0; j < this.hdr.ᜀ(i).Count; j++)
                {
                    this.hdq.ᜄ(new sprᬸ(i, j, this.hdr));
                }
            }
            this.hdq.ᜀ(dimension, sortFlag);
            return this.hdq;
        }

        /// <summary>
        /// Bulk add: hdr takes the whole list at once, each element is then registered with this
        /// group, and the cache is invalidated only once at the end.
        /// </summary>
        internal virtual void ᜀ(ArrayList elements)
        {
            this.hdr.ᜁ(elements);
            foreach (hx current in elements)
            {
                current.ᜅ(this);
            }
            this.__n8e460346e8391531988bbcb9();
        }

        /// <summary>
        /// Returns true as soon as any element is an agw; an empty group gives false.
        /// </summary>
        internal bool ᜥ()
        {
            bool result = false;
            foreach (sprᬸ entry in this)
            {
                if (entry.ᜇ() is agw)
                {
                    result = true;
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Delegates to hdr.ᜅ and then invalidates, because the column contents may have changed.
        /// </summary>
        internal void ᜃ(hx element)
        {
            this.hdr.ᜅ(element);
            this.__n8e460346e8391531988bbcb9();
        }

        void sprṆ.ᜀ()
        {
            this.hdr.ᜅ();
        }

        public override void __n844e20388dd97f9e974f1348()
        {
            this.hdr.ᜅ();
        }

        bool sprṆ.ᜁ()
        {
            return this.hdr.ᜁ();
        }

        bool sprṆ.ᜂ()
        {
            return this.hdr.ᜄ();
        }

        /// <summary>
        /// MoveNext: tries ᜄ on hdr and, while that fails, steps on with ᜁ and tries again, so it
        /// returns false only when ᜁ also fails. The explicit sprṆ.ᜂ makes a single ᜄ attempt
        /// without this retry.
        /// </summary>
        public override bool __n72e339a6c48df2d7f70e5ceb()
        {
            bool flag = this.hdr.ᜄ();
            while (!flag && this.hdr.ᜁ())
            {
                flag = this.hdr.ᜄ();
            }
            return flag;
        }

        /// <summary>
        /// Recursively prunes: each child group is pruned first, and if it then holds zero elements
        /// ᜆ is called on its entry. Only the base invalidation step runs afterwards, not this
        /// class's override, so hdk is not set here.
        /// </summary>
        internal virtual bool ᜤ()
        {
            foreach (sprᬸ entry in this)
            {
                if (entry.ᜇ() is sprᷚ)
                {
                    sprᷚ child = (sprᷚ)entry.ᜇ();
                    child.ᜤ();
                    if (child.ᜟ() == 0)
                    {
                        entry.ᜆ();
                    }
                }
            }
            base.__n8e460346e8391531988bbcb9();
            return this.hdr.ᜍ();
        }

        /// <summary>
        /// Returns this group as its sprṆ view after resetting the shared cursor.
        /// </summary>
        internal sprṆ hdv()
        {
            sprṆ enumerator = this;
            enumerator.ᜀ();
            return enumerator;
        }

        /// <summary>
        /// Returns this object itself after Reset, so every enumeration shares one cursor in hdr.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            IEnumerator enumerator = this;
            enumerator.Reset();
            return enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal bool hdw()
        {
            return this.hdr.ᜃ();
        }

        /// <summary>
        /// Selects entries whose bounds intersect the area and also pass the containment test.
        /// </summary>
        internal sprᩨ ᜃ(RectangleF area)
        {
            return this.ᜁ(area, true);
        }

        /// <summary>
        /// Moves elements out into a new sprᝤ group. With overlap checking off and a threshold of
        /// 2, an element qualifies only if its intersection with the area is wider and taller than
        /// 2; for example, 3 by 1.5 fails on height. ᜆ is called on each moved entry, then ᜤ prunes
        /// child groups left empty.
        /// </summary>
        internal sprᝤ ᜂ(RectangleF area)
        {
            sprᩨ selection = this.ᜀ(area, 2f, false);
            sprᝤ group = new sprᝤ();
            foreach (sprᬸ current in selection)
            {
                ((sprᷚ)group).ᜀ(current.ᜇ());
                current.ᜆ();
            }
            this.ᜤ();
            return group;
        }

        /// <summary>
        /// Returns null, not an empty result, when the area is empty. RectangleF.IsEmpty is true
        /// for zero width or height, so an element that only touches the area's edge yields an
        /// empty intersection and is skipped. With requireContainment set, spr៏.ᜅ on the element
        /// bounds and the area must also hold.
        /// </summary>
        internal sprᩨ ᜁ(RectangleF area, bool requireContainment)
        {
            if (area.IsEmpty)
            {
                return null;
            }
            sprᩨ result = new sprᩨ();
            // The paired hdr.ᜊ and hdr.ᜂ calls bracket the enumeration, as they do in Recalculate.
            this.hdr.ᜊ();
            foreach (sprᬸ current in this)
            {
                RectangleF rectangleF = RectangleF.Intersect(current.ᜇ().ᜇ(), area);
                if (!rectangleF.IsEmpty)
                {
                    if (!requireContainment || spr៏.ᜅ(current.ᜇ().ᜇ(), area))
                    {
                        result.ᜄ(current);
                    }
                }
            }
            this.hdr.ᜂ();
            return result;
        }

        /// <summary>
        /// Selection with the overlap-ratio test enabled.
        /// </summary>
        internal sprᩨ ᜀ(RectangleF area, float threshold)
        {
            return this.ᜀ(area, threshold, true);
        }

        /// <summary>
        /// Descends into child groups: a selected child group contributes its own recursive
        /// selection for the same area and threshold, while any other element is added directly, so
        /// the result holds only non-group entries.
        /// </summary>
        internal sprᩨ ᜁ(RectangleF area, float threshold)
        {
            sprᩨ result = new sprᩨ();
            sprᩨ candidates = this.ᜀ(area, threshold);
            foreach (sprᬸ current in candidates)
            {
                if (current.ᜇ() is sprᷚ)
                {
                    result.ᜀ(((sprᷚ)current.ᜇ()).ᜁ(area, threshold));
                }
                else
                {
                    result.ᜄ(current);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for an empty area. An entry is kept only if its bounds intersect the area;
        /// checkOverlap then chooses between the ratio tests of IsSignificantOverlap and the plain
        /// size test of IsLargerThan on the intersection.
        /// </summary>
        internal sprᩨ ᜀ(RectangleF area, float threshold, bool checkOverlap)
        {
            if (area.IsEmpty)
            {
                return null;
            }
            sprᩨ result = new sprᩨ();
            this.hdr.ᜊ();
            foreach (sprᬸ current in this)
            {
                RectangleF rectangleF = RectangleF.Intersect(current.ᜇ().ᜇ(), area);
                if (!rectangleF.IsEmpty)
                {
                    if (checkOverlap)
                    {
                        if (sprᷚ.IsSignificantOverlap(current, threshold, rectangleF, area))
                        {
                            result.ᜄ(current);
                        }
                    }
                    else
                    {
                        if (sprᷚ.IsLargerThan(threshold, rectangleF))
                        {
                            result.ᜄ(current);
                        }
                    }
                }
            }
            this.hdr.ᜂ();
            return result;
        }

        /// <summary>
        /// Three alternative tests, checked in order. First, spr៏.ᜀ of the intersection over spr៏.ᜀ
        /// of the area must exceed the threshold: values 20 and 100 give 0.2, which fails a
        /// threshold of 0.5. Otherwise spr៏.ᜆ must equal exactly 1 with spr៏.ᜇ above the threshold,
        /// first with the element's bounds against the area and then with the arguments swapped.
        /// </summary>
        private static bool IsSignificantOverlap(sprᬸ entry, float threshold, RectangleF intersection, RectangleF area)
        {
            if (spr៏.ᜀ(intersection) / spr៏.ᜀ(area) > threshold)
            {
                return true;
            }
            if (spr៏.ᜆ(entry.ᜇ().ᜇ(), area) == 1f && spr៏.ᜇ(entry.ᜇ().ᜇ(), area) > threshold)
            {
                return true;
            }
            return spr៏.ᜆ(area, entry.ᜇ().ᜇ()) == 1f && spr៏.ᜇ(area, entry.ᜇ().ᜇ()) > threshold;
        }

        /// <summary>
        /// Both sides must strictly exceed the size; a side equal to it fails.
        /// </summary>
        private static bool IsLargerThan(float size, RectangleF rectangle)
        {
            return rectangle.Width > size && rectangle.Height > size;
        }

        /// <summary>
        /// Searches backwards through columns and stops at the first column that yields matches.
        /// </summary>
        internal sprᩨ ᜂ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool forward = false;
            bool stopAfterMatch = true;
            sprᩨ result = this.FindInNeighbourColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, forward, stopAfterMatch);
            return result;
        }

        /// <summary>
        /// Backwards search that also stops at the first column failing spr៏.tar instead of
        /// skipping past it.
        /// </summary>
        internal sprᩨ ᜁ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool forward = false;
            bool stopAfterMatch = true;
            sprᩨ result = this.FindInNeighbourColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, forward, stopAfterMatch, true);
            return result;
        }

        /// <summary>
        /// Forward search stopping at the first matching column; a forward search already stops at
        /// a mismatching column, so the extra flag changes nothing here.
        /// </summary>
        internal sprᩨ ᜇ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool forward = true;
            bool stopAfterMatch = true;
            sprᩨ result = this.FindInNeighbourColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, forward, stopAfterMatch, true);
            return result;
        }

        /// <summary>
        /// Forward search that stops at the first column with matches.
        /// </summary>
        internal sprᩨ ᜄ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool forward = true;
            bool stopAfterMatch = true;
            sprᩨ result = this.FindInNeighbourColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, forward, stopAfterMatch);
            return result;
        }

        /// <summary>
        /// Collects matches from all following columns until one fails spr៏.tar, then adds matches
        /// from the entry's own column, leaving out the entry itself. Both tolerances are passed in
        /// swapped order, the same way FindInNeighbourColumns passes them.
        /// </summary>
        internal sprᩨ ᜅ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool forward = true;
            bool stopAfterMatch = false;
            sprᩨ result = this.FindInNeighbourColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, forward, stopAfterMatch);
            ArrayList arrayList = this.CollectMatchingIndices(entry.ᜇ(), this.ᜀ(entry.ᜀ()), secondTolerance, firstTolerance);
            foreach (int current in arrayList)
            {
                if (current != entry.ᜈ())
                {
                    result.ᜃ(new sprᬸ(entry.ᜀ(), current, this.hdr));
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the forward variant but walks backwards, and a failing spr៏.tar check does not
        /// stop the walk, so every earlier column is examined.
        /// </summary>
        internal sprᩨ ᜀ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool forward = false;
            bool stopAfterMatch = false;
            sprᩨ result = this.FindInNeighbourColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, forward, stopAfterMatch);
            ArrayList arrayList = this.CollectMatchingIndices(entry.ᜇ(), this.ᜀ(entry.ᜀ()), secondTolerance, firstTolerance);
            foreach (int current in arrayList)
            {
                if (current != entry.ᜈ())
                {
                    result.ᜃ(new sprᬸ(entry.ᜀ(), current, this.hdr));
                }
            }
            return result;
        }

        /// <summary>
        /// Scans all columns in the leftward mode of FindInColumns and keeps every match.
        /// </summary>
        internal sprᩨ ᜃ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool leftward = true;
            bool stopAtFirst = false;
            sprᩨ result = this.FindInColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, leftward, stopAtFirst);
            return result;
        }

        /// <summary>
        /// Scans all columns in the rightward mode, where a match must start at or to the right of
        /// the origin's left edge.
        /// </summary>
        internal sprᩨ ᜆ(sprᬸ entry, float firstTolerance, float secondTolerance)
        {
            bool leftward = false;
            bool stopAtFirst = false;
            sprᩨ result = this.FindInColumns(entry.ᜀ(), entry.ᜈ(), firstTolerance, secondTolerance, leftward, stopAtFirst);
            return result;
        }

        /// <summary>
        /// Builds an entry addressing one position in hdr; the indices are not checked here.
        /// </summary>
        internal sprᬸ ᜁ(int column, int index)
        {
            return new sprᬸ(column, index, this.hdr);
        }

        internal void hdx()
        {
            this.hdr.ᜈ();
        }

        /// <summary>
        /// True when every column's mnl() is zero, and also when there are no columns.
        /// </summary>
        internal bool ᜡ()
        {
            bool result = true;
            for (int i = 0; i < this.hdr.ᜋ(); i++)
            {
                if (this.ᜀ(i).mnl() != 0)
                {
                    result = false;
                    return result;
                }
            }
            return result;
        }

        internal void ᜄ(hx element)
        {
            this.hdr.ᜆ(element);
        }

        /// <summary>
        /// Lets hdr refresh with ᜉ, then hands this group to its ᜧ() through ᜄ. The cast throws
        /// InvalidCastException if ᜧ() is not a sprᷚ.
        /// </summary>
        private void RefreshParent()
        {
            this.hdr.ᜉ();
            if (this.ᜧ() != null)
            {
                ((sprᷚ)this.ᜧ()).ᜄ(this);
            }
        }

        /// <summary>
        /// Gives the shared style when all entries agree, Mixed at the first disagreement, and
        /// Undefined for no entries. For example, styles A, A, B give Mixed once B is reached.
        /// </summary>
        internal static FontStyle ᜂ(IEnumerable entries)
        {
            FontStyle result = FontStyle.Undefined;
            bool flag = true;
            foreach (sprᬸ current in entries)
            {
                if (flag)
                {
                    result = current.ᜇ().ᜊ();
                    flag = false;
                }
                else
                {
                    if (result != current.ᜇ().ᜊ())
                    {
                        result = FontStyle.Mixed;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Arithmetic mean of the entries' __n01485efd6a05ab365aec7ee8 points. No entries gives
        /// 0/0, which is NaN in float arithmetic.
        /// </summary>
        internal static PointF ᜁ(IEnumerable entries)
        {
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            foreach (sprᬸ current in entries)
            {
                hx element = current.ᜇ();
                num += element.__n01485efd6a05ab365aec7ee8().X;
                num2 += element.__n01485efd6a05ab365aec7ee8().Y;
                num3 += 1f;
            }
            return new PointF(num / num3, num2 / num3);
        }

        /// <summary>
        /// Mean of the entries' ᜎ values. The int count is converted to float, so no entries gives
        /// NaN rather than an exception.
        /// </summary>
        internal static float ᜀ(IEnumerable entries)
        {
            float num = 0f;
            int num2 = 0;
            foreach (sprᬸ current in entries)
            {
                hx element = current.ᜇ();
                num += element.ᜎ();
                num2++;
            }
            return num / num2;
        }

        /// <summary>
        /// Sums element areas, each weighted by ᜑ unless the element is a bjb, and divides by the
        /// given width times height. A bjb of 10 by 10 plus another element with ᜑ 0.5 and size 4
        /// by 5 in a 20 by 10 box gives 110 / 200 = 0.55. A zero box returns 0.
        /// </summary>
        internal static float ᜀ(IEnumerable entries, float width, float height)
        {
            float num = 0f;
            foreach (sprᬸ entry in entries)
            {
                hx element = entry.ᜇ();
                if (element is bjb)
                {
                    num += element.ᜇ().Width * element.ᜇ().Height;
                }
                else
                {
                    num += element.ᜑ() * element.ᜇ().Width * element.ᜇ().Height;
                }
            }
            if (width * height == 0f)
            {
                return 0f;
            }
            return num / (width * height);
        }

        /// <summary>
        /// Walks every column and skips the origin, asn elements and, in leftward mode, any element
        /// past the origin's right edge. In leftward mode, the first element whose right edge
        /// passes the origin's ends the scan of that column: with the origin's right at 100, a
        /// candidate ending at 120 stops it. A match needs spr៏.taq(origin, candidate), and in
        /// rightward mode also a left edge at or right of the origin's. The two tolerance
        /// parameters are not read here.
        /// </summary>
        private sprᩨ FindInColumns(int column, int index, float firstTolerance, float secondTolerance, bool leftward, bool stopAtFirst)
        {
            sprᩨ result = new sprᩨ();
            hx origin = this.ᜀ(column).ᜀ(index);
            for (int i = 0; i < this.hdz(); i++)
            {
                bool more = this.hdr.ᜀ(i).Count != 0;
                int j = 0;
                while (more)
                {
                    if (i != column || j != index)
                    {
                        hx candidate = this.ᜀ(i).ᜀ(j);
                        if (!(candidate is asn))
                        {
                            more = !leftward || candidate.ᜇ().Right <= origin.ᜇ().Right;
                            if (more && spr៏.taq(origin, candidate) && (leftward || candidate.ᜇ().Left >= origin.ᜇ().Left))
                            {
                                result.ᜄ(new sprᬸ(i, j, this.hdr));
                                if (stopAtFirst)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                    // The scan of a column continues only while the flag holds and another index
                    // remains, so an empty column is never entered.
                    more = more && j + 1 < this.hdr.ᜀ(i).Count;
                    j++;
                }
            }
            return result;
        }

        private sprᩨ FindInNeighbourColumns(int column, int index, float firstTolerance, float secondTolerance, bool forward, bool stopAfterMatch)
        {
            return this.FindInNeighbourColumns(column, index, firstTolerance, secondTolerance, forward, stopAfterMatch, false);
        }

        /// <summary>
        /// Steps one column at a time from the origin's column until the first or last column is
        /// passed: from column 3 backwards it tries 2, 1 and 0, then stops at -1. Columns whose
        /// mnl() is zero or whose bounds are empty are skipped without ending the walk. When
        /// spr៏.tar accepts a column, every matching index is added, and a column without matches
        /// is passed over. When it rejects one, the walk ends if moving forward or if
        /// stopAtMismatch is set.
        /// </summary>
        private sprᩨ FindInNeighbourColumns(int column, int index, float firstTolerance, float secondTolerance, bool forward, bool stopAfterMatch, bool stopAtMismatch)
        {
            sprᩨ result = new sprᩨ();
            hx origin = this.ᜀ(column).ᜀ(index);
            int current = column;
            adk originColumn = this.ᜀ(column);
            bool searching = true;
            while (searching)
            {
                if (forward)
                {
                    current++;
                    if (current >= this.hdz())
                    {
                        break;
                    }
                }
                else
                {
                    current--;
                    if (current < 0)
                    {
                        break;
                    }
                }
                adk candidate = this.ᜀ(current);
                if (candidate.mnl() == 0 || candidate.ᜇ().IsEmpty)
                {
                    continue;
                }
                if (spr៏.tar(originColumn, candidate))
                {
                    ArrayList indices = this.CollectMatchingIndices(origin, candidate, secondTolerance, firstTolerance);
                    if (indices.Count == 0)
                    {
                        continue;
                    }
                    foreach (int i in indices)
                    {
                        result.ᜄ(new sprᬸ(current, i, this.hdr));
                    }
                    if (stopAfterMatch)
                    {
                        searching = false;
                    }
                }
                else if (forward || stopAtMismatch)
                {
                    searching = false;
                }
            }
            return result;
        }

        /// <summary>
        /// An element matches when it is not an asn, spr៏.tap is below secondLimit, and either
        /// spr៏.ᜆ holds or spr៏.tao is below firstLimit. Because every caller swaps the arguments,
        /// firstTolerance bounds tap and secondTolerance bounds tao.
        /// </summary>
        private ArrayList CollectMatchingIndices(hx origin, adk column, float firstLimit, float secondLimit)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < column.mnl(); i++)
            {
                hx element = column.ᜀ(i);
                if (!(element is asn) && spr៏.tap(origin, element) < secondLimit && (spr៏.ᜆ(origin, element) || spr៏.tao(origin, element) < firstLimit))
                {
                    arrayList.Add(i);
                }
            }
            return arrayList;
        }

        /// <summary>
        /// Clears the dirty flag first: UpdateDensity reads ᜇ(), which would call Recalculate again
        /// if hdk were still set. RefreshParent runs before the measures are computed. An empty
        /// group resets all cached values to their defaults instead.
        /// </summary>
        private void Recalculate()
        {
            this.hdk = false;
            if (!this.ᜡ())
            {
                this.hdr.ᜊ();
                this.RefreshParent();
                this.UpdateCenter();
                this.UpdateAverage();
                this.UpdateLocation();
                this.UpdateDensity();
                this.UpdateFontStyle();
                this.hdr.ᜂ();
                return;
            }
            this.hdm = default(PointF);
            this.hdn = 0f;
            this.hdo = default(PointF);
            this.hdp = 0f;
            this.hdl = FontStyle.Undefined;
        }

        private void UpdateCenter()
        {
            this.hdm = sprᷚ.ᜁ((IEnumerable)this);
        }

        private void UpdateAverage()
        {
            this.hdn = sprᷚ.ᜀ((IEnumerable)this);
        }

        private void UpdateLocation()
        {
            // Requires column 0 to hold an element even when later columns are not empty;
            // otherwise Recalculate throws.
            if (this.hdr.ᜋ() == 0 || this.hdr.ᜀ(0).Count == 0)
            {
                throw new InvalidOperationException("Element must have at least one column!");
            }
            this.hdo = ((hx)this.hdr.ᜀ(0)[0]).ᜂ();
        }

        private void UpdateDensity()
        {
            this.hdp = sprᷚ.ᜀ((IEnumerable)this, this.ᜇ().Width, this.ᜇ().Height);
        }

        private void UpdateFontStyle()
        {
            this.hdl = sprᷚ.ᜂ((IEnumerable)this);
        }

        internal int hdz()
        {
            return this.hdr.ᜋ();
        }

        /// <summary>
        /// Wraps the stored column list in a new adk on every call.
        /// </summary>
        internal adk ᜀ(int column)
        {
            return new adk(this.hdr.ᜀ(column));
        }

        /// <summary>
        /// Replaces a column's contents with the flattened list from the adk, without invalidating
        /// cached values.
        /// </summary>
        internal void ᜀ(int column, adk value)
        {
            this.hdr.ᜀ(column, value.hdu());
        }

        /// <summary>
        /// Bounds come from hdr.ᜌ(), after a pending recalculation.
        /// </summary>
        internal override RectangleF ᜇ()
        {
            if (this.hdk)
            {
                this.Recalculate();
            }
            return this.hdr.ᜌ();
        }

        internal override string ᜍ()
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < this.hdr.ᜋ(); i++)
            {
                foreach (hx current in this.hdr.ᜀ(i))
                {
                    stringBuilder.Append(current.ᜍ());
                }
                stringBuilder.Append(Environment.NewLine);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Uses the first element of column 0; an empty first column makes ArrayList throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal override RectangleF ᜃ()
        {
            ArrayList arrayList = this.hdr.ᜀ(0);
            return (arrayList[0] as hx).ᜃ();
        }

        /// <summary>
        /// Assigning bounds has no effect, since bounds are always read from hdr.
        /// </summary>
        internal override void ᜀ(RectangleF value)
        {
        }

        internal override PointF __n01485efd6a05ab365aec7ee8()
        {
            if (this.hdk)
            {
                this.Recalculate();
            }
            return this.hdm;
        }

        internal override float ᜎ()
        {
            if (this.hdk)
            {
                this.Recalculate();
            }
            return this.hdn;
        }

        internal override PointF ᜂ()
        {
            if (this.hdk)
            {
                this.Recalculate();
            }
            return this.hdo;
        }

        /// <summary>
        /// Stores the location directly without setting the dirty flag, so it holds only until the
        /// next Recalculate overwrites it.
        /// </summary>
        internal override void ᜀ(PointF value)
        {
            this.hdo = value;
        }

        internal override float ᜑ()
        {
            if (this.hdk)
            {
                this.Recalculate();
            }
            return this.hdp;
        }

        internal override FontStyle ᜊ()
        {
            if (this.hdk)
            {
                this.Recalculate();
            }
            return this.hdl;
        }

        internal double hea()
        {
            return this.hdr.ᜆ();
        }

        sprᬸ sprṆ.ᜃ()
        {
            return this.hdr.ᜇ();
        }

        public override object __n31947bfb9e0da96472aaac41()
        {
            return this.hdr.ᜇ();
        }

        /// <summary>
        /// Total element count across all columns.
        /// </summary>
        internal int ᜟ()
        {
            int num = 0;
            for (int i = 0; i < this.hdr.ᜋ(); i++)
            {
                num += this.hdr.ᜀ(i).Count;
            }
            return num;
        }

        internal override bool ᜏ()
        {
            return true;
        }

        /// <summary>
        /// Compares against each column's absolute ᜋ value but stores the signed value. Columns
        /// with 3 and then -5 give -5, since 3 &lt; |-5|. No columns gives 0.
        /// </summary>
        internal override float ᜋ()
        {
            float num = float.NegativeInfinity;
            for (int i = 0; i < this.hdz(); i++)
            {
                if (num < Math.Abs(this.ᜀ(i).ᜋ()))
                {
                    num = this.ᜀ(i).ᜋ();
                }
            }
            if (num == float.NegativeInfinity)
            {
                return 0f;
            }
            return num;
        }

        /// <summary>
        /// Empty string for an empty group; otherwise the first element's ᜐ value if every element
        /// shares it, else "~".
        /// </summary>
        internal override string ᜐ()
        {
            string text = "";
            if (this.ᜡ())
            {
                return text;
            }
            text = this.ᜀ(0).ᜀ(0).ᜐ();
            foreach (sprᬸ current in this)
            {
                if (text != current.ᜇ().ᜐ())
                {
                    text = "~";
                    break;
                }
            }
            return text;
        }

        /// <summary>
        /// Mean of the columns' ᜆ values over the column count, or 0 when every column is empty.
        /// </summary>
        internal override float ᜆ()
        {
            float num = 0f;
            for (int i = 0; i < this.hdz(); i++)
            {
                num += this.ᜀ(i).ᜆ();
            }
            if (this.ᜡ())
            {
                return 0f;
            }
            return num / (float)this.hdz();
        }

        internal override bool ᜌ()
        {
            return true;
        }

        /// <summary>
        /// Runs once before the type is first used, setting hds to -1 and hdt to positive infinity.
        /// </summary>
        static sprᷚ()
        {
            sprᷚ.hds = -1;
            sprᷚ.hdt = float.PositiveInfinity;
        }
    }
}
