/*
 * Holds page elements arranged in lines inside a LineList and presents the whole arrangement as
 * one composite page element, so groups can nest inside other groups. Elements enter through the
 * Add overloads, which set their parent to this group and call Invalidate. Derived values such as
 * center, depth, first point, fill ratio and font style are then recomputed lazily by Recalculate
 * the next time one of the overridden properties is read. The group is its own enumerator: foreach
 * walks every element line by line through the LineList's cursor and yields LinkedLine handles
 * that address an element by line and element index. Geometry queries build on that walk,
 * selecting elements whose boxes overlap a rectangle or sit on neighbouring lines, and bound
 * changes are passed up to the parent through OnChildChanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageLines;


namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    internal class PageElementGroup : PageElementBase, ILineEnumerator, IEnumerator, IEnumerable
    {
        internal static int defaultIndex;
        internal static float defaultDistance;

        /// <summary>
        /// Dirty flag: true after any change, cleared at the start of Recalculate; every lazily
        /// computed property checks it before returning its cached field.
        /// </summary>
        private bool flagLines;
        private FontStyle fontStyle;
        private PointF center;
        private float depth;
        private PointF firstPoint;
        private float fillRatio;
        /// <summary>
        /// Cached between calls to GetSortedElements, so each call clears and refills the same
        /// instance that an earlier caller may still hold.
        /// </summary>
        private ElementCollection sortedElements;
        /// <summary>
        /// Owns the line structure and the single iteration cursor shared by foreach, the
        /// ILineEnumerator members and every query that enumerates this group.
        /// </summary>
        private LineList linesContainer;

        #region construct method

        static PageElementGroup()
        {
            defaultIndex = -1;
            defaultDistance = float.PositiveInfinity;
        }

        internal PageElementGroup() : base()
        {
            this.flagLines = true;
            this.linesContainer = new LineList();
        }

        /// <summary>
        /// Items go through the virtual Add, so an override in a derived class already runs while
        /// this constructor executes.
        /// </summary>
        internal PageElementGroup(ArrayList arrayList)
            : base()
        {
            this.flagLines = true;
            this.linesContainer = new LineList();

            foreach (PageElementBase item in arrayList)
            {
                this.Add(item);
            }
        }
        #endregion

        #region public method

        /// <summary>
        /// Appends the element through the line list, points its parent at this group so later
        /// bound changes can be reported here, and marks cached values stale; the result is always
        /// true.
        /// </summary>
        internal virtual bool Add(PageElementBase pageElementBase)
        {
            this.linesContainer.Add(pageElementBase);
            pageElementBase.SetParentGroup(this);
            this.Invalidate();
            return true;
        }

        /// <summary>
        /// Moves each element of the other group into this one one by one, so every element's
        /// parent becomes this group; the loop reads through the other group's own enumerator.
        /// </summary>
        internal void Add(PageElementGroup pageElementGroup)
        {
            foreach (LinkedLine linkedLine in pageElementGroup)
            {
                PageElementBase target = linkedLine.GetContent();

                this.Add(target);
            }
        }

        internal ArrayList GetContents()
        {
            ArrayList objectContents = new ArrayList();

            for (int i = 0; i < this.linesContainer.GetLineCount(); i++)
            {
                for (int j = 0; j < this.linesContainer.GetLine(i).Count; j++)
                {
                    objectContents.Add(this.linesContainer.GetLine(i)[j]);
                }
            }

            return objectContents;
        }

        /// <summary>
        /// Resets the cached font style and raises the dirty flag before the base invalidation, so
        /// the next property read triggers Recalculate.
        /// </summary>
        internal override void Invalidate()
        {
            this.fontStyle = FontStyle.Undefined;
            this.flagLines = true;
            base.Invalidate();
        }

        internal override void Draw(ArtsObject canvas)
        {
            // Reading FirstPoint may trigger Recalculate; the marker is a 2-unit horizontal stroke
            // starting at that point, drawn before any child.
            PointF end = new PointF(this.FirstPoint.X + 2f, this.FirstPoint.Y);
            LineShape marker = LineShape.Create(this.FirstPoint, end);
            marker.SetStyle(new ShapeStyle(ShapeColors.Marker));
            canvas.AddShape(marker);

            foreach (LinkedLine linkedLine in this)
            {
                linkedLine.GetContent().Draw(canvas);
            }
        }

        /// <summary>
        /// Fills the cached collection with one LinkedLine per element, indexed against this
        /// group's line list, then sorts it by the requested dimension and direction.
        /// </summary>
        internal ElementCollection GetSortedElements(PageElementSortDimensionEnum dimension, bool ascending)
        {
            if (this.sortedElements != null)
            {
                // The collection is emptied first so entries from an earlier call do not survive
                // into this result.
                this.sortedElements.Clear();
                this.sortedElements.Sort(dimension, ascending);
            }
            else
            {
                this.sortedElements = new ElementCollection(dimension, ascending);
            }

            for (int i = 0; i < this.LineCount; i++)
            {
                for (int j = 0; j < this.linesContainer.GetLine(i).Count; j++)
                {
                    this.sortedElements.Add(new LinkedLine(i, j, this.linesContainer));
                }
            }

            this.sortedElements.Sort(dimension, ascending);
            return this.sortedElements;
        }

        /// <summary>
        /// Unlike the single-element Add, the whole list becomes one new line in the container, and
        /// each item's parent is set only after the line is stored.
        /// </summary>
        internal virtual void Add(ArrayList arrayList)
        {
            this.linesContainer.AddLine(arrayList);

            foreach (PageElementBase item in arrayList)
            {
                item.SetParentGroup(this);
            }

            this.Invalidate();
        }

        /// <summary>
        /// Stops at the first TextElement found; an empty group yields false. The enumeration
        /// resets the shared cursor without saving it.
        /// </summary>
        internal bool ContainsTextElement()
        {
            bool result = false;

            foreach (LinkedLine linkedLine in this)
            {
                if (linkedLine.GetContent() is TextElement)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes the element from its line and invalidates, but leaves the element's parent
        /// reference unchanged.
        /// </summary>
        internal void Remove(PageElementBase pageElementBase)
        {
            this.linesContainer.Remove(pageElementBase);
            this.Invalidate();
        }

        #region GetEnumerator

        /// <summary>
        /// Both Reset forms rewind the same line-list cursor, so line-wise and element-wise
        /// traversal always start from the same place.
        /// </summary>
        void ILineEnumerator.Reset()
        {
            this.linesContainer.Reset();
        }

        public override void Reset()
        {
            this.linesContainer.Reset();
        }

        bool ILineEnumerator.MoveNextLine()
        {
            return this.linesContainer.MoveNextLine();
        }

        bool ILineEnumerator.MoveNextElement()
        {
            return this.linesContainer.MoveNextElement();
        }

        public override bool MoveNext()
        {
            bool moved = this.linesContainer.MoveNextElement();

            while (!moved && this.linesContainer.MoveNextLine())
            {
                moved = this.linesContainer.MoveNextElement();
            }

            return moved;
        }

        /// <summary>
        /// Returns this instance itself after a reset, so only one traversal can be active at a
        /// time and a nested traversal of the same group moves the outer one's cursor.
        /// </summary>
        internal ILineEnumerator GetLineEnumerator()
        {
            ILineEnumerator enumerator = this;
            enumerator.Reset();

            return enumerator;
        }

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

        LinkedLine ILineEnumerator.Current
        {
            get
            {
                return this.linesContainer.GetCurrent();
            }
        }

        /// <summary>
        /// Both Current forms return the LinkedLine at the cursor, so foreach loops over this group
        /// must declare LinkedLine as the item type.
        /// </summary>
        public override object Current
        {
            get
            {
                return this.linesContainer.GetCurrent();
            }
        }
        #endregion

        /// <summary>
        /// Delegates to the line list; compare HasNoElements, which counts elements line by line.
        /// </summary>
        internal bool IsEmpty()
        {
            return this.linesContainer.IsEmpty();
        }

        /// <summary>
        /// Strict check with no area threshold: an element must overlap the rectangle and also pass
        /// Utils.Intersects.
        /// </summary>
        internal ElementCollection GetIntersection(RectangleF rectangleF)
        {
            return this.GetIntersection(rectangleF, true);
        }

        /// <summary>
        /// Uses the non-strict test with size 2, so an element is taken only if its overlap with
        /// the rectangle is wider and taller than 2 units. Each match is detached from its line,
        /// then nested groups left empty are pruned.
        /// </summary>
        internal ElementList GetContentAabb(RectangleF rectangleF)
        {
            ElementCollection elementCollection = this.GetIntersection(rectangleF, 2f, false);
            ElementList contents = new ElementList();

            foreach (LinkedLine item in elementCollection)
            {
                contents.Add(item.GetContent());
                item.Remove();
            }

            this.RemoveEmptyGroups();
            return contents;
        }

        /// <summary>
        /// An empty rectangle returns null rather than an empty collection, so callers must check
        /// for it.
        /// </summary>
        internal ElementCollection GetIntersection(RectangleF rectangleF, bool strict)
        {
            if (rectangleF.IsEmpty)
            {
                return null;
            }

            ElementCollection elementCollection = new ElementCollection();
            // Saving and restoring the cursor around the foreach keeps an outer traversal of this
            // group in place, since the loop moves the same cursor.
            this.linesContainer.SavePosition();

            foreach (LinkedLine linkedLine in this)
            {
                RectangleF overlap = RectangleF.Intersect(linkedLine.GetContent().Aabb, rectangleF);

                if (overlap.IsEmpty)
                {
                    continue;
                }

                if (strict && !Utils.Intersects(linkedLine.GetContent().Aabb, rectangleF))
                {
                    continue;
                }

                elementCollection.Add(linkedLine);
            }

            this.linesContainer.RestorePosition();
            return elementCollection;
        }

        internal ElementCollection GetIntersection(RectangleF rectangleF, float sensitivity)
        {
            return this.GetIntersection(rectangleF, sensitivity, true);
        }

        /// <summary>
        /// Descends into nested groups with the same rectangle and sensitivity, so the result holds
        /// only leaf elements. Their LinkedLine indices refer to the nested group's own line list,
        /// not to this one.
        /// </summary>
        internal ElementCollection GetIntersectionDeep(RectangleF rectangleF, float sensitivity)
        {
            ElementCollection result = new ElementCollection();
            ElementCollection elementCollection = this.GetIntersection(rectangleF, sensitivity);

            foreach (LinkedLine linkedLine in elementCollection)
            {
                if (linkedLine.GetContent() is PageElementGroup)
                {
                    result.AddRange(((PageElementGroup)linkedLine.GetContent()).GetIntersectionDeep(rectangleF, sensitivity));
                }
                else
                {
                    result.Add(linkedLine);
                }
            }

            return result;
        }

        /// <summary>
        /// Every candidate needs a non-empty overlap first. In strict mode the overlap is judged by
        /// IsSignificantOverlap; otherwise by IsLargerThan with the sensitivity taken as a minimum
        /// side length.
        /// </summary>
        internal ElementCollection GetIntersection(RectangleF rectangleF, float sensitivity, bool strict)
        {
            if (rectangleF.IsEmpty)
            {
                return null;
            }

            ElementCollection elementCollection = new ElementCollection();
            this.linesContainer.SavePosition();

            foreach (LinkedLine linkedLine in this)
            {
                RectangleF overlap = RectangleF.Intersect(linkedLine.GetContent().Aabb, rectangleF);

                if (overlap.IsEmpty)
                {
                    continue;
                }

                if (strict)
                {
                    if (IsSignificantOverlap(linkedLine, sensitivity, overlap, rectangleF))
                    {
                        elementCollection.Add(linkedLine);
                    }
                }
                else
                {
                    if (IsLargerThan(sensitivity, overlap))
                    {
                        elementCollection.Add(linkedLine);
                    }
                }
            }

            this.linesContainer.RestorePosition();
            return elementCollection;
        }

        /// <summary>
        /// Accepts on the first of three tests. Test one: the overlap covers more than the given
        /// share of the query area; for a 10 by 10 area with a 30-unit overlap and sensitivity
        /// 0.25, 30 / 100 = 0.3 passes. Tests two and three apply only when Utils.GetCoverage
        /// reports exactly 1 for the box and the area in one order or the other, and then compare
        /// Utils.GetOverlapRatio against the same sensitivity.
        /// </summary>
        private static bool IsSignificantOverlap(LinkedLine linkedLine, float sensitivity, RectangleF overlap, RectangleF area)
        {
            if (Utils.GetArea(overlap) / Utils.GetArea(area) > sensitivity)
            {
                return true;
            }

            RectangleF bounds = linkedLine.GetContent().Aabb;

            if (Utils.GetCoverage(bounds, area) == 1f && Utils.GetOverlapRatio(bounds, area) > sensitivity)
            {
                return true;
            }

            if (Utils.GetCoverage(area, bounds) != 1f)
            {
                return false;
            }

            return Utils.GetOverlapRatio(area, bounds) > sensitivity;
        }

        /// <summary>
        /// Both sides must be strictly greater: a 3 by 1 overlap with size 2 fails on height, and a
        /// side equal to size also fails.
        /// </summary>
        private static bool IsLargerThan(float size, RectangleF rectangleF)
        {
            if (rectangleF.Width > size)
            {
                return rectangleF.Height > size;
            }

            return false;
        }

        #endregion

        #region neighbour search

        /// <summary>
        /// Searches earlier lines and stops at the first line that yields aligned elements; a
        /// non-overlapping line is skipped, not treated as the end of the search.
        /// </summary>
        internal ElementCollection GetPreviousNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool forward = false;
            bool stopAtFirstMatch = true;
            return this.FindNeighbours(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, forward, stopAtFirstMatch);
        }

        /// <summary>
        /// Same backward search, but the first line that does not overlap the source line ends the
        /// search.
        /// </summary>
        internal ElementCollection GetPreviousAdjacentNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool forward = false;
            bool stopAtFirstMatch = true;
            return this.FindNeighbours(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, forward, stopAtFirstMatch, true);
        }

        internal ElementCollection GetNextAdjacentNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool forward = true;
            bool stopAtFirstMatch = true;
            return this.FindNeighbours(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, forward, stopAtFirstMatch, true);
        }

        /// <summary>
        /// Forward searches always end at the first non-overlapping line, with or without the gap
        /// flag.
        /// </summary>
        internal ElementCollection GetNextNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool forward = true;
            bool stopAtFirstMatch = true;
            return this.FindNeighbours(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, forward, stopAtFirstMatch);
        }

        /// <summary>
        /// Collects aligned elements from every following line up to the first gap, then adds
        /// aligned elements from the source's own line; the source itself is excluded and
        /// AddDistinct prevents duplicates.
        /// </summary>
        internal ElementCollection GetAllNextNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool forward = true;
            bool stopAtFirstMatch = false;
            ElementCollection result = this.FindNeighbours(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, forward, stopAtFirstMatch);
            ArrayList sameLine = this.FindAlignedElements(linkedLine.GetContent(), this[linkedLine.GetLineIndex()], maxVertical, maxHorizontal);

            foreach (int index in sameLine)
            {
                if (index != linkedLine.GetElementIndex())
                {
                    result.AddDistinct(new LinkedLine(linkedLine.GetLineIndex(), index, this.linesContainer));
                }
            }

            return result;
        }

        internal ElementCollection GetAllPreviousNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool forward = false;
            bool stopAtFirstMatch = false;
            ElementCollection result = this.FindNeighbours(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, forward, stopAtFirstMatch);
            ArrayList sameLine = this.FindAlignedElements(linkedLine.GetContent(), this[linkedLine.GetLineIndex()], maxVertical, maxHorizontal);

            foreach (int index in sameLine)
            {
                if (index != linkedLine.GetElementIndex())
                {
                    result.AddDistinct(new LinkedLine(linkedLine.GetLineIndex(), index, this.linesContainer));
                }
            }

            return result;
        }

        internal ElementCollection GetLeftNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool toTheLeft = true;
            bool firstOnly = false;
            ElementCollection result = this.FindInRow(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, toTheLeft, firstOnly);
            return result;
        }

        internal ElementCollection GetRightNeighbours(LinkedLine linkedLine, float maxHorizontal, float maxVertical)
        {
            bool toTheLeft = false;
            bool firstOnly = false;
            ElementCollection result = this.FindInRow(linkedLine.GetLineIndex(), linkedLine.GetElementIndex(), maxHorizontal, maxVertical, toTheLeft, firstOnly);
            return result;
        }

        /// <summary>
        /// Scans every line of the group, not just the source line, keeping non-whitespace elements
        /// that Utils.IsSameLine matches with the source. Leftward, a candidate is kept only if its
        /// right edge is at or before the source's; rightward, only if its left edge is at or after
        /// the source's.
        /// </summary>
        private ElementCollection FindInRow(int lineIndex, int elementIndex, float maxHorizontal, float maxVertical, bool toTheLeft, bool firstOnly)
        {
            ElementCollection result = new ElementCollection();
            PageElementBase source = this[lineIndex].GetElement(elementIndex);

            for (int line = 0; line < this.LineCount; line++)
            {
                bool more = this.linesContainer.GetLine(line).Count != 0;
                int index = 0;

                while (more)
                {
                    // Skips the source element itself; for that index and for whitespace the
                    // continue flag stays as it was.
                    if (line != lineIndex || index != elementIndex)
                    {
                        PageElementBase candidate = this[line].GetElement(index);

                        if (!(candidate is WhitespaceElement))
                        {
                            // Leftward, the first candidate whose right edge passes the source's
                            // right edge ends the scan of the current line.
                            more = !toTheLeft || candidate.Aabb.Right <= source.Aabb.Right;

                            if (more && Utils.IsSameLine(source, candidate)
                                && (toTheLeft || candidate.Aabb.Left >= source.Aabb.Left))
                            {
                                result.Add(new LinkedLine(line, index, this.linesContainer));

                                if (firstOnly)
                                {
                                    return result;
                                }
                            }
                        }
                    }

                    // The index advances only while elements remain; an empty line never enters
                    // the loop because the flag starts false.
                    more = more && index + 1 < this.linesContainer.GetLine(line).Count;
                    index++;
                }
            }

            return result;
        }

        private ElementCollection FindNeighbours(int lineIndex, int elementIndex, float maxHorizontal, float maxVertical, bool forward, bool stopAtFirstMatch)
        {
            return this.FindNeighbours(lineIndex, elementIndex, maxHorizontal, maxVertical, forward, stopAtFirstMatch, false);
        }

        /// <summary>
        /// Steps one line at a time away from the source line and stops at either end. Empty lines
        /// and lines with an empty box are passed over. On a line that overlaps the source line,
        /// its aligned elements are added, and the search ends there if stopAtFirstMatch is set.
        /// </summary>
        private ElementCollection FindNeighbours(int lineIndex, int elementIndex, float maxHorizontal, float maxVertical, bool forward, bool stopAtFirstMatch, bool stopAtGap)
        {
            ElementCollection result = new ElementCollection();
            PageElementBase source = this[lineIndex].GetElement(elementIndex);
            int current = lineIndex;
            LineCollection sourceLine = this[lineIndex];

            while (true)
            {
                if (forward)
                {
                    current++;
                }
                else
                {
                    current--;
                }

                if (forward ? current >= this.LineCount : current < 0)
                {
                    break;
                }

                LineCollection otherLine = this[current];

                if (otherLine.GetCount() == 0 || otherLine.Aabb.IsEmpty)
                {
                    continue;
                }

                if (Utils.LinesOverlap(sourceLine, otherLine))
                {
                    ArrayList indices = this.FindAlignedElements(source, otherLine, maxVertical, maxHorizontal);

                    if (indices.Count != 0)
                    {
                        foreach (int index in indices)
                        {
                            result.Add(new LinkedLine(current, index, this.linesContainer));
                        }

                        if (stopAtFirstMatch)
                        {
                            break;
                        }
                    }
                }
                else if (forward || stopAtGap)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns positions within the given line, not LinkedLine handles. An element qualifies
        /// when its horizontal gap to the source is below maxHorizontal and it is either vertically
        /// aligned with the source or within maxVertical of it.
        /// </summary>
        private ArrayList FindAlignedElements(PageElementBase source, LineCollection line, float maxVertical, float maxHorizontal)
        {
            ArrayList indices = new ArrayList();

            for (int i = 0; i < line.GetCount(); i++)
            {
                PageElementBase element = line.GetElement(i);

                if (element is WhitespaceElement)
                {
                    continue;
                }

                // Written as a negated comparison, so a NaN gap is also skipped.
                if (!(Utils.GetHorizontalGap(source, element) < maxHorizontal))
                {
                    continue;
                }

                if (Utils.IsVerticallyAligned(source, element) || Utils.GetVerticalGap(source, element) < maxVertical)
                {
                    indices.Add(i);
                }
            }

            return indices;
        }

        #endregion

        #region maintenance

        /// <summary>
        /// Prunes depth first: each nested group first clears its own empty children, then is
        /// detached here if it holds no elements. Empty lines are dropped last, and the return
        /// value is whatever RemoveEmptyLines reports.
        /// </summary>
        internal virtual bool RemoveEmptyGroups()
        {
            foreach (LinkedLine linkedLine in this)
            {
                if (!(linkedLine.GetContent() is PageElementGroup))
                {
                    continue;
                }

                PageElementGroup group = (PageElementGroup)linkedLine.GetContent();
                group.RemoveEmptyGroups();

                if (group.ElementCount == 0)
                {
                    linkedLine.Remove();
                }
            }

            // Calls the base invalidation only, so this group's dirty flag and cached style are
            // not reset here.
            base.Invalidate();
            return this.linesContainer.RemoveEmptyLines();
        }

        /// <summary>
        /// Builds a handle bound to this group's line list; the indices are not range-checked here.
        /// </summary>
        internal LinkedLine GetLinkedLine(int lineIndex, int elementIndex)
        {
            return new LinkedLine(lineIndex, elementIndex, this.linesContainer);
        }

        internal void Normalize()
        {
            this.linesContainer.Normalize();
        }

        /// <summary>
        /// Checks every line, so a group whose lines are all empty counts as having no elements
        /// even when LineCount is above zero.
        /// </summary>
        internal bool HasNoElements()
        {
            for (int i = 0; i < this.linesContainer.GetLineCount(); i++)
            {
                if (this[i].GetCount() != 0)
                {
                    return false;
                }
            }

            return true;
        }

        internal void OnChildChanged(PageElementBase child)
        {
            this.linesContainer.ElementChanged(child);
        }

        /// <summary>
        /// Refreshes the container's covered area, then tells the parent so its own line bounds
        /// account for this group's new box; the parent is assumed to be a PageElementGroup.
        /// </summary>
        private void UpdateBounds()
        {
            this.linesContainer.UpdateBounds();

            if (this.GetParentGroup() != null)
            {
                ((PageElementGroup)this.GetParentGroup()).OnChildChanged(this);
            }
        }

        #endregion

        #region static method

        /// <summary>
        /// Returns Undefined for an empty sequence, the shared style when all elements agree, and
        /// Mixed as soon as one differs. Styles Bold, Bold, Italic give Mixed after the third
        /// element.
        /// </summary>
        internal static FontStyle GetFontStyle(IEnumerable enumerable)
        {
            FontStyle result = FontStyle.Undefined;
            bool flag = true;

            foreach (LinkedLine linkedLine in enumerable)
            {
                if (flag)
                {
                    result = linkedLine.GetContent().Style;
                    flag = false;
                }
                else
                {
                    if (result == linkedLine.GetContent().Style)
                    {
                        continue;
                    }

                    result = FontStyle.Mixed;

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Plain mean of element center points: centers (0,0) and (4,2) give (2,1).
        /// </summary>
        internal static PointF GetCenter(IEnumerable enumerable)
        {
            float X = 0f;

            float Y = 0f;

            float count = 0f;

            foreach (LinkedLine linkedLine in enumerable)
            {
                PageElementBase pageElementBase = linkedLine.GetContent();

                X = X + pageElementBase.CenterPoint.X;

                Y = Y + pageElementBase.CenterPoint.Y;

                count++;
            }

            return new PointF(X / count, Y / count);
        }

        /// <summary>
        /// Arithmetic mean of element depths, accumulated as a float sum over an integer count.
        /// </summary>
        internal static float GetDepth(IEnumerable enumerable)
        {
            float Depth = 0f;
            int count = 0;

            foreach (LinkedLine linkedLine in enumerable)
            {
                PageElementBase pageElementBase = linkedLine.GetContent();

                Depth = Depth + pageElementBase.Depth;

                count++;
            }

            return Depth / count;
        }

        /// <summary>
        /// Shape rectangles count their full box area; other elements count their box area scaled
        /// by their own FillRatio. A 2 by 3 rectangle (6) plus a 4 by 5 element at ratio 0.5 (10)
        /// over an 8 by 4 dense box (32) gives 0.5. A zero-area dense box yields 0.
        /// </summary>
        internal static float GetFillRatio(IEnumerable enumerable, float denseWidth, float denseHeight)
        {
            float area = 0f;

            foreach (LinkedLine linkedLine in enumerable)
            {
                PageElementBase pageElementBase = linkedLine.GetContent();

                if (pageElementBase is ShapeRectangle)
                {
                    area = area + pageElementBase.Aabb.Width * pageElementBase.Aabb.Height;
                }
                else
                {
                    area = area + pageElementBase.FillRatio * pageElementBase.Aabb.Width * pageElementBase.Aabb.Height;
                }
            }

            if (denseWidth * denseHeight == 0f)
            {
                return 0f;
            }

            return area / (denseWidth * denseHeight);
        }

        #endregion

        #region recalculation

        /// <summary>
        /// The flag is cleared first so that property reads made during the update, such as Aabb
        /// inside UpdateFillRatio, return cached or partly updated values instead of recursing.
        /// Bounds come first because the fill ratio divides by them.
        /// </summary>
        private void Recalculate()
        {
            this.flagLines = false;

            if (!this.HasNoElements())
            {
                // The updates enumerate this group, so the shared cursor is saved and restored to
                // keep any traversal in progress intact.
                this.linesContainer.SavePosition();
                this.UpdateBounds();
                this.UpdateCenter();
                this.UpdateDepth();
                this.UpdateFirstPoint();
                this.UpdateFillRatio();
                this.UpdateFontStyle();
                this.linesContainer.RestorePosition();
                return;
            }

            // With no elements every cached value falls back to zero or Undefined; the covered
            // area is left as the line list holds it.
            this.center = default(PointF);
            this.depth = 0f;
            this.firstPoint = default(PointF);
            this.fillRatio = 0f;
            this.fontStyle = FontStyle.Undefined;
        }

        private void UpdateCenter()
        {
            this.center = GetCenter(this);
        }

        private void UpdateDepth()
        {
            this.depth = GetDepth(this);
        }

        private void UpdateFirstPoint()
        {
            if (this.linesContainer.GetLineCount() == 0 || this.linesContainer.GetLine(0).Count == 0)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }

            this.firstPoint = ((PageElementBase)this.linesContainer.GetLine(0)[0]).FirstPoint;
        }

        private void UpdateFillRatio()
        {
            this.fillRatio = GetFillRatio(this, this.Aabb.Width, this.Aabb.Height);
        }

        private void UpdateFontStyle()
        {
            this.fontStyle = GetFontStyle(this);
        }

        #endregion

        #region property

        internal int LineCount
        {
            get
            {
                return this.linesContainer.GetLineCount();
            }
        }

        /// <summary>
        /// Each read wraps the stored line in a new LineCollection; the setter replaces the line's
        /// contents with the given collection's elements.
        /// </summary>
        internal LineCollection this[int index]
        {
            get
            {
                return new LineCollection(this.linesContainer.GetLine(index));
            }
            set
            {
                this.linesContainer.SetLine(index, value.GetContents());
            }
        }

        /// <summary>
        /// Triggers Recalculate when dirty, which refreshes the container's covered area before it
        /// is returned.
        /// </summary>
        internal override RectangleF Aabb
        {
            get
            {
                if (this.flagLines)
                {
                    this.Recalculate();
                }

                return this.linesContainer.CoveredArea;
            }
        }

        /// <summary>
        /// Concatenates element texts per line and ends every line, including the last, with
        /// Environment.NewLine; lines "ab" and "c" give "ab", newline, "c", newline.
        /// </summary>
        internal override string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < this.linesContainer.GetLineCount(); i++)
                {
                    ArrayList line = this.linesContainer.GetLine(i);

                    foreach (PageElementBase pageElementBase in line)
                    {
                        sb.Append(pageElementBase.Text);
                    }

                    sb.Append(Environment.NewLine);
                }

                return sb.ToString();
            }
        }

        internal override PointF CenterPoint
        {
            get
            {
                if (this.flagLines)
                {
                    this.Recalculate();
                }

                return this.center;
            }
        }

        internal override float Depth
        {
            get
            {
                if (this.flagLines)
                {
                    this.Recalculate();
                }

                return this.depth;
            }
        }

        internal override PointF FirstPoint
        {
            get
            {
                if (this.flagLines)
                {
                    this.Recalculate();
                }

                return this.firstPoint;
            }
            set
            {
                this.firstPoint = value;
            }
        }

        internal override float FillRatio
        {
            get
            {
                if (this.flagLines)
                {
                    this.Recalculate();
                }

                return this.fillRatio;
            }
        }

        internal override FontStyle Style
        {
            get
            {
                if (this.flagLines)
                {
                    this.Recalculate();
                }

                return this.fontStyle;
            }
        }

        internal double WidthPercentage
        {
            get
            {
                return this.linesContainer.AbsoluteMaxX;
            }
        }

        internal int ElementCount
        {
            get
            {
                int count = 0;

                for (int i = 0; i < this.linesContainer.GetLineCount(); i++)
                {
                    count += this.linesContainer.GetLine(i).Count;
                }

                return count;
            }
        }

        internal override bool IsContainer
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Starts below any absolute value so the first line always replaces it; with no lines the
        /// sentinel survives and 0 is returned.
        /// </summary>
        internal override float Angle
        {
            get
            {
                float angle = float.NegativeInfinity;

                for (int i = 0; i < this.LineCount; i++)
                {
                    if (angle < Math.Abs(this[i].Angle))
                    {
                        angle = this[i].Angle;
                    }
                }

                if (angle == float.NegativeInfinity)
                {
                    return 0f;
                }

                return angle;
            }
        }

        /// <summary>
        /// Empty string when the group has no elements; otherwise the first element's font name
        /// while all elements agree, and the value from PdfNamedAction.b on the first mismatch.
        /// </summary>
        internal override string FontName
        {
            get
            {
                string fontName = "";

                if (this.HasNoElements())
                {
                    return fontName;
                }

                fontName = this[0].GetElement(0).FontName;

                foreach (LinkedLine linkedLine in this)
                {
                    if (fontName != linkedLine.GetContent().FontName)
                    {
                        fontName = LanvoDex.Actions.PdfNamedAction.b("", 6);
                        break;
                    }
                }

                return fontName;
            }
        }

        /// <summary>
        /// Averages per-line font sizes over LineCount, so empty lines still count in the divisor;
        /// sizes 10 and 12 on two lines give 11.
        /// </summary>
        internal override float FontSize
        {
            get
            {
                float size = 0f;

                for (int i = 0; i < this.LineCount; i++)
                {
                    size += this[i].FontSize;
                }

                if (this.HasNoElements())
                {
                    return 0f;
                }

                return size / this.LineCount;
            }
        }

        internal override bool IsComposite
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
