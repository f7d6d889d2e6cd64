internal partial class PlaceholderElement : LayoutItem, System.Collections.IEnumerable, System.Collections.IEnumerator
    {
        /// <summary>
        /// Location, Origin and Bounds return the shared empty values set by the static
        /// constructor, and the setters discard their input, so moving or resizing this element has
        /// no effect.
        /// </summary>
        internal override System.Drawing.PointF Location()
        {
            return EmptyPoint;
        }

        internal override void Location(System.Drawing.PointF value)
        {
        }

        internal override System.Drawing.RectangleF Bounds()
        {
            return EmptyRectangle;
        }

        internal override void PageSize(PageSizeItem value)
        {
        }

        internal override string Label()
        {
            return "";
        }

        /// <summary>
        /// An empty Rectangle converts to a RectangleF of all zeros, the same as EmptyRectangle.
        /// </summary>
        internal override System.Drawing.RectangleF DefaultBounds()
        {
            return System.Drawing.Rectangle.Empty;
        }

        internal override void Bounds(System.Drawing.RectangleF value)
        {
        }

        internal override float Spacing()
        {
            return 0;
        }

        internal override System.Drawing.PointF Origin()
        {
            return EmptyPoint;
        }

        internal override float Scale()
        {
            // Scale is 1 rather than 0, so multiplying by it leaves sizes unchanged, while
            // spacing, margin and rotation stay 0.
            return 1;
        }

        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        internal override float Margin()
        {
            return 0;
        }

        /// <summary>
        /// The element declares both IEnumerable and IEnumerator, but every enumeration member
        /// throws InvalidOperationException with the element's ToString text appended. A foreach
        /// over it therefore fails at GetEnumerator.
        /// </summary>
        public override System.Collections.IEnumerator GetEnumerator()
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2) + ToString());
        }

        public override bool MoveNext()
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6) + ToString());
        }

        public override void Reset()
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2) + ToString());
        }

        internal override bool IsHidden()
        {
            return false;
        }

        public override object Current
        {
            get
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4) + ToString());
            }
        }

        internal override float Rotation()
        {
            return 0;
        }

        internal override bool IsEmpty()
        {
            return false;
        }

        internal override string Text()
        {
            return "";
        }

        public PlaceholderElement()
        {
        }

        /// <summary>
        /// Sets the shared EmptyPoint and EmptyRectangle once, before any instance can return them.
        /// </summary>
        static PlaceholderElement()
        {
            EmptyPoint = new System.Drawing.PointF();
            EmptyRectangle = new System.Drawing.RectangleF();
        }
    }
