/*
 * A series that draws nothing and cannot be iterated. GetEnumerator, MoveNext, Reset and Current
 * throw InvalidOperationException with a resource message followed by the instance's string form.
 * The explicit non-generic interface members forward to those overrides, so calls through
 * IEnumerable or IEnumerator throw as well. Geometry accessors return zero points or rectangles,
 * text accessors return empty strings, and the setters and Apply do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.General.Paper.Css.Model;

internal class EmptySeries : SeriesBase, System.Collections.IEnumerable, System.Collections.IEnumerator
{
        /// <summary>
        /// The default PointF is (0, 0); Position and Origin both return it.
        /// </summary>
        private static readonly PointF emptyPosition = default(PointF);

        /// <summary>
        /// All four fields of the default RectangleF are zero.
        /// </summary>
        private static readonly RectangleF emptyBounds = default(RectangleF);

        public override System.Collections.IEnumerator GetEnumerator()
        {
            throw new InvalidOperationException(Resource.InfiniteCollection + this);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The cast routes the call to the throwing override instead of returning an
            // enumerator.
            return ((SeriesBase)this).GetEnumerator();
        }

        public override bool MoveNext()
        {
            throw new InvalidOperationException(Resource.IterationNotSupported + this);
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
            return ((SeriesBase)this).MoveNext();
        }

        public override void Reset()
        {
            throw new InvalidOperationException(Resource.IterateeNotResettable + this);
        }

        void System.Collections.IEnumerator.Reset()
        {
            ((SeriesBase)this).Reset();
        }

        internal override PointF Position()
        {
            return emptyPosition;
        }

        internal override void Position(PointF A_0)
        {
        }

        internal override RectangleF ViewBounds()
        {
            return emptyBounds;
        }

        internal override void Apply(RenderContext A_0)
        {
        }

        internal override string Text()
        {
            return string.Empty;
        }

        /// <summary>
        /// Builds a fresh zero rectangle, the same value as emptyBounds.
        /// </summary>
        internal override RectangleF Clip()
        {
            return new RectangleF();
        }

        /// <summary>
        /// Returns false, while IsVisible also returns false.
        /// </summary>
        internal override bool IsEmpty()
        {
            return false;
        }

        internal override void Bounds(RectangleF A_0)
        {
        }

        public override object Current()
        {
            throw new InvalidOperationException(Resource.MemberNotStored + this);
        }

        internal override float Weight()
        {
            return 0;
        }

        internal override float Scale()
        {
            return 0;
        }

        internal override bool IsVisible()
        {
            return false;
        }

        internal override PointF Origin()
        {
            return emptyPosition;
        }

        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        internal override float Opacity()
        {
            // Full opacity, unlike Weight, Scale and Rotation, which return zero.
            return 1f;
        }

        internal override float Rotation()
        {
            return 0f;
        }

        internal override string Label()
        {
            return string.Empty;
        }
}
