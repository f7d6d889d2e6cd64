/*
 * Holds drawable content for a page (a PdfTemplate) together with the rules for placing it: a free
 * location, a dock style, an alignment and an internal template type. Callers draw into Graphics
 * and set Dock, Alignment or the geometry properties, while setting Type fixes the dock and then
 * locks dock, location and size against further changes. Draw asks GetLocation for a rectangle,
 * which picks the alignment path, the dock path or the stored Bounds. Each path splits on whether
 * Type is None: free elements are placed inside the section's page bounds, and typed elements can
 * reach into the margins the section reports. Setting Dock clears Alignment, so Dock has to be set
 * before Alignment.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Represent the PDF elements for a page template.
    /// </summary>
    public class PdfPageTemplateElement
    {
        #region Fileds
        /// <summary>
        /// Single flag behind both Foreground and Background; false by default, so a new element
        /// counts as background.
        /// </summary>
        private bool m_foreground = false;
        /// <summary>
        /// Dock and alignment constrain each other: changing the dock clears the alignment, and
        /// SetAlignment only accepts alignments that fit the current dock.
        /// </summary>
        private PdfDockStyle m_dock = PdfDockStyle.None;
        private PdfAlignmentStyle m_alignment = PdfAlignmentStyle.None;
        private PdfTemplate m_template = null;
        private string m_tag = null;
        private int m_index = 0;
        private int[] m_clipArray = null;
        /// <summary>
        /// None means the element is free-standing; any other value makes the Dock, Location, X, Y,
        /// Size, Width, Height and Bounds setters ignore new values without an error.
        /// </summary>
        private TemplateType m_type = TemplateType.None;
        /// <summary>
        /// Used as-is only when neither alignment nor dock is set; the other placement paths
        /// overwrite it and keep it only in combinations their switches do not list.
        /// </summary>
        private PointF m_loaction = new PointF(0F, 0F);
        #endregion

        #region Properties
        #region Dock
        /// <summary>
        /// Gets or sets the dock style.
        /// </summary>
        public PdfDockStyle Dock
        {
            get
            {
                return m_dock;
            }
            set
            {
                // Assigning the dock it already has does nothing, so in that case the alignment is
                // not cleared.
                if (m_dock != value)
                {
                    // Once a template type is set, the dock comes from SetTemplateType, and later
                    // assignments are dropped without an error.
                    if (Type != TemplateType.None)
                        return;

                    m_dock = value;
                    // A new dock can make the old alignment invalid, for example TopLeft after a
                    // switch to Bottom, so the alignment is reset to None; setting Alignment
                    // before Dock would lose the alignment.
                    DisableAlignment();
                }
            }
        } 
        #endregion

        #region Alignment
        /// <summary>
        /// Gets or sets the alignment style.
        /// </summary>
        public PdfAlignmentStyle Alignment
        {
            get
            {
                return m_alignment;
            }
            set
            {
                // Goes through SetAlignment, which keeps the old value without an error when the
                // new one does not fit the dock.
                if (m_alignment != value)
                {
                    SetAlignment(value);
                }
            }
        } 
        #endregion

        #region Foreground
        /// <summary>
        /// Gets or sets a value indicating whether this element is at foreground.
        /// </summary>
        public bool Foreground
        {
            get
            {
                return m_foreground;
            }
            set
            {
                if (m_foreground != value)
                {
                    m_foreground = value;
                }
            }
        } 
        #endregion

        #region Background
        /// <summary>
        /// Gets or sets a value indicating whether this element is at background.
        /// </summary>
        public bool Background
        {
            get
            {
                // Background is only the inverse view of m_foreground and has no state of its own.
                return !m_foreground;
            }
            set
            {
                m_foreground = !value;
            }
        } 
        #endregion

        #region Location
        /// <summary>
        /// Gets or sets the location of the element.
        /// </summary>
        public PointF Location
        {
            get
            {
                return m_loaction;
            }
            set
            {
                // Position changes are ignored for typed elements; their placement comes from the
                // dock and alignment paths in GetLocation.
                if (Type != TemplateType.None)
                    return;

                m_loaction = value;
            }
        } 
        #endregion

        #region X
        /// <summary>
        /// Gets or sets the X location.
        /// </summary>
        public float X
        {
            get
            {
                return m_loaction.X;
            }
            set
            {
                if (Type != TemplateType.None)
                    return;

                // m_loaction is a PointF struct field, so assigning its X changes the stored point
                // in place.
                m_loaction.X = value;
            }
        } 
        #endregion

        #region Y
        /// <summary>
        /// Gets or sets the Y location.
        /// </summary>
        public float Y
        {
            get
            {
                return m_loaction.Y;
            }
            set
            {
                if (Type != TemplateType.None)
                    return;

                m_loaction.Y = value;
            }
        } 
        #endregion

        #region Size
        /// <summary>
        /// Gets or sets the size of the element.
        /// </summary>
        public SizeF Size
        {
            get
            {
                // Reads m_template directly, so it relies on a constructor having created the
                // template.
                return m_template.Size;
            }
            set
            {
                if (m_template.Size != value)
                {
                    if (Type != TemplateType.None)
                        return;

                    // The size lives only in the template, so a resize resets the template with
                    // the new size instead of storing a field.
                    m_template.Reset(value);
                }
            }
        } 
        #endregion

        #region Width
        /// <summary>
        /// Gets or sets the width of the element.
        /// </summary>
        public float Width
        {
            get
            {
                return m_template.Width;
            }
            set
            {
                if (m_template.Width != value)
                {
                    if (Type != TemplateType.None)
                        return;

                    // Copies the current size, changes only the width and resets the template with
                    // it, so the height is kept; the Height setter mirrors this.
                    SizeF size = m_template.Size;
                    size.Width = value;
                    m_template.Reset(size);
                }
            }
        } 
        #endregion

        #region Height
        /// <summary>
        /// Gets or sets the height of the element.
        /// </summary>
        public float Height
        {
            get
            {
                return m_template.Height;
            }
            set
            {
                if (m_template.Height != value)
                {
                    if (Type != TemplateType.None)
                        return;

                    SizeF size = m_template.Size;
                    size.Height = value;
                    m_template.Reset(size);
                }
            }
        } 
        #endregion

        #region Bounds
        /// <summary>
        /// Gets or sets the bounds of the element.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                // Joins the stored location with the template's size; GetLocation starts from this
                // value.
                return new RectangleF(this.Location,this.Size);
            }
            set
            {
                if (Type != TemplateType.None)
                    return;

                // Location is applied before Size, both setters repeat the type check, and Size
                // skips the reset when the size is unchanged.
                Location = value.Location;
                Size = value.Size;
            }
        } 
        #endregion

        #region Graphics
        /// <summary>
        /// Gets the template graphics.
        /// </summary>
        public PdfCanvas Graphics
        {
            get
            {
                // Content drawn on this canvas goes into the element's template, which Draw later
                // places on a page layer with DrawTemplate.
                return Template.Graphics;
            }
        } 
        #endregion
        #endregion

        #region HelperProperties
        #region Template
        /// <summary>
        /// Gets the template of this element.
        /// </summary>
        internal PdfTemplate Template
        {
            get
            {
                if (m_template == null)
                    m_template = new PdfTemplate(Size);

                return m_template;
            }
        } 
        #endregion

        #region Type
        /// <summary>
        /// Gets or sets the template type of the element.
        /// </summary>
        internal TemplateType Type
        {
            get
            {
                return m_type;
            }
            set 
            {
                // Assigning the current type does nothing, so the dock and alignment are not
                // touched again.
                if (m_type != value)
                {
                    // SetTemplateType runs while m_type still holds the old value; because the
                    // Dock setter checks Type, updating m_type first would make it refuse a change
                    // made from None.
                    SetTemplateType(value);
                    m_type = value;
                }
            }
        } 
        #endregion
        #endregion

        /// <summary>
        /// Every other constructor forwards to one of the two overloads that take x, y, width and
        /// height, with 0 for a missing x and y.
        /// </summary>
        public PdfPageTemplateElement(RectangleF bounds)
            : this(bounds.X, bounds.Y, bounds.Width, bounds.Height)
        { 
        }

        public PdfPageTemplateElement(RectangleF bounds, PdfNewPage page)
            : this(bounds.X, bounds.Y, bounds.Width, bounds.Height, page)
        {
        }

        public PdfPageTemplateElement(PointF location, SizeF size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public PdfPageTemplateElement(PointF location, SizeF size, PdfNewPage page)
            : this(location.X, location.Y, size.Width, size.Height, page)
        {
        }

        public PdfPageTemplateElement(SizeF size)
            : this(size.Width, size.Height)
        {
        }

        public PdfPageTemplateElement(float width, float height)
            : this(0F, 0F, width, height)
        {
        }

        public PdfPageTemplateElement(float width, float height, PdfNewPage page)
            : this(0F, 0F, width, height, page)
        {
        }

        public PdfPageTemplateElement(float x, float y, float width, float height)
        {
            // X and Y go through their setters, which accept the values because m_type is still
            // None during construction.
            this.X = x;
            this.Y = y;
            this.m_template = new PdfTemplate(width, height);        
        }

        public PdfPageTemplateElement(float x, float y, float width, float height, PdfNewPage page)
        {
            this.X = x;
            this.Y = y;
            this.m_template = new PdfTemplate(width, height);
            // Copies the document's color space onto the template canvas, so page and its Document
            // must be non-null, or member access throws NullReferenceException.
            this.Graphics.ColorSpace = page.Document.ColorSpace;
        }

        #region Methods
        internal void Draw(PdfPageLayer layer, PdfNewDocument document)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");

            if (document == null)
                throw new ArgumentNullException("document");

            // Because of 'as', a layer whose page is not a PdfNewPage gives null here, and
            // GetLocation then throws ArgumentNullException for "page".
            PdfNewPage page = layer.Page as PdfNewPage;
            RectangleF bounds = GetLocation(page, document);
            // The template is drawn into the computed rectangle, whose width or height can differ
            // from the template's own size; for example, a typed Top dock takes the content width.
            layer.Graphics.DrawTemplate(Template, bounds.Location, bounds.Size);
        }

        private void SetTemplateType(TemplateType type)
        {
            // None has no matching dock, so the dock and alignment are left as they are.
            if (type == TemplateType.None)
                return;

            // Each side type maps to the dock of the same name; the Dock setter applies it only
            // when the old type, still stored in m_type, is None.
            switch (type)
            {
                case TemplateType.Top: Dock = PdfDockStyle.Top;
                    break;
                case TemplateType.Bottom: Dock = PdfDockStyle.Bottom;
                    break;
                case TemplateType.Left: Dock = PdfDockStyle.Left;
                    break;
                case TemplateType.Right: Dock = PdfDockStyle.Right;
                    break;
            }

            // Cleared here as well because the Dock setter returns early, without clearing the
            // alignment, when the dock already had this value.
            DisableAlignment();
        }

        private void DisableAlignment()
        {
            this.Alignment = PdfAlignmentStyle.None;
        }

        private void SetAlignment(PdfAlignmentStyle value)
        {
            // A free element accepts any alignment, which GetPageTypeLocation then uses to place
            // it inside the view.
            if (Dock == PdfDockStyle.None)
            {
                m_alignment = value;
                return;
            }

            bool validAlignment = false;

            // Each side dock allows only the alignments along its own edge, plus None, and Fill
            // allows only MiddleCenter; with Dock Left, for example, MiddleLeft is kept but
            // TopCenter is dropped.
            switch (Dock)
            {
                case PdfDockStyle.Bottom:
                    validAlignment = ((value == PdfAlignmentStyle.BottomLeft) || (value == PdfAlignmentStyle.BottomCenter) || (value == PdfAlignmentStyle.BottomRight) || (value == PdfAlignmentStyle.None));
                    break;
                case PdfDockStyle.Top:
                    validAlignment = ((value == PdfAlignmentStyle.TopLeft) || (value == PdfAlignmentStyle.TopCenter) || (value == PdfAlignmentStyle.TopRight) || (value == PdfAlignmentStyle.None));
                    break;
                case PdfDockStyle.Left:
                    validAlignment = ((value == PdfAlignmentStyle.TopLeft) || (value == PdfAlignmentStyle.MiddleLeft) || (value == PdfAlignmentStyle.BottomLeft) || (value == PdfAlignmentStyle.None));
                    break;
                case PdfDockStyle.Right:
                    validAlignment = ((value == PdfAlignmentStyle.TopRight) || (value == PdfAlignmentStyle.MiddleRight) || (value == PdfAlignmentStyle.BottomRight) || (value == PdfAlignmentStyle.None));
                    break;
                case PdfDockStyle.Fill:
                    validAlignment = ((value == PdfAlignmentStyle.MiddleCenter) || (value == PdfAlignmentStyle.None));
                    break;
            }

            // An invalid value is dropped without an exception, leaving the previous alignment in
            // place.
            if (validAlignment)
                m_alignment = value;
        }

        private RectangleF GetLocation(PdfNewPage page, PdfNewDocument document)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            if (document == null)
                throw new ArgumentNullException("document");

            // Falls back to the stored bounds when both alignment and dock are None.
            RectangleF result = this.Bounds;

            // Alignment takes priority over dock: an element with Dock Bottom and Alignment
            // BottomRight is placed by the alignment path, and its dock only matters there through
            // Type.
            if (m_alignment == PdfAlignmentStyle.None)
            {
                if (m_dock != PdfDockStyle.None)
                    result = GetBoundsTemplateDockRelatedToPage(page, document);
            }
            else
            {
                result = GetBoundsTemplateAlignmentRelatedToPage(page, document);
            }

            return result;
        }

        /// <summary>
        /// Gets the element location according to its alignment.
        /// </summary>
        private RectangleF GetBoundsTemplateAlignmentRelatedToPage(PdfNewPage page, PdfNewDocument document)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            if (document == null)
                throw new ArgumentNullException("document");

            RectangleF result = RectangleF.Empty;

            // Free elements are placed inside the view bounds; typed elements may also extend into
            // the page margins.
            if (Type == TemplateType.None)
            {
                result = GetPageTypeLocation(page, document);
            }
            else
            {
                result = GetTemplateAlignmentLocation(page, document);
            }

            return result;
        }

        /// <summary>
        /// Gets the aligned element location when type is none.
        /// </summary>
        private RectangleF GetPageTypeLocation(PdfNewPage page, PdfNewDocument document)
        { 
            if (page == null)
                throw new ArgumentNullException("page");

            if (document == null)
                throw new ArgumentNullException("document");

            RectangleF result = this.Bounds;
            PdfSection section = page.Section;
            // Only the Width and Height of the section's page bounds are used here, with positions
            // measured from their origin.
            RectangleF viewBounds = section.GetPageBounds(document, page, false);
            float newX = this.X;
            float newY = this.Y;
            PdfAlignmentStyle align = m_alignment;

            // Only the position changes, never the size. With a view of 500 by 700 and an element
            // of 100 by 50, TopCenter gives (200, 0) and BottomRight gives (400, 650); an element
            // larger than the view gets a negative coordinate.
            switch (align)
            {
                case PdfAlignmentStyle.TopLeft:
                    newX = 0F;
                    newY = 0F;
                    break;
                case PdfAlignmentStyle.TopCenter:
                    newX = (viewBounds.Width - Width) / 2;
                    newY = 0F;
                    break;
                case PdfAlignmentStyle.TopRight:
                    newX = viewBounds.Width - Width;
                    newY = 0F;
                    break;
                case PdfAlignmentStyle.MiddleLeft:
                    newX = 0F;
                    newY = (viewBounds.Height - Height) / 2;
                    break;
                case PdfAlignmentStyle.MiddleCenter:
                    newX = (viewBounds.Width - Width) / 2;
                    newY = (viewBounds.Height - Height) / 2;
                    break;
                case PdfAlignmentStyle.MiddleRight:
                    newX = viewBounds.Width - Width;
                    newY = (viewBounds.Height - Height) / 2;
                    break;
                case PdfAlignmentStyle.BottomLeft:
                    newX = 0F;
                    newY = viewBounds.Height - Height;
                    break;
                case PdfAlignmentStyle.BottomCenter:
                    newX = (viewBounds.Width - Width) / 2;
                    newY = viewBounds.Height - Height;
                    break;
                case PdfAlignmentStyle.BottomRight:
                    newX = viewBounds.Width - Width;
                    newY = viewBounds.Height - Height;
                    break;
                default:
                    break;
            }

            result.X = newX;
            result.Y = newY;
            return result;
        }

        /// <summary>
        /// Gets the aligned element location when the element type is not none.
        /// </summary>
        private RectangleF GetTemplateAlignmentLocation(PdfNewPage page, PdfNewDocument document)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            if (document == null)
                throw new ArgumentNullException("document");

            RectangleF result = this.Bounds;
            PdfSection section = page.Section;
            RectangleF viewBounds = section.GetPageBounds(document, page, false);
            float newX = this.X;
            float newY = this.Y;
            bool useSectionTemplate = false;
            bool useDocumentTemplate = false;
            // Marks the alignments whose cases below can call GetRightMargin or GetBottomMargin,
            // so the template-usage lookups run only when a margin may be needed.
            bool rightOrBottom = ((m_alignment == PdfAlignmentStyle.TopRight) || (m_alignment == PdfAlignmentStyle.MiddleRight)
                || (m_alignment == PdfAlignmentStyle.BottomLeft) || (m_alignment == PdfAlignmentStyle.BottomCenter)
                || (m_alignment == PdfAlignmentStyle.BottomRight));

            // The parameterless UsedTemplate is checked first, and the per-page check runs only
            // when it returns true; the results tell the margin helpers whether the section and
            // document templates apply to this page.
            if (section.Template.UsedTemplate() && rightOrBottom)
                useSectionTemplate = section.Template.UsedTemplate(page);

            if (document.Template.UsedTemplate() && rightOrBottom)
                useDocumentTemplate = document.Template.UsedTemplate(page);

            switch (m_alignment)
            {
                case PdfAlignmentStyle.TopLeft:
                    if (Type == TemplateType.Left)
                    {
                        // Negative view offsets move the element back from the view origin by
                        // viewBounds.X, and also by viewBounds.Y for the Top type; for example,
                        // viewBounds.X = 40 gives newX = -40.
                        newX = -viewBounds.X;
                        newY = 0F;
                    }
                    else if (Type == TemplateType.Top)
                    {
                        newX = -viewBounds.X;
                        newY = -viewBounds.Y;
                    }
                    // Combinations the switch does not list, such as TopLeft on a Right type, keep
                    // the stored X and Y.
                    break;
                case PdfAlignmentStyle.TopCenter:
                    newX = (viewBounds.Width - Width) / 2;
                    newY = -viewBounds.Y;
                    break;
                case PdfAlignmentStyle.TopRight:
                    if (Type == TemplateType.Right)
                    {
                        // Right-edge placement adds the right margin to the view width: a width of
                        // 500, a margin of 40 and an element width of 100 give newX = 440, so the
                        // element ends at 540.
                        newX = viewBounds.Width + section.GetRightMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Width;
                        newY = 0F;
                    }
                    else if (Type == TemplateType.Top)
                    {
                        newX = viewBounds.Width + section.GetRightMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Width;
                        newY = -viewBounds.Y;
                    }
                    break;
                case PdfAlignmentStyle.MiddleLeft:
                    newX = -viewBounds.X;
                    newY = (viewBounds.Height - Height) / 2;
                    break;
                case PdfAlignmentStyle.MiddleCenter:
                    newX = (viewBounds.Width - Width) / 2;
                    newY = (viewBounds.Height - Height) / 2;
                    break;
                case PdfAlignmentStyle.MiddleRight:
                    newX = viewBounds.Width + section.GetRightMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Width;
                    newY = (viewBounds.Height - Height) / 2;
                    break;
                case PdfAlignmentStyle.BottomLeft:
                    if (Type == TemplateType.Left)
                    {
                        newX = -viewBounds.X;
                        newY = viewBounds.Height - Height;
                    }
                    else if (Type == TemplateType.Bottom)
                    {
                        newX = -viewBounds.X;
                        // Bottom-typed elements sit in the bottom margin: a view height of 700, a
                        // bottom margin of 50 and a height of 30 give newY = 720.
                        newY = viewBounds.Height + section.GetBottomMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Height;
                    }
                    break;
                case PdfAlignmentStyle.BottomCenter:
                    newX = (viewBounds.Width - Width) / 2;
                    newY = viewBounds.Height + section.GetBottomMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Height;
                    break;
                case PdfAlignmentStyle.BottomRight:
                    if (Type == TemplateType.Right)
                    {
                        newX = viewBounds.Width + section.GetRightMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Width;
                        newY = viewBounds.Height - Height;
                    }
                    else if (Type == TemplateType.Bottom)
                    {
                        newX = viewBounds.Width + section.GetRightMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Width;
                        newY = viewBounds.Height + section.GetBottomMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Height;
                    }
                    break;
            }

            // Only X and Y are replaced; the width and height stay those of Bounds.
            result.X = newX;
            result.Y = newY;
            return result;
        }

        /// <summary>
        /// Gets the element location according to its dock style.
        /// </summary>
        private RectangleF GetBoundsTemplateDockRelatedToPage(PdfNewPage page, PdfNewDocument document)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            if (document == null)
                throw new ArgumentNullException("document");

            RectangleF result = RectangleF.Empty;

            // Docked free elements stretch over the view, and typed ones can also reach into the
            // margins.
            if (Type == TemplateType.None)
            {
                result = GetDocTypeLocationNone(page, document);
            }
            else
            {
                result = GetTemplateLocation(page, document);
            }

            return result;
        }

        /// <summary>
        /// Gets the docked element location when type is none.
        /// </summary>
        private RectangleF GetDocTypeLocationNone(PdfNewPage page, PdfNewDocument document)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            if (document == null)
                throw new ArgumentNullException("document");

            PdfSection section = page.Section;
            RectangleF viewBounds = section.GetPageBounds(document, page, false);
            float newX = this.X;
            float newY = this.Y;
            float newWidth = this.Width;
            float newHeight = this.Height;

            // Each side dock stretches the element along its edge and keeps its own thickness:
            // with a view of 500 by 700 and a height of 40, Bottom gives (0, 660, 500, 40).
            switch (m_dock)
            {
                case PdfDockStyle.Bottom:
                    newX = 0F;
                    newY = viewBounds.Height - Height;
                    newWidth = viewBounds.Width;
                    newHeight = Height;
                    break;
                case PdfDockStyle.Top:
                    newX = 0F;
                    newY = 0F;
                    newWidth = viewBounds.Width;
                    newHeight = Height;
                    break;
                case PdfDockStyle.Left:
                    newX = 0F;
                    newY = 0F;
                    newWidth = Width;
                    newHeight = viewBounds.Height;
                    break;
                case PdfDockStyle.Right:
                    newX = viewBounds.Width - Width;
                    newY = 0F;
                    newWidth = Width;
                    newHeight = viewBounds.Height;
                    break;
                // Fill ignores the element's own size and takes the whole view.
                case PdfDockStyle.Fill:
                    newX = 0F;
                    newY = 0F;
                    newWidth = viewBounds.Width;
                    newHeight = viewBounds.Height;
                    break;
            }

            return new RectangleF(newX, newY, newWidth, newHeight);
        }

        /// <summary>
        /// Gets the docked element location when the element type is not none.
        /// </summary>
        private RectangleF GetTemplateLocation(PdfNewPage page, PdfNewDocument document)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            if (document == null)
                throw new ArgumentNullException("document");

            PdfSection section = page.Section;
            RectangleF viewBounds = section.GetPageBounds(document, page, false);
            // The content size from the page settings gives the width for the Top and Bottom
            // docks; the other cases use viewBounds.
            SizeF viewSize = section.PageSettings.GetContentSize();
            float newX = this.X;
            float newY = this.Y;
            float newWidth = this.Width;
            float newHeight = this.Height;
            PdfDockStyle dock = m_dock;
            bool useSectionTemplate = false, useDocumentTemplate = false;

            switch (dock)
            {
                case PdfDockStyle.Bottom:
                    {
                        // Moves the band left of the view origin by viewBounds.X instead of
                        // starting it at the origin.
                        newX = -viewBounds.X;

                        // Template usage is looked up only for the Bottom and Right docks, the two
                        // cases that call a margin helper.
                        if (section.Template.UsedTemplate())
                            useSectionTemplate = section.Template.UsedTemplate(page);

                        if (document.Template.UsedTemplate())
                            useDocumentTemplate = document.Template.UsedTemplate(page);

                        // For example, a view height of 700, a bottom margin of 50 and a height of
                        // 30 give newY = 720, a band lying past the view's bottom edge.
                        newY = viewBounds.Height + section.GetBottomMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Height;
                        newWidth = viewSize.Width;
                        newHeight = Height;
                    }
                    break;
                case PdfDockStyle.Top:
                    {
                        newX = -viewBounds.X;
                        newY = -viewBounds.Y;
                        newWidth = viewSize.Width;
                        newHeight = Height;
                    }
                    break;
                case PdfDockStyle.Left:
                    {
                        newX = -viewBounds.X;
                        newY = 0F;
                        newWidth = Width;
                        newHeight = viewBounds.Height;
                    }
                    break;
                case PdfDockStyle.Right:
                    {
                        // Same two-step lookup as for Bottom: the per-page check only runs when
                        // the template reports any use at all.
                        if (section.Template.UsedTemplate())
                            useSectionTemplate = section.Template.UsedTemplate(page);

                        if (document.Template.UsedTemplate())
                            useDocumentTemplate = document.Template.UsedTemplate(page);

                        // The right band starts one margin past the view's right edge, minus its
                        // own width: 500 + 40 - 100 = 440.
                        newX = viewBounds.Width + section.GetRightMargin(document, page, false, useSectionTemplate, useDocumentTemplate) - Width;
                        newY = 0F;
                        newWidth = Width;
                        newHeight = viewBounds.Height;
                    }
                    break;
                // Fill matches the free-element case and does not extend into the margins.
                case PdfDockStyle.Fill:
                    {
                        newX = 0F;
                        newY = 0F;
                        newWidth = viewBounds.Width;
                        newHeight = viewBounds.Height;
                    }
                    break;
            }

            return new RectangleF(newX, newY, newWidth, newHeight);
        }
        #endregion
    }
}
