/*
 * Holds a page template element, which is a PdfTemplate canvas plus a position, a dock style, an
 * alignment and a foreground flag, and works out where to draw it on a page layer. Callers draw
 * onto Graphics; Draw then asks GetDrawBounds for a rectangle and hands the template and that
 * rectangle to the layer's DrawTemplate. A set alignment takes priority over a set dock, and a set
 * dock takes priority over the stored Bounds. Alignment and dock each have a simple variant, used
 * while Type is None, and a template variant that also uses offsets and lock flags from the
 * section and document templates. Location, size and dock can be changed only while Type is None.
 */
using LanvoDex.Graphics;

namespace LanvoDex
{
    public class PdfPageTemplateElement
    {
        /// <summary>
        /// isForeground is the single flag behind both Foreground and Background, so those two
        /// properties always read as opposites.
        /// </summary>
        private bool isForeground;
        private PdfDockStyle dock;
        private PdfAlignmentStyle alignment;
        /// <summary>
        /// template holds the element's size and drawing surface; Size, Width and Height read
        /// through it, and both float constructors set it before anything reads those properties.
        /// </summary>
        private PdfTemplate template;
        /// <summary>
        /// type changes only through the Type setter, which updates dock before it stores the new
        /// value.
        /// </summary>
        private TemplateType type;
        /// <summary>
        /// location is a mutable field, so the X and Y setters can change its members in place.
        /// </summary>
        private System.Drawing.PointF location;
        /// <summary>
        /// Dock changes only while Type is None; any other write is dropped without error. A real
        /// change resets Alignment to None, because an alignment that was valid for the old dock
        /// style can be rejected by SetAlignment under the new one.
        /// </summary>
        public PdfDockStyle Dock
        {
            get { return dock; }
            set
            {
                if (Type == LanvoDex.TemplateType.None && dock != value)
                {
                    dock = value;
                    ResetAlignment();
                }
            }
        }
        /// <summary>
        /// Writes go through SetAlignment, which can ignore a style that does not lie on the docked
        /// edge, so reading Alignment right after setting it can return the old value.
        /// </summary>
        public PdfAlignmentStyle Alignment
        {
            get { return alignment; }
            set
            {
                if (alignment != value)
                {
                    SetAlignment(value);
                }
            }
        }
        public bool Foreground
        {
            get { return isForeground; }
            set
            {
                if (isForeground != value)
                {
                    isForeground = value;
                }
            }
        }
        /// <summary>
        /// Background is the inverse view of the same flag; for example, setting Background to true
        /// makes Foreground false.
        /// </summary>
        public bool Background
        {
            get { return !isForeground; }
            set { isForeground = !value; }
        }
        /// <summary>
        /// Location, X and Y share one rule: they store a value only while Type is None, and any
        /// other write is ignored without error.
        /// </summary>
        public System.Drawing.PointF Location
        {
            get { return location; }
            set
            {
                if (Type == LanvoDex.TemplateType.None)
                {
                    location = value;
                }
            }
        }
        public float X
        {
            get { return location.X; }
            set
            {
                if (Type == LanvoDex.TemplateType.None)
                {
                    // This assignment changes the field directly. It compiles because location is
                    // a field; the same assignment through a property that returns a PointF would
                    // not compile.
                    location.X = value;
                }
            }
        }
        public float Y
        {
            get { return location.Y; }
            set
            {
                if (Type == LanvoDex.TemplateType.None)
                {
                    location.Y = value;
                }
            }
        }
        /// <summary>
        /// Size reads from the template and writes through it. A write is ignored when the size is
        /// unchanged or when Type is not None.
        /// </summary>
        public System.Drawing.SizeF Size
        {
            get { return template.Size; }
            set
            {
                if (template.Size != value && Type == LanvoDex.TemplateType.None)
                {
                    template.Reset(value);
                }
            }
        }
        public float Width
        {
            get { return template.Width; }
            set
            {
                if (template.Width != value 
                    && Type == LanvoDex.TemplateType.None)
                {
                    // SizeF is a struct, so the code copies the current size, changes its width
                    // and passes the whole value to template.Reset; Height below does the same for
                    // the height.
                    System.Drawing.SizeF size = template.Size;
                    size.Width = value;
                    template.Reset(size);
                }
            }
        }
        public float Height
        {
            get { return template.Height; }
            set
            {
                if (template.Height != value 
                    && Type == LanvoDex.TemplateType.None)
                {
                    System.Drawing.SizeF size = template.Size;
                    size.Height = value;
                    template.Reset(size);
                }
            }
        }
        /// <summary>
        /// Each read builds a new rectangle from Location and Size, so changing the returned
        /// rectangle has no effect on the element.
        /// </summary>
        public System.Drawing.RectangleF Bounds
        {
            get { return new System.Drawing.RectangleF(Location, Size); }
            set
            {
                if (Type == LanvoDex.TemplateType.None)
                {
                    // Location is set before Size, each through its own guarded setter, so both
                    // writes are skipped together when Type is not None.
                    Location = value.Location;
                    Size = value.Size;
                }
            }
        }
        /// <summary>
        /// Graphics is the template's canvas; whatever is drawn here is what Draw later places on
        /// the layer.
        /// </summary>
        public PdfCanvas Graphics
        {
            get { return Template.Graphics; }
        }
        /// <summary>
        /// Template creates a PdfTemplate only when the field is null; both float constructors set
        /// the field, so reads normally return that instance.
        /// </summary>
        internal PdfTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new PdfTemplate(Size);
                }
                return template;
            }
        }
        /// <summary>
        /// UpdateDock runs before the new type is stored. The Dock setter accepts changes only
        /// while Type is None, so storing type first would cause the dock update to be ignored.
        /// Assigning the current type again does nothing.
        /// </summary>
        internal TemplateType Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    UpdateDock(value);
                    type = value;
                }
            }
        }
        /// <summary>
        /// Each of these overloads unpacks its rectangle, point or size and forwards it to one of
        /// the two float constructors; the overloads without a location start at (0, 0).
        /// </summary>
        public PdfPageTemplateElement(System.Drawing.RectangleF bounds): this(bounds.X, bounds.Y, bounds.Width, bounds.Height)
        {
        }
        public PdfPageTemplateElement(System.Drawing.RectangleF bounds, PdfNewPage page):this(bounds.X, bounds.Y, bounds.Width, bounds.Height, page)
        {
        }
        public PdfPageTemplateElement(System.Drawing.PointF location, System.Drawing.SizeF size):this(location.X, location.Y, size.Width, size.Height)
        {
        }
        public PdfPageTemplateElement(System.Drawing.PointF location, System.Drawing.SizeF size, PdfNewPage page): this(location.X, location.Y, size.Width, size.Height, page)
        {
        }
        public PdfPageTemplateElement(System.Drawing.SizeF size): this(size.Width, size.Height)
        {
        }
        public PdfPageTemplateElement(float width, float height): this(0, 0, width, height)
        {
        }
        public PdfPageTemplateElement(float width, float height, PdfNewPage page): this(0, 0, width, height, page)
        {
        }
        /// <summary>
        /// X and Y go through their setters, which store only while Type is None; the template is
        /// created with the requested width and height.
        /// </summary>
        public PdfPageTemplateElement(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            template = new PdfTemplate(width, height);
        }
        /// <summary>
        /// Works like the four-float constructor and also copies the document's color space onto
        /// the template's canvas; a null page or page.Document causes a NullReferenceException
        /// here.
        /// </summary>
        public PdfPageTemplateElement(float x, float y, float width, float height, PdfNewPage page)
        {
            X = x;
            Y = y;
            template = new PdfTemplate(width, height);
            this.Graphics.ColorSpace = page.Document.ColorSpace;
        }
        /// <summary>
        /// Draw checks layer and document for null, then places the template on the layer's
        /// graphics using the location and size of the rectangle from GetDrawBounds.
        /// </summary>
        internal void Draw(PdfPageLayer layer, PdfNewDocument document)
        {
            if (layer == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 18));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("晧ጩ⸫", 18));
            }
            // The as cast yields null when the layer's page is not a PdfNewPage, and GetDrawBounds
            // then throws ArgumentNullException instead of drawing.
            PdfNewPage page = layer.Page as PdfNewPage;
            System.Drawing.RectangleF bounds = GetDrawBounds(page, document);
            layer.Graphics.DrawTemplate(Template, bounds.Location, bounds.Size);
        }
        /// <summary>
        /// UpdateDock maps the Top, Bottom, Left and Right types to the dock style of the same name
        /// and then clears the alignment; None returns at once and leaves both dock and alignment
        /// unchanged.
        /// </summary>
        private void UpdateDock(TemplateType templateType)
        {
            if (templateType == TemplateType.None)
            {
                return;
            }
            switch (templateType)
            {
                case TemplateType.Top:
                {
                    Dock = PdfDockStyle.Top;
                    break;
                }
                case TemplateType.Bottom:
                {
                    Dock = PdfDockStyle.Bottom;
                    break;
                }
                case TemplateType.Left:
                {
                    Dock = PdfDockStyle.Left;
                    break;
                }
                case TemplateType.Right:
                {
                    Dock = PdfDockStyle.Right;
                    break;
                }
            }
            // The reset runs even when the Dock setter made no change. None is accepted under
            // every dock style that SetAlignment lists, so after a change to one of the four edge
            // types the alignment reads None.
            ResetAlignment();
        }
        private void ResetAlignment()
        {
            Alignment = LanvoDex.PdfAlignmentStyle.None;
        }
        /// <summary>
        /// With no dock, any style is accepted. With a dock, only the styles on the docked edge
        /// plus None are kept, and any other style is ignored without error. For example, when
        /// docked Top, BottomRight is dropped and the old alignment stays, while TopRight is
        /// stored. Fill accepts only MiddleCenter and None, and a dock value outside the listed
        /// cases accepts nothing.
        /// </summary>
        private void SetAlignment(PdfAlignmentStyle style)
        {
            if (Dock == LanvoDex.PdfDockStyle.None)
            {
                alignment = style;
            }
            else
            {
                bool canAlign = false;
                PdfDockStyle dockStyle = Dock;
                switch (dockStyle)
                {
                    case PdfDockStyle.Top:
                    {
                        canAlign = (style == PdfAlignmentStyle.TopLeft
                             || style == PdfAlignmentStyle.TopCenter
                             || style == PdfAlignmentStyle.TopRight
                             || style == PdfAlignmentStyle.None);
                        break;
                    }
                    case PdfDockStyle.Left:
                    {
                        canAlign = (style == PdfAlignmentStyle.TopLeft
                             || style == PdfAlignmentStyle.MiddleLeft
                             || style == PdfAlignmentStyle.BottomLeft
                             || style == PdfAlignmentStyle.None);
                        break;
                    }
                    case PdfDockStyle.Bottom:
                    {
                        canAlign = (style == PdfAlignmentStyle.BottomLeft 
                            || style == PdfAlignmentStyle.BottomCenter 
                            || style == PdfAlignmentStyle.BottomRight
                            || style == PdfAlignmentStyle.None);
                        break;
                    }
                    case PdfDockStyle.Fill:
                    {
                        canAlign = (style == PdfAlignmentStyle.MiddleCenter
                            || style == PdfAlignmentStyle.None);
                        break;
                    }
                    case PdfDockStyle.Right:
                    {
                        canAlign = (style == PdfAlignmentStyle.TopRight
                            || style == PdfAlignmentStyle.MiddleRight
                            || style == PdfAlignmentStyle.BottomRight
                            || style == PdfAlignmentStyle.None);
                        break;
                    }
                }
                if (canAlign)
                {
                    alignment = style;
                }
            }
        }
        private System.Drawing.RectangleF GetDrawBounds(PdfNewPage page, PdfNewDocument document)
        {
            System.Drawing.RectangleF bounds;
            if (page == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 1));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 1));
            }
            // The stored Bounds are the result whenever both alignment and dock are None;
            // otherwise the alignment path is tried first and the dock path second.
            bounds = Bounds;
            if (alignment != LanvoDex.PdfAlignmentStyle.None)
            {
                bounds = GetAlignmentBounds(page, document);
            }
            else if (dock != LanvoDex.PdfDockStyle.None)
            {
                bounds = GetDockBounds(page, document);
            }
            return (bounds);
        }
        /// <summary>
        /// The template variant is chosen whenever Type is not None, because only that variant uses
        /// the section and document template values.
        /// </summary>
        private System.Drawing.RectangleF GetAlignmentBounds(PdfNewPage page, PdfNewDocument document)
        {
            System.Drawing.RectangleF bounds;
            if (page == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 17));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 17));
            }
            if (Type == LanvoDex.TemplateType.None)
            {
                bounds = GetSimpleAlignmentBounds(page, document);
            }
            else
            {
                bounds = GetTemplateAlignmentBounds(page, document);
            }
            return (bounds);
        }
        /// <summary>
        /// Keeps the element's own size and moves only its corner within the section rectangle. For
        /// example, with a 500 by 700 rectangle and a 100 by 50 element, BottomRight gives (400,
        /// 650) and MiddleCenter gives (200, 325). Style None keeps X and Y. Nothing clamps the
        /// result, so an element larger than the rectangle gets negative coordinates.
        /// </summary>
        private System.Drawing.RectangleF GetSimpleAlignmentBounds(PdfNewPage page, PdfNewDocument document)
        {
            System.Drawing.RectangleF bounds;
            if (page == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 11));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 11));
            }
            bounds = Bounds;
            PdfSection section = page.Section;
            // The rectangle comes from section.ᜀ with false as its third argument; this method
            // uses only its Width and Height.
            System.Drawing.RectangleF sectionBounds = section.ᜀ(document, page, false);
            float x = X;
            float y = Y;
            PdfAlignmentStyle style = alignment;
            if (style == LanvoDex.PdfAlignmentStyle.TopLeft)
            {
                x = 0;
                y = 0;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.MiddleLeft)
            {
                x = 0;
                y = (sectionBounds.Height - Height) / 2;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.BottomLeft)
            {
                x = 0;
                y = sectionBounds.Height - Height;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.TopCenter)
            {
                x = (sectionBounds.Width - Width) / 2;
                y = 0;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.MiddleCenter)
            {
                x = (sectionBounds.Width - Width) / 2;
                y = (sectionBounds.Height - Height) / 2;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.BottomCenter)
            {
                x = (sectionBounds.Width - Width) / 2;
                y = sectionBounds.Height - Height;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.TopRight)
            {
                x = sectionBounds.Width - Width;
                y = 0;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.MiddleRight)
            {
                x = sectionBounds.Width - Width;
                y = (sectionBounds.Height - Height) / 2;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.BottomRight)
            {
                x = sectionBounds.Width - Width;
                y = sectionBounds.Height - Height;
            }
            bounds.X = x;
            bounds.Y = y;
            return (bounds);
        }
        /// <summary>
        /// Works like the simple version, except that left and top edges use the negated X and Y of
        /// the rectangle from section.ᜀ, and right and bottom edges add the result of section.ᜃ or
        /// section.ᜂ to the rectangle's width or height. The size is kept and only the corner
        /// moves.
        /// </summary>
        private System.Drawing.RectangleF GetTemplateAlignmentBounds(PdfNewPage page, PdfNewDocument document)
        {
            System.Drawing.RectangleF bounds;
            if (page == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 9));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 9));
            }
            bounds = Bounds;
            PdfSection section = page.Section;
            System.Drawing.RectangleF sectionBounds = section.ᜀ(document, page, false);
            float x = X;
            float y = Y;
            // The two lock flags are passed to section.ᜂ and section.ᜃ. They are computed only for
            // the five right or bottom styles, because only those branches call the two methods.
            bool sectionLocked = false;
            bool documentLocked = false;
            bool rightOrBottom = alignment == LanvoDex.PdfAlignmentStyle.TopRight
                || alignment == LanvoDex.PdfAlignmentStyle.MiddleRight
                || alignment == LanvoDex.PdfAlignmentStyle.BottomLeft
                || alignment == LanvoDex.PdfAlignmentStyle.BottomCenter
                || alignment == LanvoDex.PdfAlignmentStyle.BottomRight;
            // Each flag is read from its template's ᜀ(page) only when that template's ᜀ() returns
            // true; otherwise the flag stays false.
            if (section.Template.ᜀ() && rightOrBottom)
            {
                sectionLocked = section.Template.ᜀ(page);
            }
            if (document.Template.ᜀ() && rightOrBottom)
            {
                documentLocked = document.Template.ᜀ(page);
            }
            PdfAlignmentStyle style = alignment;
            // TopLeft, BottomLeft, TopRight and BottomRight also depend on Type. When Type matches
            // neither listed case, for example TopLeft with a Right type, x and y keep the
            // element's own X and Y.
            if (style == LanvoDex.PdfAlignmentStyle.TopLeft)
            {
                if (Type == LanvoDex.TemplateType.Left)
                {
                    // For example, with the rectangle at X = 30 and Y = 40, a Left template
                    // aligned TopLeft gets (-30, 0) and a Top template gets (-30, -40).
                    x = -sectionBounds.X;
                    y = 0;
                }
                else if (Type == LanvoDex.TemplateType.Top)
                {
                    x = -sectionBounds.X;
                    y = -sectionBounds.Y;
                }
            }
            else if (style == LanvoDex.PdfAlignmentStyle.MiddleLeft)
            {
                x = -sectionBounds.X;
                y = (sectionBounds.Height - Height) / 2;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.BottomLeft)
            {
                if (Type == LanvoDex.TemplateType.Left)
                {
                    x = -sectionBounds.X;
                    y = sectionBounds.Height - Height;
                }
                else if (Type == LanvoDex.TemplateType.Bottom)
                {
                    x = -sectionBounds.X;
                    // Example: with a rectangle height of 700, a section.ᜂ result of 60 and an
                    // element height of 50, y = 700 + 60 - 50 = 710.
                    y = sectionBounds.Height + section.ᜂ(document, page, false, sectionLocked, documentLocked) - Height;
                }
            }
            else if (style == LanvoDex.PdfAlignmentStyle.TopCenter)
            {
                x = (sectionBounds.Width - Width) / 2;
                y = -sectionBounds.Y;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.MiddleCenter)
            {
                x = (sectionBounds.Width - Width) / 2;
                y = (sectionBounds.Height - Height) / 2;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.BottomCenter)
            {
                x = (sectionBounds.Width - Width) / 2;
                y = sectionBounds.Height + section.ᜂ(document, page, false, sectionLocked, documentLocked) - Height;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.TopRight)
            {
                if (Type == LanvoDex.TemplateType.Right)
                {
                    // x adds the result of section.ᜃ to the rectangle width: a width of 500, a
                    // result of 40 and an element width of 100 give x = 440.
                    x = sectionBounds.Width + section.ᜃ(document, page, false, sectionLocked, documentLocked) - Width;
                    y = 0;
                }
                else if (Type == LanvoDex.TemplateType.Top)
                {
                    x = sectionBounds.Width + section.ᜃ(document, page, false, sectionLocked, documentLocked) - Width;
                    y = -sectionBounds.Y;
                }
            }
            else if (style == LanvoDex.PdfAlignmentStyle.MiddleRight)
            {
                x = sectionBounds.Width + section.ᜃ(document, page, false, sectionLocked, documentLocked) - Width;
                y = (sectionBounds.Height - Height) / 2;
            }
            else if (style == LanvoDex.PdfAlignmentStyle.BottomRight)
            {
                if (Type == LanvoDex.TemplateType.Right)
                {
                    x = sectionBounds.Width + section.ᜃ(document, page, false, sectionLocked, documentLocked) - Width;
                    y = sectionBounds.Height - Height;
                }
                else if (Type == LanvoDex.TemplateType.Bottom)
                {
                    x = sectionBounds.Width + section.ᜃ(document, page, false, sectionLocked, documentLocked) - Width;
                    y = sectionBounds.Height + section.ᜂ(document, page, false, sectionLocked, documentLocked) - Height;
                }
            }
            bounds.X = x;
            bounds.Y = y;
            return (bounds);
        }
        /// <summary>
        /// As with alignment, Type None selects the simple dock variant and any other type selects
        /// the template variant.
        /// </summary>
        private System.Drawing.RectangleF GetDockBounds(PdfNewPage page, PdfNewDocument document)
        {
            System.Drawing.RectangleF bounds;
            if (page == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 14));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 14));
            }
            if (Type == LanvoDex.TemplateType.None)
            {
                bounds = GetSimpleDockBounds(page, document);
            }
            else
            {
                bounds = GetTemplateDockBounds(page, document);
            }
            return (bounds);
        }
        /// <summary>
        /// Docking stretches the element along the docked edge of the rectangle from section.ᜀ and
        /// keeps the element's own thickness across that edge. For example, docked Bottom in a 500
        /// by 700 rectangle with a height of 40 gives (0, 660, 500, 40). Fill takes the whole
        /// rectangle, and the default case returns the stored position and size.
        /// </summary>
        private System.Drawing.RectangleF GetSimpleDockBounds(PdfNewPage page, PdfNewDocument document)
        {
            System.Drawing.RectangleF bounds;
            if (page == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 8));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 8));
            }
            float left;
            float top;
            float width;
            float height;
            PdfSection section = page.Section;
            System.Drawing.RectangleF sectionBounds = section.ᜀ(document, page, false);
            switch (dock)
            {
                case PdfDockStyle.Bottom:
                    {
                        left = 0;
                        top = sectionBounds.Height - Height;
                        width = sectionBounds.Width;
                        height = Height;
                        break;
                    }
                case PdfDockStyle.Top:
                    {
                        left = 0;
                        top = 0;
                        width = sectionBounds.Width;
                        height = Height;
                        break;
                    }
                case LanvoDex.PdfDockStyle.Left:
                    {
                        left = 0;
                        top = 0;
                        width = Width;
                        height = sectionBounds.Height;
                        break;
                    }
                case LanvoDex.PdfDockStyle.Right:
                    {
                        left = sectionBounds.Width - Width;
                        top = 0;
                        width = Width;
                        height = sectionBounds.Height;
                        break;
                    }
                case LanvoDex.PdfDockStyle.Fill:
                    {
                        left = 0;
                        top = 0;
                        width = sectionBounds.Width;
                        height = sectionBounds.Height;
                        break;
                    }
                default:
                    {
                        left = X;
                        top = Y;
                        width = Width;
                        height = Height;
                        break;
                    }
            }
            bounds = new System.Drawing.RectangleF(left, top, width, height);
            return (bounds);
        }
        /// <summary>
        /// Works like the simple dock bounds, except that Left and Top start at the negated
        /// rectangle X and Y, Right and Bottom add the results of section.ᜃ and section.ᜂ, and Top
        /// and Bottom take their width from the size returned by section.PageSettings.ᜁ() rather
        /// than from the rectangle. A style with no case keeps the element's own X, Y and size.
        /// </summary>
        private System.Drawing.RectangleF GetTemplateDockBounds(PdfNewPage page, PdfNewDocument document)
        {
            System.Drawing.RectangleF bounds;
            if (page == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 10));
            }
            if (document == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("ޤ郛䬝㐟榡", 10));
            }
            PdfSection section = page.Section;
            System.Drawing.RectangleF sectionBounds = section.ᜀ(document, page, false);
            System.Drawing.SizeF pageSize = section.PageSettings.ᜁ();
            float x = X;
            float y = Y;
            float width = Width;
            float height = Height;
            PdfDockStyle dockStyle = this.dock;
            float left = x;
            float top = y;
            float nodeWidth = width;
            float nodeHeight = height;
            switch (dockStyle)
            {
                case LanvoDex.PdfDockStyle.Left:
                    {
                        left = -sectionBounds.X;
                        top = 0;
                        nodeWidth = Width;
                        nodeHeight = sectionBounds.Height;
                        break;
                    }
                case LanvoDex.PdfDockStyle.Right:
                    {
                        // The lock flags are computed as in GetTemplateAlignmentBounds: each stays
                        // false unless its template's ᜀ() returns true, in which case it comes
                        // from ᜀ(page).
                        bool lockS = false;
                        bool lockV = false;
                        if (section.Template.ᜀ())
                        {
                            lockS = section.Template.ᜀ(page);
                        }
                        if (document.Template.ᜀ())
                        {
                            lockV = document.Template.ᜀ(page);
                        }
                        // Example: a rectangle width of 500, a section.ᜃ result of 40 and an
                        // element width of 60 give left = 480, with the element as tall as the
                        // rectangle.
                        left = sectionBounds.Width + section.ᜃ(document, page, false, lockS, lockV) - Width;
                        top = 0;
                        nodeWidth = Width;
                        nodeHeight = sectionBounds.Height;
                        break;
                    }
                case LanvoDex.PdfDockStyle.Bottom:
                    {
                        left = -sectionBounds.X;
                        bool lockS = false;
                        bool lockV = false;
                        if (section.Template.ᜀ())
                        {
                            lockS = section.Template.ᜀ(page);
                        }
                        if (document.Template.ᜀ())
                        {
                            lockV = document.Template.ᜀ(page);
                        }
                        // Example: a rectangle height of 700, a section.ᜂ result of 60 and an
                        // element height of 50 give top = 710; the element spans the width
                        // returned by section.PageSettings.ᜁ().
                        top = sectionBounds.Height + section.ᜂ(document, page, false, lockS, lockV) - Height;
                        nodeWidth = pageSize.Width;
                        nodeHeight = Height;
                        break;
                    }
                case LanvoDex.PdfDockStyle.Top:
                    {
                        // The Top band starts at the negated rectangle position, for example (-30,
                        // -40) for a rectangle at (30, 40), and keeps the element's own height.
                        left = -sectionBounds.X;
                        top = -sectionBounds.Y;
                        nodeWidth = pageSize.Width;
                        nodeHeight = Height;
                        break;
                    }
                case LanvoDex.PdfDockStyle.Fill:
                    {
                        left = 0;
                        left = 0;
                        nodeWidth = sectionBounds.Width;
                        nodeHeight = sectionBounds.Height;
                        break;
                    }
            }
            bounds = new System.Drawing.RectangleF(left, top, nodeWidth, nodeHeight);
            return (bounds);
        }
    }
}
