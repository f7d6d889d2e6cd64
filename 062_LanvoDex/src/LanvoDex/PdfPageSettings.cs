/*
 * Holds the page geometry and presentation options for a PDF document: size, orientation, margins,
 * rotation, page transition, units, origin and per-range paper sources. Size and orientation are
 * kept consistent through two private SetSize overloads. Setting Orientation, or passing one to a
 * constructor, reorders the current width and height, and setting Size sorts the given pair by the
 * current orientation. Changing Rotate pushes the angle to every page of the owner document when
 * one is attached. Clone deep-copies the margins and any existing transition, and GetContentSize
 * subtracts the margins from the page size.
 */
namespace LanvoDex
{
    using LanvoDex.Graphics;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class PdfPageSettings : ICloneable
    {
        /// <summary>
        /// Starts at the A4 size from PdfPageSize; constructors that take a size overwrite it
        /// before any orientation is applied.
        /// </summary>
        private SizeF __size = PdfPageSize.A4;
        private PdfMargins __margins = new PdfMargins();
        private PdfPageOrientation __orientation;
        private PdfPageRotateAngle __rotate;
        private PdfGraphicsUnit _unit = PdfGraphicsUnit.Point;
        private PointF _origin = PointF.Empty;
        /// <summary>
        /// Each entry ties a page range to a printer PaperSource; ListPaperSourceTray hands out and
        /// replaces this list by reference.
        /// </summary>
        private List<PdfPaperSourceTray> plspstray = new List<PdfPaperSourceTray>();

        internal PdfDocumentBase ownerDocument;

        // The document whose pages a changed rotation is applied to (PdfDocumentBase.PageSettings sets it).
        internal PdfDocumentBase OwnerDocument
        {
            get { return this.ownerDocument; }
            set { this.ownerDocument = value; }
        }
        /// <summary>
        /// Created lazily by the Transition getter; GetTransition reads this field without creating
        /// one.
        /// </summary>
        private PdfPageTransition __transition;

        /// <summary>
        /// 設置或獲取打印紙的屬性和打印信息。
        /// Specifies the paper sources for this document.
        /// </summary>
        public List<PdfPaperSourceTray> ListPaperSourceTray
        {
            get
            {
                return plspstray;
            }
            set
            {
                plspstray = value;
            }
        }

        public PdfPageOrientation Orientation
        {
            get
            {
                return this.__orientation;
            }
            set
            {
                // The size is reordered only when the orientation actually changes. The field is
                // written first because the Size setter, reached from SetSize, sorts by
                // this.Orientation.
                if (this.__orientation != value)
                {
                    this.__orientation = value;
                    this.SetSize(value);
                }
            }
        }

        public SizeF Size
        {
            get
            {
                return this.__size;
            }
            set
            {
                // The pair is not stored as passed: SetSize sorts it by Orientation, so under
                // Portrait both (800, 600) and (600, 800) become 600 wide by 800 high.
                this.SetSize(value);
            }
        }

        public float Width
        {
            get
            {
                return this.__size.Width;
            }
            set
            {
                // Width and Height write the stored size directly, without the sort the Size
                // setter applies.
                this.__size.Width = value;
            }
        }

        public float Height
        {
            get
            {
                return this.__size.Height;
            }
            set
            {
                this.__size.Height = value;
            }
        }

        public PdfMargins Margins
        {
            get
            {
                return this.__margins;
            }
            set
            {
                this.__margins = value;
            }
        }

        public PdfPageRotateAngle Rotate
        {
            get
            {
                return this.__rotate;
            }
            set
            {
                // The value is stored even with no owner document; when one is attached, every
                // page currently in its Pages collection gets the same rotation.
                this.__rotate = value;
                if (this.ownerDocument != null)
                {
                    for (int i = 0; i < this.ownerDocument.Pages.Count; i++)
                    {
                        PdfPageBase page = this.ownerDocument.Pages[i];
                        page.Rotation = value;
                    }
                }
            }
        }

        public PdfPageTransition Transition
        {
            get
            {
                // The first read creates a default transition, so this getter never returns null,
                // even after null has been assigned.
                if (this.__transition == null)
                {
                    this.__transition = new PdfPageTransition();
                }
                return this.__transition;
            }
            set
            {
                this.__transition = value;
            }
        }

        internal PdfGraphicsUnit Unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                this._unit = value;
            }
        }

        internal PointF Origin
        {
            get
            {
                return this._origin;
            }
            set
            {
                this._origin = value;
            }
        }

        public PdfPageSettings()
        {
        }

        public PdfPageSettings(SizeF size)
        {
            // The size is stored as given, without reordering for any orientation.
            this.__size = size;
        }

        public PdfPageSettings(PdfPageOrientation pageOrientation)
        {
            this.__orientation = pageOrientation;
            // The orientation is applied to the default A4 size after the field is set, so the
            // Size setter sorts the pair the same way.
            this.SetSize(pageOrientation);
        }

        public PdfPageSettings(SizeF size, PdfPageOrientation pageOrientation)
        {
            this.__size = size;
            this.__orientation = pageOrientation;
            // The given size is reordered after the orientation field is set; for example (600,
            // 800) with Landscape becomes 800 wide by 600 high.
            this.SetSize(pageOrientation);
        }

        public PdfPageSettings(float margins)
        {
            this.__margins.SetAll(margins);
        }

        public PdfPageSettings(float leftMargin, float topMargin, float rightMargin, float bottomMargin)
        {
            this.__margins.SetAll(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        public PdfPageSettings(SizeF size, float margins)
        {
            this.__size = size;
            this.__margins.SetAll(margins);
        }

        public PdfPageSettings(SizeF size, float leftMargin, float topMargin, float rightMargin, float bottomMargin)
        {
            this.__size = size;
            this.__margins.SetAll(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        public PdfPageSettings(SizeF size, PdfPageOrientation pageOrientation, float margins)
        {
            this.__size = size;
            this.__orientation = pageOrientation;
            this.__margins.SetAll(margins);
            this.SetSize(pageOrientation);
        }

        public PdfPageSettings(SizeF size, PdfPageOrientation pageOrientation, float leftMargin, float topMargin, float rightMargin, float bottomMargin)
        {
            this.__size = size;
            this.__orientation = pageOrientation;
            this.__margins.SetAll(leftMargin, topMargin, rightMargin, bottomMargin);
            this.SetSize(pageOrientation);
        }

        public void SetMargins(float margins)
        {
            this.__margins.SetAll(margins);
        }

        public void SetMargins(float leftRight, float topBottom)
        {
            this.__margins.SetAll(leftRight, topBottom);
        }

        public void SetMargins(float left, float top, float right, float bottom)
        {
            this.__margins.SetAll(left, top, right, bottom);
        }

        public object Clone()
        {
            // MemberwiseClone copies fields shallowly, so the copy shares the paper source list
            // and owner document with this instance; the margins and transition are then replaced
            // by their clones.
            PdfPageSettings settings = (PdfPageSettings)base.MemberwiseClone();
            settings.__margins = (PdfMargins)this.Margins.Clone();
            // GetTransition is checked instead of Transition so that cloning does not create a
            // transition on the source when none was set.
            if (this.GetTransition() != null)
            {
                settings.Transition = (PdfPageTransition)this.Transition.Clone();
            }
            return settings;
        }

        internal SizeF GetContentSize()
        {
            // Example: a 600 by 800 page with 50 on every side gives 500 by 700; margins larger
            // than the page give negative values, which are returned as they are.
            float width = this.Width - (this.Margins.Left + this.Margins.Right);
            float height = this.Height - (this.Margins.Top + this.Margins.Bottom);
            return new SizeF(width, height);
        }

        internal PdfPageTransition GetTransition()
        {
            return this.__transition;
        }

        private void SetSize(PdfPageOrientation orientation)
        {
            // Width becomes the shorter side and height the longer, so the result depends only on
            // the orientation, not on the current order.
            float width = Math.Min(this.Width, this.Height);
            float height = Math.Max(this.Width, this.Height);
            switch (orientation)
            {
                case PdfPageOrientation.Portrait:
                    // Assigning through Size runs SetSize(SizeF), which sorts again by
                    // this.Orientation; callers set the orientation field first so both sorts
                    // agree. Other orientation values match no case and leave the size unchanged.
                    this.Size = new SizeF(width, height);
                    return;

                case PdfPageOrientation.Landscape:
                    this.Size = new SizeF(height, width);
                    break;
            }
        }

        private void SetSize(SizeF size)
        {
            float f = Math.Min(size.Width, size.Height);
            float num2 = Math.Max(size.Width, size.Height);
            // Any orientation other than Portrait puts the longer side first as the width.
            if (this.Orientation == PdfPageOrientation.Portrait)
            {
                this.__size = new SizeF(f, num2);
            }
            else
            {
                this.__size = new SizeF(num2, f);
            }
        }
    }
}
