/*
 * Holds layout elements in a table of rows and columns, keeps each added element parented to the
 * group, and answers spatial queries over them: which elements fall inside a rectangle, and which
 * elements in other rows or the same row cross or line up with a given element. The group is its
 * own enumerator, so every foreach over it moves the one cursor kept in the ElementTable, row by
 * row, and the query loops wrap that walk in PushMark and ResolveMark. Position, width, bottom
 * anchor, fill ratio and font style are cached and recomputed by Shift on the first read after an
 * add, remove or ResetState. Query results are IPageElement slots built from a row, a column and
 * the shared table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Exceptions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageLayout;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Paragraph;
using LanvoDex.General.Paper.UIConverter;
using LanvoDex.Exporting;
using LanvoDex;
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// A group of layout elements that is itself a layout element, so groups can nest; it also acts
    /// as its own enumerator and IStateMachine cursor over the table, which means only one walk
    /// over a given group can be in progress at a time.
    /// </summary>
    internal class ElementGroup : LayoutElement, IStateMachine, IEnumerator, IEnumerable
    {
        /// <summary>
        /// Set to -1 by the static constructor.
        /// </summary>
        internal static int invalidIndex;
        /// <summary>
        /// Set to positive infinity by the static constructor.
        /// </summary>
        internal static float unlimitedDistance;

        /// <summary>
        /// True while the cached values below are stale; every accessor that reads them calls Shift
        /// first when this is set.
        /// </summary>
        private bool structureChanged;
        private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;
        private PointF orgLocation;
        private float orgWidth;
        private PointF bottomLocation;
        private float fillRatio;
        /// <summary>
        /// One list instance reused by SortElements, so each call clears and refills the same
        /// object that earlier calls returned.
        /// </summary>
        private PageElementList sortedElements;
        /// <summary>
        /// Row-and-column store of the elements; it also holds the enumeration cursor used by
        /// MoveNext and Current.
        /// </summary>
        private ElementTable dataStructure;

        internal ElementGroup()
            : base()
        {
            // A new group starts stale so the first read of any cached value runs Shift.
            structureChanged = true;
            dataStructure = new ElementTable();
        }
        internal ElementGroup(ArrayList source)
            : this()
        {
            // Each item is cast to LayoutElement, so an item of any other type throws
            // InvalidCastException; going through AddElement gives each item this group as parent.
            foreach (LayoutElement pageElement in source)
            {
                AddElement(pageElement);
            }
        }
        /// <summary>
        /// Adds the element to the table, makes this group its parent and marks the cached values
        /// stale; the result is always true.
        /// </summary>
        internal virtual bool AddElement(LayoutElement newElement)
        {
            this.dataStructure.Add(newElement);
            newElement.SetParent(this);
            ResetState();

            return true;
        }
        /// <summary>
        /// Enumerating the other group moves that group's own cursor; each element is added and
        /// re-parented to this group by AddElement.
        /// </summary>
        internal void MergeFrom(ElementGroup newCollection)
        {
            foreach (IPageElement element in newCollection)
            {
                AddElement(element.Element);
            }
        }
        /// <summary>
        /// Flattens the table in row-major order: every element of row 0, then row 1, and so on.
        /// </summary>
        internal ArrayList GetItems()
        {
            ArrayList resultList = new ArrayList();
            for (int i = 0; i < dataStructure.Count; i++)
            {
                for (int j = 0; j < dataStructure.ElementAt(i).Count; j++)
                {
                    resultList.Add(dataStructure.ElementAt(i)[j]);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Clears the cached font style and marks the structure changed so the next cached read
        /// recomputes everything through Shift.
        /// </summary>
        internal override void ResetState()
        {
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            structureChanged = true;
            base.ResetState();
        }
        internal override void Render(RenderContext drawer)
        {
            // Reading IsFinished may run Shift; the first call recomputes the bottom anchor and
            // the two calls after it reuse the cached value.
            PointF startPoint = this.IsFinished();
            // The line runs 2 units to the right of the bottom anchor at the same height, e.g.
            // anchor (10, 50) gives a line from (10, 50) to (12, 50).
            PointF endPoint = new PointF(this.IsFinished().X + 2,
                                this.IsFinished().Y);
            PdfPath2 line = PdfPath2.CreateLine(startPoint, endPoint);

            line.SetPen(new PenDefinition(ColorValue2.Black));

            drawer.Add(line);


            // Children are rendered after the marker line, in the table's row-major order.
            foreach (IPageElement element in this)
            {
                element.Element.Render(drawer);

            }
        }
        /// <summary>
        /// The parameter structureChanged shadows the field of the same name; only the parameter is
        /// passed to the list here.
        /// </summary>
        internal PageElementList SortElements(PageElementSortDimensionEnum mainDimension,
                                  bool structureChanged)
        {
            // The list is created once and later cleared and reused, so callers holding an earlier
            // result see it change.
            if (sortedElements == null)
            {
                sortedElements = new PageElementList(mainDimension, structureChanged);
            }
            else
            {
                sortedElements.Clear();

                sortedElements.SetSortOrder(mainDimension, structureChanged);
            }

            // One slot is added for every row and column in the table, so the list covers every
            // element, including any EmptySeries entries.
            for (int i = 0; i < RowCount(); i++)
            {
                for (int j = 0; j < dataStructure.ElementAt(i).Count; j++)
                {
                    sortedElements.Add(new IPageElement(i, j, dataStructure));
                }
            }

            // The sort order is applied again after the list is filled.
            sortedElements.SetSortOrder(mainDimension, structureChanged);

            return sortedElements;
        }

        /// <summary>
        /// Unlike AddElement this adds the whole range first and then sets each parent; items that
        /// are not LayoutElement throw InvalidCastException in the loop after they are already in
        /// the table.
        /// </summary>
        internal virtual void AddElements(ArrayList source)
        {
            this.dataStructure.AddRange(source);

            foreach (LayoutElement pageElement in source)
            {
                pageElement.SetParent(this);
            }
            ResetState();
        }
        /// <summary>
        /// Returns true as soon as any element is a BoxSequence; it walks the group's shared
        /// cursor.
        /// </summary>
        internal bool HasParagraphElements()
        {
            bool retVal = false;
            foreach (IPageElement element in this)
            {
                if (element.Element is BoxSequence)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Marks the cached values stale after the element is taken out of the table.
        /// </summary>
        internal void RemoveElement(LayoutElement oldElement)
        {
            this.dataStructure.Remove(oldElement);
            ResetState();
        }

        /// <summary>
        /// Start and both Reset methods reset the same table cursor.
        /// </summary>
        void IStateMachine.Start()
        {
            this.dataStructure.Reset();
        }
        public override void Reset()
        {
            this.dataStructure.Reset();
        }
        void IEnumerator.Reset()
        {
            this.Reset();
        }
        /// <summary>
        /// Moves the table's cursor to the next row.
        /// </summary>
        bool IStateMachine.CanMove()
        {
            return this.dataStructure.MoveToNextSubList();
        }
        /// <summary>
        /// Moves the table's cursor to the next element within the current row.
        /// </summary>
        bool IStateMachine.IsFinished()
        {
            return this.dataStructure.MoveNextElement();
        }
        /// <summary>
        /// Tries the next element in the current row; when the row is exhausted it moves to
        /// following rows until one yields an element, and returns false only when no rows remain,
        /// so empty rows are skipped.
        /// </summary>
        public override bool MoveNext()
        {
            bool moved = this.dataStructure.MoveNextElement();
            while (!moved)
            {
                if (!this.dataStructure.MoveToNextSubList())
                {
                    return false;
                }
                moved = this.dataStructure.MoveNextElement();
            }
            return true;
        }
        /// <summary>
        /// Returns this group after resetting its cursor, so the cursor and the group share one
        /// state.
        /// </summary>
        internal IStateMachine GetCursor()
        {
            IStateMachine cursor = this;
            cursor.Start();
            return cursor;
        }
        /// <summary>
        /// Resets the cursor and returns this object, so a foreach nested inside another foreach
        /// over the same group restarts and shares the outer loop's position.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            Reset();
            return this as IEnumerator;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal bool HasRows()
        {
            return this.dataStructure.IsEmpty();
        }
        /// <summary>
        /// Keeps elements that both intersect the rectangle and pass GeometryHelper2.IsNear.
        /// </summary>
        internal PageElementList LayoutWithin(RectangleF rect)
        {
            return FilterLayout(rect, true);
        }

        /// <summary>
        /// Collects elements whose overlap with the rectangle is more than 2 units wide and more
        /// than 2 units high, moves them into a new TextBlock, calls Clear on each slot, then runs
        /// ArrangeChildren so the table's RemoveEmptyRows runs; an empty rectangle makes
        /// LayoutFitted return null and the loop then throws NullReferenceException.
        /// </summary>
        internal TextBlock BuildTextBlock(RectangleF rect)
        {
            PageElementList vector = this.LayoutFitted(rect, 2, false);
            TextBlock retVal = new TextBlock();
            foreach (IPageElement element in vector)
            {
                retVal.AddElement(element.Element);
                element.Clear();
            }

            ArrangeChildren();
            return retVal;
        }

        /// <summary>
        /// Returns null for an empty rectangle; otherwise keeps every element whose bounds
        /// intersect rect, and when approached is true also requires IsNear to accept the element's
        /// bounds against rect.
        /// </summary>
        internal PageElementList FilterLayout(RectangleF rect, bool approached)
        {
            PageElementList tempvResult;
            IPageElement tempElement;
            RectangleF intersectRect;
            if (rect.IsEmpty)
            {
                return null;
            }
            tempvResult = new PageElementList();
            // The loop below walks the group's shared cursor, so it is wrapped in PushMark and
            // ResolveMark on the table.
            this.dataStructure.PushMark();
            foreach (var element in this)
            {
                tempElement = element as IPageElement;
                // Reading a child's Bounds may itself trigger that child's Shift when the child is
                // a stale group.
                intersectRect = RectangleF.Intersect(tempElement.Element.Bounds(), rect);
                if (intersectRect.IsEmpty)
                {
                    continue;
                }

                if (approached && !GeometryHelper2.IsNear(tempElement.Element.Bounds(), rect))
                {
                    continue;
                }

                tempvResult.Add(tempElement);
            }

            this.dataStructure.ResolveMark();
            return tempvResult;
        }

        internal PageElementList LayoutWithMargin(RectangleF rect, float rectApproached)
        {
            return this.LayoutFitted(rect, rectApproached, true);
        }

        /// <summary>
        /// Flattens nested groups: a child that is an ElementGroup is replaced by the result of the
        /// same query run on it with the same rectangle and threshold, and other children are kept
        /// as they are.
        /// </summary>
        internal PageElementList LayoutNested(RectangleF rect, float rectApproached)
        {
            PageElementList vResult = new PageElementList();
            PageElementList tempResult = LayoutWithMargin(rect, rectApproached);

            foreach (IPageElement element in tempResult)
            {
                if (element.Element is ElementGroup)
                {
                    // The child's own matches are merged into the result through ContainsAll; the
                    // child group itself is not added.
                    vResult.ContainsAll((element.Element as ElementGroup).LayoutNested(rect, rectApproached));
                    continue;
                }
                vResult.Add(element);
            }

            return vResult;
        }


        /// <summary>
        /// Returns null for an empty rectangle; otherwise keeps elements that intersect rect and
        /// pass one of two tests chosen by approached: area and coverage ratios through
        /// IsApproached, or a minimum overlap size through IsIntersectionLargeEnough, with
        /// rectApproached as the ratio or the size.
        /// </summary>
        internal PageElementList LayoutFitted(RectangleF rect, float rectApproached, bool approached)
        {
            PageElementList vResult;
            IPageElement tempElement;
            RectangleF intersectRect;
            if (rect.IsEmpty)
            {
                return null;
            }
            vResult = new PageElementList();
            this.dataStructure.PushMark();
            foreach (var element in this)
            {
                tempElement = element as IPageElement;
                intersectRect = RectangleF.Intersect(tempElement.Element.Bounds(), rect);
                if (intersectRect.IsEmpty)
                {
                    continue;
                }
                if (approached)
                {
                    if (!IsApproached(tempElement, rectApproached, intersectRect, rect))
                    {
                        continue;
                    }
                }
                else if (!IsIntersectionLargeEnough(rectApproached, intersectRect))
                {
                    continue;
                }

                vResult.Add(tempElement);
            }
            this.dataStructure.ResolveMark();
            return vResult;
        }

        /// <summary>
        /// Accepts in order: when the overlap covers more than rectApproached of rect's area; when
        /// CoverRatio of the element over rect is exactly 1 and their OverlapRatio exceeds the
        /// threshold; otherwise only when CoverRatio of rect over the element is exactly 1 and that
        /// OverlapRatio exceeds it.
        /// </summary>
        private static bool IsApproached(IPageElement tempElement, float rectApproached, RectangleF intersectRect, RectangleF rect)
        {
            // Example: an overlap of area 50 on a rect of area 100 gives 0.5, which passes a
            // threshold of 0.4 at once.
            if ((GeometryHelper2.Area(intersectRect) / GeometryHelper2.Area(rect)) > rectApproached)
            {
                return true;
            }
            if (GeometryHelper2.CoverRatio(tempElement.Element.Bounds(), rect) == 1.0f
                && GeometryHelper2.OverlapRatio(tempElement.Element.Bounds(), rect) > rectApproached)
            {
                return true;
            }
            if (GeometryHelper2.CoverRatio(rect, tempElement.Element.Bounds()) != 1.0f)
            {
                return false;
            }
            return GeometryHelper2.OverlapRatio(rect, tempElement.Element.Bounds()) > rectApproached;
        }

        /// <summary>
        /// Both sides of the overlap must be strictly larger than the value, e.g. with 2 an overlap
        /// of 3 by 1.5 fails because its height is not above 2.
        /// </summary>
        private static bool IsIntersectionLargeEnough(float rectApproached, RectangleF intersectRect)
        {
            if (intersectRect.Width > rectApproached)
            {
                return intersectRect.Height > rectApproached;
            }
            return false;
        }
        /// <summary>
        /// Walks upward row by row from the slot's row and stops after the first row that has
        /// crossing elements.
        /// </summary>
        internal PageElementList LayoutElement2(IPageElement point1, float point1Approached, float point2Approached)
        {
            return this.CollectCrossingElements(point1.Row,
                                                point1.Column,
                                                point1Approached,
                                                point2Approached,
                                                false,
                                                true);
        }
        /// <summary>
        /// Walks upward like LayoutElement2 but also stops at the first row that is not adjacent to
        /// the starting row instead of skipping it.
        /// </summary>
        internal PageElementList LayoutElementAligned(IPageElement point1, float point1Approached, float point2Approached)
        {
            return this.CollectCrossingElements(point1.Row,
                                                point1.Column,
                                                point1Approached,
                                                point2Approached,
                                                false,
                                                true,
                                                true);
        }
        /// <summary>
        /// Walks downward, stops at the first non-adjacent row, and stops after the first row with
        /// crossing elements.
        /// </summary>
        internal PageElementList LayoutElementFull(IPageElement point1, float point1Approached, float point2Approached)
        {
            return this.CollectCrossingElements(point1.Row,
                                                point1.Column,
                                                point1Approached,
                                                point2Approached,
                                                true,
                                                true,
                                                true);
        }
        /// <summary>
        /// Walks downward and stops after the first row with crossing elements; moving downward
        /// already stops at a non-adjacent row.
        /// </summary>
        internal PageElementList LayoutElementOuter(IPageElement point1, float point1Approached, float point2Approached)
        {
            return this.CollectCrossingElements(point1.Row,
                                                point1.Column,
                                                point1Approached,
                                                point2Approached,
                                                true,
                                                true);

        }
        /// <summary>
        /// Gathers crossing elements from every adjacent row below, then adds elements of the
        /// starting row that cross the starting element, leaving out the starting column itself.
        /// </summary>
        internal PageElementList SplitElement(IPageElement point1, float point1Approached, float point2Approached)
        {
            PageElementList vector = this.CollectCrossingElements(point1.Row,
                                                                  point1.Column,
                                                                  point1Approached,
                                                                  point2Approached,
                                                                  true,
                                                                  false);
            // The two thresholds are passed to Crossing in swapped order, the same mapping
            // CollectCrossingElements uses, so point2Approached is the distance limit and
            // point1Approached the offset limit.
            ArrayList aList = this.Crossing(point1.Element, this.GetItem(point1.Row), point2Approached, point1Approached);
            foreach (int copyColumnAdd in aList)
            {
                if (copyColumnAdd != point1.Column)
                {
                    vector.InsertFirst(new IPageElement(point1.Row, copyColumnAdd, this.dataStructure));
                }
            }
            return vector;
        }
        /// <summary>
        /// Same as SplitElement but walks upward, so non-adjacent rows above are skipped rather
        /// than ending the walk.
        /// </summary>
        internal PageElementList WrapElement(IPageElement point1, float point1Approached, float point2Approached)
        {
            PageElementList vector = this.CollectCrossingElements(point1.Row,
                                                                  point1.Column,
                                                                  point1Approached,
                                                                  point2Approached,
                                                                  false,
                                                                  false);
            ArrayList aList = this.Crossing(point1.Element, this.GetItem(point1.Row), point2Approached, point1Approached);
            foreach (int copyColumnAdd in aList)
            {
                if (copyColumnAdd != point1.Column)
                {
                    vector.InsertFirst(new IPageElement(point1.Row, copyColumnAdd, this.dataStructure));
                }
            }
            return vector;
        }
        /// <summary>
        /// Finds aligned elements, scanning each row only while their right edges stay within the
        /// starting element's right edge; every match is returned.
        /// </summary>
        internal PageElementList LayoutElementPartial(IPageElement point1, float point1Approached, float point2Approached)
        {
            PageElementList element = this.CollectAlignedElements(point1.Row,
                                                                  point1.Column,
                                                                  point1Approached,
                                                                  point2Approached,
                                                                  true,
                                                                  false);
            return element;
        }
        /// <summary>
        /// Finds aligned elements whose left edge is at or right of the starting element's left
        /// edge, across all rows.
        /// </summary>
        internal PageElementList LayoutElementPlain(IPageElement point1, float point1Approached, float point2Approached)
        {
            PageElementList element = this.CollectAlignedElements(point1.Row,
                                                                  point1.Column,
                                                                  point1Approached,
                                                                  point2Approached,
                                                                  false,
                                                                  false);
            return element;
        }
        /// <summary>
        /// Recurses into every child group first, calls Clear on the slot of any child group left
        /// with zero elements, then returns the table's RemoveEmptyRows result.
        /// </summary>
        internal virtual bool ArrangeChildren()
        {
            foreach (IPageElement element in this)
            {
                if (element.Element is ElementGroup)
                {
                    ElementGroup group = (ElementGroup)element.Element;
                    group.ArrangeChildren();
                    if (group.ElementCount() == 0)
                    {
                        element.Clear();
                    }
                }
            }
            // Only the base reset runs here; this group's own ResetState with its structureChanged
            // flag is not called.
            base.ResetState();
            return this.dataStructure.RemoveEmptyRows();
        }
        internal IPageElement CreateSlot(int row, int column)
        {
            return new IPageElement(row, column, this.dataStructure);
        }
        internal void ClearRows()
        {
            this.dataStructure.Clear();
        }
        /// <summary>
        /// Returns true only when every row reports a total count of zero, which includes a group
        /// with no rows; Shift, Label and AverageHeight treat true as the empty case.
        /// </summary>
        internal bool HasVisibleElements()
        {
            bool result = true;
            for (int row = 0; row < this.dataStructure.Count; row++)
            {
                if (this.GetItem(row).GetTotalCount() != 0)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        internal void AddToRow(LayoutElement element)
        {
            this.dataStructure.AddToRow(element);
        }
        /// <summary>
        /// The parent must be an ElementGroup, since the cast throws InvalidCastException for any
        /// other parent type.
        /// </summary>
        private void UpdateParent()
        {
            this.dataStructure.Normalize();
            if (GetParent() != null)
            {
                ((ElementGroup)GetParent()).AddToRow(this);
            }
        }
        /// <summary>
        /// Takes the first element's style and returns Mixed as soon as any later element differs;
        /// an empty sequence returns Undefined. Example: styles A, A, B give Mixed.
        /// </summary>
        internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ComputeFontStyle(IEnumerable elements)
        {
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            bool isFirst = true;
            foreach (IPageElement element in elements)
            {
                if (isFirst)
                {
                    style = element.Element.FontStyle();
                    isFirst = false;
                }
                if (style != element.Element.FontStyle())
                {
                    style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                    break;
                }
            }
            return style;
        }
        /// <summary>
        /// Averages element positions, e.g. (0, 0) and (10, 4) give (5, 2); with no elements the
        /// float divisions are 0/0 and give NaN.
        /// </summary>
        internal static PointF ComputeCentroid(IEnumerable elements)
        {
            float sumX = 0f;
            float sumY = 0f;
            float count = 0f;
            foreach (IPageElement element in elements)
            {
                LayoutElement pageElement = element.Element;
                sumX += pageElement.Position().X;
                sumY += pageElement.Position().Y;
                count++;
            }
            return new PointF(sumX / count, sumY / count);
        }
        /// <summary>
        /// Returns the mean of the elements' TotalWidth, not their sum, e.g. 30 and 50 give 40;
        /// with no elements it returns NaN from 0/0.
        /// </summary>
        internal static float ComputeTotalWidth(IEnumerable elements)
        {
            float sum = 0f;
            int count = 0;
            foreach (IPageElement element in elements)
            {
                LayoutElement pageElement = element.Element;
                sum += pageElement.TotalWidth();
                count++;
            }
            return sum / count;
        }
        /// <summary>
        /// ContentGroup elements count their full bounds area and others are weighted by their own
        /// fill ratio. Example: a 10x10 element with ratio 0.5 (50) plus a 5x4 ContentGroup (20) in
        /// a 20x10 area gives 70/200 = 0.35; a zero-area target returns 0.
        /// </summary>
        internal static float ComputeFillRatio(IEnumerable elements, float width, float height)
        {
            float filledArea = 0f;
            foreach (IPageElement element in elements)
            {
                LayoutElement pageElement = element.Element;
                if (pageElement is ContentGroup)
                {
                    filledArea += pageElement.Bounds().Width * pageElement.Bounds().Height;
                }
                else
                {
                    filledArea += pageElement.FillRatio() * pageElement.Bounds().Width * pageElement.Bounds().Height;
                }
            }
            if (width * height == 0f)
            {
                return 0f;
            }
            return filledArea / (width * height);
        }
        /// <summary>
        /// Scans every row from the top and every column in it, skipping the starting cell and
        /// EmptySeries entries. With moveActive, an element whose right edge passes the starting
        /// element's right edge ends the scan of that row; without it, only elements starting at or
        /// right of its left edge qualify. IsAligned must hold as well, and endPointFollow returns
        /// at the first match.
        /// </summary>
        private PageElementList CollectAlignedElements(int copyStartRow, int copyStartColumn, float startPointAppro, float endPointAppro, bool moveActive, bool endPointFollow)
        {
            PageElementList vector = new PageElementList();
            LayoutElement startPoint = this.GetItem(copyStartRow).GetItem(copyStartColumn);

            for (int copyEndRow = 0; copyEndRow < this.RowCount(); copyEndRow++)
            {
                // Rows with no elements are never entered.
                bool endPointExist = !(this.dataStructure.ElementAt(copyEndRow).Count == 0);
                int copyEndColumn = 0;
                while (endPointExist)
                {
                    if (copyStartRow != copyEndRow || copyStartColumn != copyEndColumn)
                    {
                        LayoutElement tempElement = this.GetItem(copyEndRow).GetItem(copyEndColumn);
                        if (!(tempElement is EmptySeries))
                        {
                            endPointExist = !moveActive || tempElement.Bounds().Right <= startPoint.Bounds().Right;
                            if (endPointExist)
                            {
                                bool isAligned = GeometryHelper2.IsAligned(startPoint, tempElement);
                                bool isActive = moveActive || tempElement.Bounds().Left >= startPoint.Bounds().Left;
                                if (isAligned && isActive)
                                {
                                    vector.Add(new IPageElement(copyEndRow, copyEndColumn, this.dataStructure));
                                    if (endPointFollow)
                                    {
                                        return vector;
                                    }
                                }
                            }
                        }
                    }
                    // Moves to the next column only while the current one did not end the row and
                    // another column remains.
                    endPointExist = endPointExist && copyEndColumn + 1 < this.dataStructure.ElementAt(copyEndRow).Count;
                    copyEndColumn++;
                }
            }
            return vector;
        }
        private PageElementList CollectCrossingElements(int copyStartRow, int copyStartColumn, float startPointAppro, float endPointAppro, bool moveActive, bool endPointFollow)
        {
            return this.CollectCrossingElements(copyStartRow, copyStartColumn, startPointAppro, endPointAppro, moveActive, endPointFollow, false);
        }
        /// <summary>
        /// Steps one row at a time from the starting row, down when moveActive is true and up
        /// otherwise, skipping rows with no elements or empty bounds; every row it reaches is
        /// compared with the starting row only.
        /// </summary>
        private PageElementList CollectCrossingElements(int copyStartRow, int copyStartColumn, float startPointAppro, float endPointAppro, bool moveActive, bool endPointFollow, bool endPointPrecise)
        {
            PageElementList vector = new PageElementList();
            LayoutElement startPoint = this.GetItem(copyStartRow).GetItem(copyStartColumn);
            int copyEndRow = copyStartRow;
            LayoutGroup orgRow = this.GetItem(copyStartRow);

            while (true)
            {
                if (moveActive)
                {
                    copyEndRow++;
                    if (copyEndRow >= this.RowCount())
                    {
                        break;
                    }
                }
                else
                {
                    copyEndRow--;
                    if (copyEndRow < 0)
                    {
                        break;
                    }
                }

                LayoutGroup tempRow = this.GetItem(copyEndRow);
                if (tempRow.GetTotalCount() == 0)
                {
                    continue;
                }
                if (tempRow.Bounds().IsEmpty)
                {
                    continue;
                }
                // A row not adjacent to the starting row ends the walk when moving down or when
                // endPointPrecise is set; moving up without it, the row is skipped and the walk
                // goes on.
                if (!GeometryHelper2.AreAdjacent(orgRow, tempRow))
                {
                    if (moveActive || endPointPrecise)
                    {
                        break;
                    }
                    continue;
                }

                // The thresholds are swapped on purpose: endPointAppro becomes Crossing's distance
                // limit and startPointAppro its offset limit.
                ArrayList aList = this.Crossing(startPoint, tempRow, endPointAppro, startPointAppro);
                if (aList.Count == 0)
                {
                    continue;
                }
                foreach (int copyColumnAdd in aList)
                {
                    vector.Add(new IPageElement(copyEndRow, copyColumnAdd, this.dataStructure));
                }
                // With endPointFollow only the first row that yields matches is used.
                if (endPointFollow)
                {
                    break;
                }
            }
            return vector;
        }
        /// <summary>
        /// Returns the column indexes in the row whose offset from point1 is below point2Approached
        /// and that either overlap point1 or lie closer than point1Approached. Example: offset 3
        /// under a limit of 5, no overlap, distance 1 under a limit of 2 adds the column.
        /// </summary>
        private ArrayList Crossing(LayoutElement point1, LayoutGroup point2, float point1Approached, float point2Approached)
        {
            var aList = new ArrayList();
            for (int count = 0; count < point2.GetTotalCount(); count++)
            {
                LayoutElement tempPoint2 = point2.GetItem(count);
                if (tempPoint2 is EmptySeries)
                {
                    continue;
                }
                if (!(GeometryHelper2.Offset(point1, tempPoint2) < point2Approached))
                {
                    continue;
                }
                if (GeometryHelper2.Overlaps(point1, tempPoint2))
                {
                    aList.Add(count);
                    continue;
                }
                if (GeometryHelper2.Distance(point1, tempPoint2) < point1Approached)
                {
                    aList.Add(count);
                }
            }

            return aList;
        }
        /// <summary>
        /// Recomputes every cached value in one pass.
        /// </summary>
        private void Shift()
        {
            // The flag is cleared before computing so that FetchFillRatio's call to Bounds does
            // not enter Shift again.
            this.structureChanged = false;
            // A group whose rows are all empty gets default cached values and never reaches
            // FetchLineBottomLocation.
            if (this.HasVisibleElements())
            {
                this.orgLocation = default(PointF);
                this.orgWidth = 0.0f;
                this.bottomLocation = default(PointF);
                this.fillRatio = 0.0f;
                this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
                return;
            }
            // The Fetch steps enumerate this group, so the shared cursor is wrapped in PushMark
            // and ResolveMark.
            this.dataStructure.PushMark();
            // Normalizes the table and calls AddToRow on the parent with this group before the
            // values are computed.
            this.UpdateParent();
            this.FetchLineOrgLocation();
            this.FetchMaxWidth();
            this.FetchLineBottomLocation();
            this.FetchFillRatio();
            this.FetchFontstyle();
            this.dataStructure.ResolveMark();
        }
        private void FetchLineOrgLocation()
        {
            this.orgLocation = ComputeCentroid((IEnumerable)this);
        }
        private void FetchMaxWidth()
        {
            this.orgWidth = ComputeTotalWidth((IEnumerable)this);
        }
        /// <summary>
        /// The bottom anchor is the IsFinished point of the element at row 0, column 0; an empty
        /// first row throws InvalidOperationException even when later rows hold elements.
        /// </summary>
        private void FetchLineBottomLocation()
        {
            if (this.dataStructure.Count != 0 && this.dataStructure.ElementAt(0).Count != 0)
            {
                this.bottomLocation = ((LayoutElement)this.dataStructure.ElementAt(0)[0]).IsFinished();
                return;
            }
            throw new InvalidOperationException("");
        }
        private void FetchFillRatio()
        {
            this.fillRatio = ComputeFillRatio((IEnumerable)this, this.Bounds().Width, this.Bounds().Height);
        }
        private void FetchFontstyle()
        {
            this.fontStyle = ComputeFontStyle((IEnumerable)this);
        }

        internal int RowCount()
        {
            return this.dataStructure.Count;
        }
        /// <summary>
        /// Wraps the row in a new LayoutGroup on every call.
        /// </summary>
        internal LayoutGroup GetItem(int index)
        {
            return new LayoutGroup(this.dataStructure.ElementAt(index));
        }
        /// <summary>
        /// Replaces the stored row with the items of the given LayoutGroup.
        /// </summary>
        internal void SetItem(int index, LayoutGroup line)
        {
            this.dataStructure.SetElementAt(index, line.GetItems());
        }
        /// <summary>
        /// Shift is run for its side effects on the cached fields; the rectangle itself always
        /// comes from the table's GetBounds.
        /// </summary>
        internal override System.Drawing.RectangleF Bounds()
        {
            if (this.structureChanged)
            {
                this.Shift();
            }
            return this.dataStructure.GetBounds();
        }
        /// <summary>
        /// Concatenates each element's text in row-major order.
        /// </summary>
        internal override string Text()
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < this.dataStructure.Count; ++index)
            {
                foreach (LayoutElement pageElement in this.dataStructure.ElementAt(index))
                    stringBuilder.Append(pageElement.Text());
                stringBuilder.Append("");
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Delegates to the element at row 0, column 0, so that row must hold an element.
        /// </summary>
        internal override System.Drawing.RectangleF State()
        {
            return (this.dataStructure.ElementAt(0)[0] as LayoutElement).State();
        }
        internal override void SetBounds(System.Drawing.RectangleF value)
        {
        }
        internal override System.Drawing.PointF Position()
        {
            if (this.structureChanged)
            {
                this.Shift();
            }
            return this.orgLocation;
        }
        internal override float TotalWidth()
        {
            if (this.structureChanged)
            {
                this.Shift();
            }
            return this.orgWidth;
        }
        internal override System.Drawing.PointF IsFinished()
        {
            if (this.structureChanged)
            {
                this.Shift();
            }
            return this.bottomLocation;
        }
        /// <summary>
        /// The value set here lasts only until the next ResetState followed by a read, which reruns
        /// Shift and overwrites it.
        /// </summary>
        internal override void SetAnchor(System.Drawing.PointF value)
        {
            this.bottomLocation = value;
        }
        internal override float FillRatio()
        {
            if (this.structureChanged)
            {
                this.Shift();
            }
            return this.fillRatio;
        }
        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
        {
            if (this.structureChanged)
            {
                this.Shift();
            }
            return this.fontStyle;
        }
        internal double AverageSize()
        {
            return this.dataStructure.AverageSize();
        }
        IPageElement IStateMachine.State()
        {
            return this.dataStructure.CurrentItem();
        }
        public override object Current
        {
            get
            {
                return this.dataStructure.CurrentItem();
            }
        }
        /// <summary>
        /// Sums the element counts of all rows.
        /// </summary>
        internal int ElementCount()
        {
            int num = 0;
            for (int index = 0; index < this.dataStructure.Count; ++index)
                num += this.dataStructure.ElementAt(index).Count;
            return num;
        }
        internal override bool AllowsLayout()
        {
            return true;
        }

        /// <summary>
        /// Each row's MaxWidth is compared by absolute value against the current best but stored as
        /// returned, e.g. rows of 4 and 7 give 7; a group with no rows returns 0.
        /// </summary>
        internal override float MaxWidth()
        {
            float a = float.NegativeInfinity;
            for (int i = 0; i < RowCount(); i++)
            {
                if (a < Math.Abs(this.GetItem(i).MaxWidth()))
                {
                    a = this.GetItem(i).MaxWidth();
                }
            }
            if (a == float.NegativeInfinity)
            {
                return 0;
            }

            return a;
        }
        /// <summary>
        /// Returns an empty string for an empty group, the shared label when every element has the
        /// same one, and the "\0" marker as soon as two labels differ.
        /// </summary>
        internal override string Label()
        {
            string a = "";
            string mixedLabel = "\0";

            if (HasVisibleElements())
            {
                return a;
            }
            a = this.GetItem(0).GetItem(0).Label();
            foreach (IPageElement element in this)
            {
                if (a != element.Element.Label())
                {
                    a = mixedLabel;
                    break;
                }
            }
            return a;
        }
        /// <summary>
        /// Averages the per-row AverageHeight values with every row in the divisor, e.g. rows of
        /// 10, 20 and 30 give 20; an empty group returns 0.
        /// </summary>
        internal override float AverageHeight()
        {
            if (this.HasVisibleElements())
            {
                return 0;
            }
            float a = 0;
            for (int row = 0; row < RowCount(); row++)
            {
                a += this.GetItem(row).AverageHeight();
            }

            return a / RowCount();
        }
        internal override bool IsFixedSize()
        {
            return true;
        }
        static ElementGroup()
        {
            invalidIndex = -1;
            unlimitedDistance = float.PositiveInfinity;
        }
    }
}
