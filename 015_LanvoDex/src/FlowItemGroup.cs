    /*
     * Groups flow items into one container element whose layout values come from its children.
     * Items sit in an ElementList without duplicates, and every real insertion marks the group
     * dirty, so the layout getters recompute all cached values together on their next call.
     * Enumeration uses one enumerator field owned by the group itself, while the IFlowCursor
     * members use a separate cursor over the same list.
     */
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

    internal partial class FlowItemGroup : FlowElement, IFlowCursor, System.Collections.IEnumerator, System.Collections.IEnumerable
    {
        internal FlowItemGroup()
        {
            elements = new ElementList();
        }

        internal FlowItemGroup(IFlowItem item) : this()
        {
            AddUnique(item);
        }

        /// <summary>
        /// Merges another group's items into this one; items already present are skipped, so
        /// merging the same group twice adds nothing.
        /// </summary>
        internal virtual void TraverseGroup(FlowItemGroup group)
        {
            foreach (IFlowItem item in group)
            {
                AddUnique(item);
            }
        }

        internal void AddUnique(IFlowItem item)
        {
            // Contains keeps the list free of duplicates, and only an actual insertion dirties the
            // cached layout.
            if (!elements.Contains(item))
            {
                elements.Add(item);
                MarkDirty();
            }
        }

        internal override void Accept(ElementVisitor visitor)
        {
        }

        internal override void MarkDirty()
        {
            layoutDirty = true;
            base.MarkDirty();
        }

        public override void Reset()
        {
            // Replaces the enumerator with a fresh one over the list; MoveNext and Current depend
            // on it, so Reset must run before the first MoveNext.
            enumerator = elements.GetEnumerator();
        }

        void System.Collections.IEnumerator.Reset()
        {
            Reset();
        }

        public override bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
            return MoveNext();
        }

        public override System.Collections.IEnumerator GetEnumerator2()
        {
            // The group is its own enumerator, so this returns the same object after rewinding its
            // shared enumerator state.
            System.Collections.IEnumerator enumerator = this;
            enumerator.Reset();
            return enumerator;
        }

        void IFlowCursor.StartCursor()
        {
            // A new cursor is created on every start; StepForward, StepBack and CurrentItem need a
            // started cursor.
            cursor = elements.CreateCursor();
            cursor.StartCursor();
        }

        bool IFlowCursor.StepForward()
        {
            return cursor.StepForward();
        }

        bool IFlowCursor.StepBack()
        {
            return cursor.StepBack();
        }

        private void Recalculate()
        {
            // The flag is cleared first because the steps below call Bounds() on this group, which
            // would otherwise re-enter Recalculate; bounds is also assigned before MeasureHeight
            // reads Bounds(), so the height uses the fresh union.
            layoutDirty = false;
            elements.Sort(PageElementSortDimensionEnum.Default, false);
            bounds = ComputeBounds();
            totalHeight = FlowMetrics.MeasureHeight(this, Bounds().Width, Bounds().Height);
            totalWidth = FlowMetrics.MeasureWidth(this);
            pivot = FlowMetrics.FindPivot(this);
            style = FlowMetrics.FindStyle(this);
            position = new PointF();
            // Each pass overwrites position, so it ends as the position of the last enumerated
            // item, or (0,0) for an empty group.
            foreach (IFlowItem item in this)
            {
                position = item.Element().Position();
            }
        }

        private RectangleF ComputeBounds()
        {
            RectangleF result = new RectangleF();
            foreach (IFlowItem current in elements)
            {
                // An empty rectangle is replaced rather than unioned, so a child with zero width
                // or height is dropped when it comes first. Example: (0,0,10,5) and (20,0,10,5)
                // give (0,0,30,5).
                if (result.IsEmpty)
                {
                    result = current.Element().Bounds();
                }
                else
                {
                    result = RectangleF.Union(result, current.Element().Bounds());
                }
            }
            return result;
        }

        private string BuildText()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // Sorting reorders the shared list before concatenating; texts are joined without
            // separators and rebuilt on every call rather than cached.
            elements.Sort(PageElementSortDimensionEnum.Default, false);
            foreach (IFlowItem current in elements)
            {
                stringBuilder.Append(current.Element().Text());
            }
            return stringBuilder.ToString();
        }

        internal override PointF Position()
        {
            // Every layout getter below follows this pattern: recompute only when an insertion has
            // marked the group dirty since the last calculation.
            if (layoutDirty)
            {
                Recalculate();
            }
            return position;
        }

        internal override void SetPosition(PointF value)
        {
            // The position is derived from the children, so it cannot be assigned.
            throw new System.InvalidOperationException("This property is read-only and cannot be set.");
        }

        internal override RectangleF Bounds()
        {
            if (layoutDirty)
            {
                Recalculate();
            }
            return bounds;
        }

        internal override string Text()
        {
            return BuildText();
        }

        internal override PointF Pivot()
        {
            if (layoutDirty)
            {
                Recalculate();
            }
            return pivot;
        }

        internal override float Width()
        {
            if (layoutDirty)
            {
                Recalculate();
            }
            return totalWidth;
        }

        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
        {
            if (layoutDirty)
            {
                Recalculate();
            }
            return style;
        }

        internal override float Height()
        {
            if (layoutDirty)
            {
                Recalculate();
            }
            return totalHeight;
        }

        internal override float AverageRatio()
        {
            float num = 0f;
            foreach (IFlowItem current in this)
            {
                num += current.Element().AverageRatio();
            }
            // The empty check avoids a division by zero. Example: ratios 1.0 and 2.0 sum to 3.0
            // and give 1.5.
            if (Count() != 0)
            {
                return num / (float)Count();
            }
            return 0f;
        }

        public override object Current()
        {
            return enumerator.Current;
        }

        IFlowItem IFlowCursor.CurrentItem()
        {
            return cursor.CurrentItem();
        }

        internal int Count()
        {
            return elements.Count();
        }

        internal override bool IsContainer()
        {
            return true;
        }

        internal override string Label()
        {
            throw new System.NotImplementedException();
        }

        internal override float Rotation()
        {
            throw new System.NotImplementedException();
        }

        internal override bool IsReadOnly()
        {
            throw new System.InvalidOperationException("This property is read-only and cannot be set.");
        }
    }
