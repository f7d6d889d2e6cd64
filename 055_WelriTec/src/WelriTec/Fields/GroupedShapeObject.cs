using System;
using System.Drawing;

using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;

namespace WelriTec.Fields
{
    /// <summary>
    /// Represents a shape group in a document.
    /// </summary>
    public partial class GroupedShapeObject : ParagraphBase
#if WELRITEC_GROUPEDSHAPEOBJECT_UNUSED // FieldSource: the leaf-widget interface of a layout rendering that is not built (declared nowhere); its Measure is below
        , FieldSource
#endif
    {
        #region Fields
        /// <summary>
        /// Flag mask value 127, the low seven bits set.
        /// </summary>
        internal const int DefaultFlagMask = 127;

        private float m_width;    // Width of a grouped shape.
        private float m_height;   // Height of a grouped shape.
        private ParagraphItemCollection m_items;
        private Document m_doc;
        private HorizontalOrigin m_horOrigin;
        private VerticalOrigin m_verOrigin;
        private float m_horPosition;
        private float m_verPosition;
        private TextWrappingStyle m_wrapStyle;
        private TextWrappingType m_wrapType;
        private ShapeHorizontalAlignment m_Halign;
        private ShapeVerticalAlignment m_Valign;
        private Borders m_borders;
        private int m_zOrderIndex;
        private float m_WrapDistanceTop;
        private float m_WrapDistanceBottom;
        /// <summary>
        /// Left and right wrap distances start at 9.5 points while top and bottom start at zero.
        /// </summary>
        private float m_WrapDistanceLeft = 9.5f;
        private float m_WrapDistanceRight = 9.5f;
        /// <summary>
        /// CoordOrigin and CoordSize start empty until a reader assigns them.
        /// </summary>
        private Point m_coordOrigin = Point.Empty;
        private Size m_coordSize = Size.Empty;
        private bool m_bUnderText;

        /// <summary>
        /// Marks a group held inside another group rather than sitting directly in a paragraph.
        /// </summary>
        private bool m_bIsInGroup;
        private ShapeObject2 m_shapeInfo;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the shape information.
        /// </summary>
        internal ShapeObject2 ShapeInfo
        {
            // Once set, Draw renders this shape and skips the child items, and GetDocPicture uses
            // it when it is a BAS_Ver2.
            get { return m_shapeInfo; }
            set { m_shapeInfo = value; }
        }

        /// <summary>
        /// Gets or sets WrapDistanceTop.
        /// </summary>
        internal float WrapDistanceTop
        {
            get { return m_WrapDistanceTop; }
            set { m_WrapDistanceTop = value; }
        }

        /// <summary>
        /// Gets or sets WrapDistanceBottom.
        /// </summary>
        internal float WrapDistanceBottom
        {
            get { return m_WrapDistanceBottom; }
            set { m_WrapDistanceBottom = value; }
        }

        /// <summary>
        /// Gets or sets WrapDistanceLeft.
        /// </summary>
        internal float WrapDistanceLeft
        {
            get { return m_WrapDistanceLeft; }
            set { m_WrapDistanceLeft = value; }
        }

        /// <summary>
        /// Gets or sets WrapDistanceRight.
        /// </summary>
        internal float WrapDistanceRight
        {
            get { return m_WrapDistanceRight; }
            set { m_WrapDistanceRight = value; }
        }

        internal Point CoordOrigin
        {
            get
            {
                return m_coordOrigin;
            }
            set
            {
                m_coordOrigin = value;
            }
        }
        internal  Size CoordSize
        {
            get
            {
               return  m_coordSize;
            }
            set
            {
                m_coordSize = value;
            }
        }

        internal bool IsInGroup
        {
            get
            {
                return m_bIsInGroup;
            }
            set
            {
                m_bIsInGroup = value;
            }
        }

        /// <summary>
        /// Specifies whether the shape array is behind the text.
        /// </summary>
        public bool IsUnderText
        {
            get { return m_bUnderText; }
            set { m_bUnderText = value; }
        }
        /// <summary>
        /// Get the items in the shape group.
        /// </summary>
        public ParagraphItemCollection Items
        {
            get
            {
                // The constructor already creates the collection, so this branch only runs if the
                // field is cleared later.
                if (m_items == null)
                {
                    m_items = new ParagraphItemCollection(m_doc);
                    m_items.SetOwner(this);
                }
                return m_items;

            }
        }

        /// <summary>
        /// Get all of child objects of this object.
        /// </summary>
        public DocumentObjectCollection ChildObjects
        {
            // Returns the field directly, without the lazy creation done by Items.
            get { return m_items; }
        }

        internal IDocumentObjectCollection WidgetCollection
        {
            get 
            {
                // An empty group reports null, so callers treat it as having no child widgets.
                if (m_items.Count == 0)
                    return null;
                else
                    return m_items;
            }
        }

        /// <summary>
        /// Specifies the order of shape groups.
        /// </summary>
        public int OrderIndex
        {
            get { return m_zOrderIndex; }
            set { m_zOrderIndex = value; }
        }

        /// <summary>
        /// Gets the type of the document object.
        /// </summary>
        /// <value>Object type.</value>
        public override DocumentObjectType DocumentObjectType
        {
            get { return DocumentObjectType.ShapeGroup; }
        }
        /// <summary>
        /// Get or set shapegroup width in points.
        /// </summary>
        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        /// <summary>
        /// Get or set shapegroup height in points.
        /// </summary>
        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        /// <summary>
        /// Get or set picture horizontal location relative to some location.
        /// </summary>
        public HorizontalOrigin HorizontalOrigin
        {
            get { return m_horOrigin; }
            set { m_horOrigin = value; }
        }

        /// <summary>
        /// Get or set picture vertical logation relative to some location.
        /// </summary>
        public VerticalOrigin VerticalOrigin
        {
            get { return m_verOrigin; }
            set { m_verOrigin = value; }
        }

        /// <summary>
        /// Get or set picture horizontal location.
        /// </summary>
        public float HorizontalPosition
        {
            get { return m_horPosition; }
            set { m_horPosition = value; }
        }
        /// <summary>
        /// Get or set picture vertical location.
        /// </summary>
        public float VerticalPosition
        {
            get { return m_verPosition; }
            set { m_verPosition = value; }
        }

        /// <summary>
        /// Get or set Text Wrapping Style.
        /// </summary>
        public TextWrappingStyle TextWrappingStyle
        {
            get { return m_wrapStyle; }
            set { m_wrapStyle = value; }
        }

        /// <summary>
        /// Get or set Text Wrapping Type.
        /// </summary>
        public TextWrappingType TextWrappingType
        {
            get { return m_wrapType; }
            set { m_wrapType = value; }
        }

        /// <summary>
        /// Get or set the alignment kind of horizontal.
        /// </summary>
        public ShapeHorizontalAlignment HorizontalAlignment
        {
            get { return m_Halign; }
            set { m_Halign = value; }
        }

        /// <summary>
        /// Get or set the alignment kind of vertical.
        /// </summary>
        public ShapeVerticalAlignment VerticalAlignment
        {
            get { return m_Valign; }
            set { m_Valign = value; }
        }

        internal Borders Borders
        {
            set
            {
                m_borders = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The items collection is created and owned by the group from the start, so ChildObjects
        /// and WidgetCollection never see null after construction.
        /// </summary>
        internal GroupedShapeObject(IDocument doc)
            : base((Document)doc)
        {
            m_doc = doc as Document;
            m_items = new ParagraphItemCollection(m_doc);
            m_items.SetOwner(this);
        }

        #endregion

#if WELRITEC_GROUPEDSHAPEOBJECT_UNUSED // drawing, measuring and text-box flattening over the unbuilt layout rendering (IDrawable, LayoutContext, LayoutedWidget, FieldSource) and the undeclared BAS_Ver2: nothing built constructs GroupedShapeObject (ColumnBalancer.LayoutObject only tests for it)
        #region Implementation
        void IDrawable.Draw(LayoutContext dc, LayoutedWidget ltWidget)
        {
            // The group's own drawing comes first, so children are painted on top of it.
            base.DrawImpl(dc, ltWidget);
            // ShapeInfo takes precedence; when it is set, the child items are not drawn here.
            if (null != ShapeInfo)
            {
                ((IDrawable)ShapeInfo).Draw(dc, ltWidget);
            }

            else if (Items.Count > 0)
            {
                foreach (Object item in Items)
                {
                    if (item is GroupedShapePicture)
                    {
                        GroupedShapePicture gp = item as GroupedShapePicture;
                        PointF origin1 = ltWidget.Bounds.Location;
                        // Children take the group's owner so they resolve against the same
                        // paragraph while rendering.
                        gp.SetOwner(this.OwnerBase);
                        LayoutedWidget layoutedWidget1 = new LayoutedWidget(gp);
                        // Child offsets are relative to the group's laid-out location, e.g. a
                        // group at (100, 50) with a picture at left 10, top 5 draws the picture at
                        // (110, 55).
                        layoutedWidget1.Bounds = new RectangleF(new PointF(origin1.X + gp.LeftPosition, origin1.Y + gp.TopPosition), new SizeF(gp.Width, gp.Height));
                        dc.RenderPicture(gp, layoutedWidget1, true);
                    }
                    else if (item is GroupedShapeObject)
                    {
                        GroupedShapeObject gs = item as GroupedShapeObject;
                        PointF origin = ltWidget.Bounds.Location;
                        gs.SetOwner(this.OwnerBase);
                        LayoutedWidget layoutedWidget = new LayoutedWidget(gs);
                        // Nested groups are placed the same way and then drawn recursively, so
                        // deeper groups add their offsets in turn.
                        layoutedWidget.Bounds = new RectangleF(new PointF(origin.X + gs.HorizontalPosition, origin.Y + gs.VerticalPosition), new SizeF(gs.Width, gs.Height));
                        (gs as IDrawable).Draw(dc, layoutedWidget);
                    }
                }
            }
        }

        void IDrawable.PreDraw(LayoutContext dc, LayoutedWidget layoutedWidget)
        {
            // Nothing needs preparing before Draw for a group.
            return;
        }
        
        protected override void CreateLayoutInfo()
        {
            LayoutInfo = new LayoutContainer(Spire.Layouting.ChildrenLayoutDirection.Horizontal);

            // The group may be skipped on horizontal layout, since its position comes from its own
            // offsets rather than the flow of the line.
            LayoutInfo.IsHorizontalIgnorable = true;
        }

        #endregion

        SizeF FieldSource.Measure(LayoutContext dc)
        {
            // Layout measures the group by its stored size only, not from its children.
            return new SizeF(Width, Height);
        }

        internal DocPicture GetDocPicture(bool parsePicWithAlter)
        {
            if (ShapeInfo != null && ShapeInfo is BAS_Ver2)
            {
                // The shape must be tied to this group's owner and parent before CreatePicture
                // runs.
                ShapeInfo.SetOwner(this.Owner);
                (ShapeInfo as BAS_Ver2).ParentObject = this;
                return (ShapeInfo as BAS_Ver2).CreatePicture(parsePicWithAlter);
            }
            // Returns null when there is no shape info or it is not a BAS_Ver2.
            return null;
        }

        /// <summary>
        /// Flattens a group tree into text boxes inserted into the paragraph at index; index
        /// advances past each insert, so later boxes keep document order.
        /// </summary>
        private void AddRange(Paragraph para, BAS_Ver2 bas, ref int index)
        {
            if (para == null) return;

            // A shape that is not a group becomes a single text box.
            if (bas.DocumentObjectType != DocumentObjectType.ShapeGroup)
            {
                TextBox box = CloneGroupToTextBox(bas);
                if (box != null)
                {
                    para.Items.InnerList.Insert(index, box);
                    index++;
                }
                return;
            }

            int count = bas.GetItems().Count;
            for (int g = 0; g < count; g++)
            {
                DocumentObject obj = bas.GetItems()[g];
                // Only groups that have children are descended into; an empty group falls through
                // and is treated like a single shape.
                if (obj is BAS_Ver2 && obj.DocumentObjectType == DocumentObjectType.ShapeGroup
                    && (obj as BAS_Ver2).GetItems().Count > 0)
                {
                    AddRange(para, obj as BAS_Ver2, ref index);
                }
                else
                {
                    // A non-BAS_Ver2 child casts to null, and CloneGroupToTextBox then returns
                    // null, so nothing is inserted.
                    TextBox box = CloneGroupToTextBox(obj as BAS_Ver2);
                    if (box != null)
                    {
                        para.Items.InnerList.Insert(index, box);
                        index++;
                    }
                }
            }
        }
       
        /// <summary>
        /// Copies the shape's first text box and gives it the shape's size, position, wrapping and
        /// order, with no border or fill. Returns null when the shape is null or has no text boxes.
        /// </summary>
        private TextBox CloneGroupToTextBox(BAS_Ver2 shape)
        {
            
            if (shape == null) return null;
            TextBox textBox2 = null;
            DocumentObject owner = shape.Owner;
            // Walks up to the nearest paragraph; if none is found, owner ends as null.
            while (owner != null)
            {
                if (owner is Paragraph)
                {
                    break;
                }
                else
                    owner = owner.Owner;
            }
            if (shape.TextBoxes.Count > 0)
            {
                textBox2 = shape.TextBoxes[0].Clone() as TextBox;
                textBox2.SetOwner(owner);
            }
            if (textBox2 == null) return null;
            // Values of a shape inside a group are divided by 20, e.g. 2880 becomes 144; a
            // top-level shape's values are used as they are. The same rule applies to height, left
            // and top below.
            textBox2.Format.Width = shape.Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)shape.GetWidth() / 20f : (float)shape.GetWidth();
            textBox2.Format.Height = shape.Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)shape.GetHeight() / 20f : (float)shape.GetHeight();
            textBox2.Format.TextWrappingStyle = shape.GetTextWrappingStyle();
            textBox2.Format.TextWrappingType = shape.GetTextWrappingType();
            textBox2.Format.HorizontalAlignment = (ShapeHorizontalAlignment)shape.GetHorizontalAlignment();
            textBox2.Format.VerticalAlignment = (ShapeVerticalAlignment)shape.GetVerticalAlignment();
            textBox2.Format.HorizontalOrigin = (HorizontalOrigin)shape.GetHorizontalPosition();
            textBox2.Format.VerticalOrigin = (VerticalOrigin)shape.GetVerticalPosition();
            textBox2.Format.HorizontalPosition = shape.Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)shape.GetLeft() / 20f : (float)shape.GetLeft();
            textBox2.Format.VerticalPosition = shape.Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (float)shape.GetTop() / 20f : (float)shape.GetTop();
            // A shape inside a group takes the group's order value, so all its boxes share one
            // z-order.
            textBox2.Format.OrderIndex = shape.Owner.DocumentObjectType == DocumentObjectType.ShapeGroup ? (shape.Owner as GroupShape).GetLongValue() : shape.GetLongValue();
            textBox2.Format.NoLine = true;
            textBox2.Format.FillColor = System.Drawing.Color.Empty;
            textBox2.Format.LineWidth = 0;
            textBox2.Format.LineColor = System.Drawing.Color.Empty;
            textBox2.Format.FillEfects.Type = BackgroundType.NoBackground;
            textBox2.Format.IsInShape = true;
            return textBox2; 
        }
#endif
    }

  
}
