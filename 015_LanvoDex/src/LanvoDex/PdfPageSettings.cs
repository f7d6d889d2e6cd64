using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Specifies the setting of PDF a page.
    /// </summary>
    public class PdfPageSettings: ICloneable
    {
        #region Fields

        /// <summary>
        /// The page size.
        /// </summary>
        private SizeF size = PdfPageSize.A4;

        private PdfPageOrientation orientation;

        private PdfMargins margins = new PdfMargins();

        private float[] cropBox;

        private int[] bleedBox;

        private byte scale;

        /// <summary>
        /// The rotate angle of page.
        /// </summary>
        private PdfPageRotateAngle rotate;

        /// <summary>
        /// The transition used when changing page.
        /// </summary>
        private PdfPageTransition transition;

        /// <summary>
        /// Specifies the geometric unit of measurement used.
        /// </summary>
        private PdfGraphicsUnit unit = PdfGraphicsUnit.Point;

        /// <summary>
        /// Specifies the origin of printer.
        /// </summary>
        private PointF origin = PointF.Empty;

        private List<PdfPaperSourceTray> pdfPaperSources = new List<PdfPaperSourceTray>();
        #region changepagenumber
        private long[] changePageNumber;

        private long pageSpace;

        internal PdfDocumentBase owningDocument;

        #endregion

        #endregion

        #region paperSource
        /// <summary>
        /// Specifies a specific Pdf page paper source ,in  case necessary<br/>
        /// you can add or override one item or more
        /// </summary>
        [Obsolete("This property may be removed in the future,please use the property of PaperSources in PdfPaperSettingsEventArgs class.")]
        public List<PdfPaperSourceTray> ListPaperSourceTray
        {
            get
            {
                return pdfPaperSources;
            }
            set
            {
                this.pdfPaperSources = value; 
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        public PdfPageSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        public PdfPageSettings(SizeF size)
        {
            this.size = size;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="pageOrientation">The page orientation.</param>
        public PdfPageSettings(PdfPageOrientation pageOrientation)
        {
            this.orientation = pageOrientation;
            ApplyPageSize(pageOrientation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="pageOrientation">The page orientation.</param>
        public PdfPageSettings(SizeF size, PdfPageOrientation pageOrientation)
        {
            this.size = size;
            this.orientation = pageOrientation;
            ApplyPageSize(pageOrientation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="margins">The margins.</param>
        public PdfPageSettings(float margins)
        {
            this.margins.SetAllSides(margins);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="leftMargin">The left margin.</param>
        /// <param name="topMargin">The top margin.</param>
        /// <param name="rightMargin">The right margin.</param>
        /// <param name="bottomMargin">The bottom margin.</param>
        public PdfPageSettings(float leftMargin, float topMargin, float rightMargin, float bottomMargin)
        {
            this.margins.SetSides(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="margins">The margins.</param>
        public PdfPageSettings(SizeF size, float margins)
        {
            this.size = size;
            this.margins.SetAllSides(margins);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="leftMargin">The left margin.</param>
        /// <param name="topMargin">The top margin.</param>
        /// <param name="rightMargin">The right margin.</param>
        /// <param name="bottomMargin">The bottom margin.</param>
        public PdfPageSettings(SizeF size, float leftMargin, float topMargin, float rightMargin, float bottomMargin)
        {
            this.size = size;
            this.margins.SetSides(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="pageOrientation">The page orientation.</param>
        /// <param name="margins">The margins.</param>
        public PdfPageSettings(SizeF size, PdfPageOrientation pageOrientation, float margins)
        {
            this.size = size;
            this.orientation = pageOrientation;
            this.margins.SetAllSides(margins);
            ApplyPageSize(pageOrientation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PdfPageSettings"/> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="pageOrientation">The page orientation.</param>
        /// <param name="leftMargin">The left margin.</param>
        /// <param name="topMargin">The top margin.</param>
        /// <param name="rightMargin">The right margin.</param>
        /// <param name="bottomMargin">The bottom margin.</param>
        public PdfPageSettings(SizeF size, PdfPageOrientation pageOrientation, float leftMargin, float topMargin, float rightMargin, float bottomMargin)
        {
            this.size = size;
            this.orientation = pageOrientation;
            this.margins.SetSides(leftMargin, topMargin, rightMargin, bottomMargin);
            ApplyPageSize(pageOrientation);
        }

        #endregion
        #region Methods
        /// <summary>
        /// Sets the margins.
        /// </summary>
        /// <param name="margins">The margins.</param>
        public void SetMargins(float margins)
        {
            this.margins.SetAllSides(margins);
        }

        /// <summary>
        /// Sets the margins.
        /// </summary>
        /// <param name="leftRight">The left right.</param>
        /// <param name="topBottom">The top bottom.</param>
        public void SetMargins(float leftRight, float topBottom)
        {
            this.margins.SetHorizontalAndVertical(leftRight, topBottom);
        }

        /// <summary>
        /// Sets the margins.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        public void SetMargins(float left, float top, float right, float bottom)
        {
            this.margins.SetSides(left, top, right, bottom);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current object.
        /// </summary>
        public object Clone()
        {
            PdfPageSettings pdfPageSettings = (PdfPageSettings)base.MemberwiseClone();
            pdfPageSettings.margins = (PdfMargins)this.Margins.Clone();
            if (this.GetTransition() != null)
            {
                pdfPageSettings.Transition = (PdfPageTransition)this.Transition.Clone();
            }
            return pdfPageSettings;
        }
        #endregion
        #region Internals

        internal SizeF GetContentArea()
        {
            float width = this.Width - (this.Margins.Left + this.Margins.Right);
            float height = this.Height - (this.Margins.Top + this.Margins.Bottom);
            SizeF result = new SizeF(width, height);
            return result;
        }

        internal PdfPageTransition GetTransition()
        {
            return this.transition;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        /// <value>The orientation.</value>
        public PdfPageOrientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                if (this.orientation != value)
                {
                    this.orientation = value;
                    this.ApplyPageSize(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public SizeF Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.ApplyPageSize(value);
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public float Width
        {
            get
            {
                return this.size.Width;
            }
            set
            {
                this.size.Width = value;
            }
        }


        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public float Height
        {
            get
            {
                return this.size.Height;
            }
            set
            {
                this.size.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the margins.
        /// </summary>
        /// <value>The margins.</value>
        public PdfMargins Margins
        {
            get
            {
                return this.margins;
            }
            set
            {
                this.margins = value;
            }
        }

        /// <summary>
        /// Gets or sets the rotate angle of the page.
        /// </summary>
        /// <value>The rotate angle.</value>
        public PdfPageRotateAngle Rotate
        {
            get
            {
                return this.rotate;
            }
            set
            {
                this.rotate = value;
                if (this.owningDocument != null)
                {
                    for (int i = 0; i < this.owningDocument.Pages.Count; i++)
                    {
                        PdfPageBase pdfPageBase = this.owningDocument.Pages[i];
                        pdfPageBase.Rotation = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the PageTransition of the page.
        /// </summary>
        /// <value>The page transition.</value>
        public PdfPageTransition Transition
        {
            get
            {
                if (this.transition == null)
                {
                    this.transition = new PdfPageTransition();
                }
                return this.transition;
            }
            set
            {
                this.transition = value;
            }
        }

        /// <summary>
        /// Gets or sets the geometric unit of measurement used for printing.
        /// </summary>
        /// <value>The unit of measurement.</value>
        internal PdfGraphicsUnit Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                this.unit = value;
            }
        }

        /// <summary>
        /// Gets or set the printer origin.
        /// </summary>
        /// <value>The printer origin.</value>
        internal PointF Origin
        {
            get
            {
                return this.origin;
            }
            set
            {
                this.origin = value;
            }
        }
        #endregion
        #region private Methods
        private void ApplyPageSize(PdfPageOrientation orientation)
        {
            float min = Math.Min(this.Width, this.Height);
            float max = Math.Max(this.Width, this.Height);
            PdfPageOrientation pdfPageOrientation = orientation;
            switch (pdfPageOrientation)
            {
                case PdfPageOrientation.Portrait:
                    this.Size = new SizeF(min, max);
                    return;
                case PdfPageOrientation.Landscape:
                    this.Size = new SizeF(max, min);
                    return;
                default:
                    return;
            }
        }

        #region ApplyPageSize
        
        /// <summary>
        /// Applies the size of the page.
        /// </summary>
        /// <param name="size">The size.</param>
        private void ApplyPageSize(SizeF size)
        {
            float min = (float)Math.Min(size.Width, size.Height);
            float max = (float)Math.Max(size.Width, size.Height);
            if (this.Orientation == PdfPageOrientation.Portrait)
            {
                this.size = new SizeF(min, max);
                return;
            }
            this.size = new SizeF(max, min);
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// PdfPaperSourceTray class
    /// </summary>
    public class PdfPaperSourceTray
    {
        /// <summary>
        /// Specifies the page number of start 
        /// </summary>
        private int startPage;

        private string[] pages;

        private float template;

        /// <summary>
        /// Specifies the page number of end
        /// </summary>
        private int endPage;

        /// <summary>
        /// Specifies the source in printer
        /// </summary>
        private PaperSource simply;

        /// <summary>
        /// The page number of start
        /// </summary>
        public int StartPage
        {
            get
            {
                return this.startPage;
            }
            set
            {
                this.startPage = value;
            }
        }


        /// <summary>
        /// Specifies the page number of end
        /// </summary>
        public int EndPage
        {
            get
            {
                return this.endPage;
            }
            set
            {
                this.endPage = value;
            }
        }

        /// <summary>
        /// Specifies the source in printer
        /// </summary>
        public PaperSource PrintPaperSource
        {
            get
            {
                return simply;
            }
            set
            {
                simply = value;
            }
        }
    }
}
