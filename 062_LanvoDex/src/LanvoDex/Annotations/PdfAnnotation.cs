/*
 * Wraps a PDF annotation dictionary and keeps typed fields for color, border, rectangle, page,
 * flags and text in step with that dictionary's entries. Most setters write their key at once, but
 * the Rect and Border entries are written by Save. Save runs from the begin-save handler that
 * Initialize registers, so every constructor calls Initialize first. When a page is known, Save
 * converts the stored rectangle to page coordinates through the page's section.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents an annotation in a PDF document.
    /// </summary>
    public abstract class PdfAnnotation : IPdfWrapper
    {
        #region Variables

        /// <summary>
        /// Starts as Empty, and the Color setter writes C only when the value changes, so a new
        /// annotation has no C entry until a different color is set.
        /// </summary>
        private PdfRGBColor color = PdfRGBColor.Empty;
        private PdfAnnotationBorder border;
        private RectangleF rectangle = RectangleF.Empty;
        /// <summary>
        /// Only the page-and-text constructor and SetPage assign this; a page that is not a
        /// PdfNewPage leaves it null.
        /// </summary>
        private PdfNewPage page;
        private PdfAnnotationFlags flags;

        /// <summary>
        /// An empty value makes the Text getter fall back to the dictionary's V or DV entry.
        /// </summary>
        private string text = string.Empty;

        /// <summary>
        /// Initialize registers the save handler on the dictionary held here at construction time.
        /// </summary>
        private PdfDictionary dictionary = new PdfDictionary();

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the color of annotation.
        /// </summary>
        /// <value>The color of annotation.</value>
        public PdfRGBColor Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;
                    // RGB is used when there is no page; otherwise the document's color space is
                    // reached through the page's section.
                    PdfColorSpace colorSpace = PdfColorSpace.RGB;
                    if (Page != null)
                    {
                        colorSpace = Page.Section.Parent.Document.ColorSpace;
                    }
                    PdfArray colorArray = color.ConvertToColorSpace(colorSpace);
                    dictionary.SetProperty(PdfName.C, colorArray);
                }
            }
        }

        /// <summary>
        /// Gets the border of annotation.
        /// </summary>
        /// <value>The border of annotation.</value>
        public PdfAnnotationBorder Border
        {
            get
            {
                // Reading Border creates a border without writing BS, but Save then writes it
                // under Border because the field is no longer null.
                if (border == null)
                {
                    border = new PdfAnnotationBorder();
                }
                return border;
            }
            set
            {
                border = value;
                Dictionary.SetProperty(PdfName.BS, border);
            }
        }

        /// <summary>
        /// Gets or sets the bounds.
        /// </summary>
        /// <value>The widget rect.</value>
        public RectangleF Rectangle
        {
            get
            {
                return rectangle;
            }
            set
            {
                // Only the field changes; the Rect entry is written when Save runs.
                if (rectangle != value)
                {
                    rectangle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public PointF Location
        {
            get { return rectangle.Location; }
            set 
            {
                rectangle = Rectangle;
                // RectangleF is a struct, so the location is changed on the field itself and not
                // on a copy returned by the property.
                rectangle.Location = value;
                // Rect is written at once in unconverted coordinates, and Save overwrites it later
                // with the converted rectangle.
                Dictionary.SetProperty(PdfName.Rect, PdfArray.FromRectangleF(rectangle));
            }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public SizeF Size
        {
            get { return rectangle.Size; }
            set 
            {
                rectangle = Rectangle;
                rectangle.Size = value;
                Dictionary.SetProperty(PdfName.Rect, PdfArray.FromRectangleF(rectangle));
            }
        }

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public PdfNewPage Page
        {
            get { return page; }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get
            {
                // V is tried first, and DV is read only when V is absent, so a non-string V yields
                // no fallback; any text found is cached in the field.
                if (String.IsNullOrEmpty(text))
                {
                    if (Dictionary.ContainsKey(PdfName.V))
                    {
                        PdfString value = Dictionary.GetValue(PdfName.V) as PdfString;
                        if (value != null)
                        {
                            text = value.Text;
                        }
                    }
                    else if (Dictionary.ContainsKey(PdfName.DV))
                    {
                        PdfString value = Dictionary.GetValue(PdfName.DV) as PdfString;
                        if (value != null)
                        {
                            text = value.Text;
                        }
                    }
                }
                return text;
            }
            set
            {
                // Null is rejected, while an empty string is accepted; the new text is written
                // under T, not Contents or V.
                if (value == null)
                {
                    throw new ArgumentNullException(PdfName.V.Value);
                }
                if (text != value)
                {
                    text = value;
                    Dictionary.SetString(PdfName.T, text);
                }
            }
        }

        /// <summary>
        /// Gets or sets the flags.
        /// </summary>
        /// <value>The flags.</value>
        public PdfAnnotationFlags Flags
        {
            get { return flags; }
            set
            {
                if (flags != value)
                {
                    flags = value;
                    // The enum is stored as its integer value under F.
                    this.dictionary.SetInt(PdfName.F, (int)flags);
                }
            }
        }

        /// <summary>
        /// Gets or sets the dictionary.
        /// </summary>
        /// <value>The dictionary.</value>
        internal PdfDictionary Dictionary
        {
            get { return dictionary; }
            set { dictionary = value; }
        }
        #endregion
        
        #region IPdfWrapper Members

        /// <summary>
        /// Exposes the underlying dictionary as the PDF object that gets written.
        /// </summary>
        PdfObject IPdfWrapper.Element
        {
            get { return dictionary; }
        }

        #endregion
        #region Constructors

        internal PdfAnnotation()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotation"/> class.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="text">The text.</param>
        protected PdfAnnotation(PdfPageBase page, String text)
        {
            Initialize();
            // A page of another type leaves the page null, and unlike SetPage no P entry is
            // written here.
            this.page = page as PdfNewPage;
            this.text = text;
            this.dictionary.SetProperty(PdfName.Contents, new PdfString(text));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotation"/> class.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        protected PdfAnnotation(RectangleF bounds)
        {
            Initialize();
            // Rect is not written here; Save produces it from these bounds.
            this.Rectangle = bounds;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotation"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="bounds">The bounds.</param>
        internal PdfAnnotation(PdfDictionary dictionary, PdfDocumentWriter2 writer, RectangleF bounds)
        {
            Initialize();
            this.Rectangle = bounds;
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// The P reference is added only for a PdfNewPage; other page types clear the field but
        /// leave any earlier P entry in place.
        /// </summary>
        internal void SetPage(PdfPageBase value)
        {
            this.page = value as PdfNewPage;
            if (page != null)
            {
                dictionary.SetProperty(PdfName.P, new PdfReferenceHolder(page));
            }
        }

        /// <summary>
        /// Changes only the field, unlike the Location property, which also writes Rect at once.
        /// </summary>
        internal void SetLocation(PointF value)
        {
            rectangle.Location = value;
        }

        /// <summary>
        /// Writes the text under Contents, whereas the Text setter writes T.
        /// </summary>
        internal virtual void ApplyText(String text)
        {
            this.text = text;
            Dictionary.SetProperty(PdfName.Contents, new PdfString(text));
        }

        internal void SetSize(SizeF value)
        {
            rectangle.Size = value;
        }

        /// <summary>
        /// Initializes the annotation.
        /// </summary>
        protected virtual void Initialize()
        {
            // Without this handler Save would never run, and Rect and Border would not be written.
            dictionary.AddBeginSaveHandler(new ChangeHandler(dictionary_BeginSave));
            dictionary.SetProperty(PdfName.Type, new PdfName(PdfName.Annot.Value));
        }

        private void dictionary_BeginSave(Object sender, ResourceEventArgs e)
        {
            this.Save();
        }

        /// <summary>
        /// Saves the annotation.
        /// </summary>
        protected virtual void Save()
        {
            // The test matches substrings of the full type name, so any type whose name contains
            // one of these four names is also checked.
            if (GetType().ToString().Contains("PdfMarkupAnnotation")
                || GetType().ToString().Contains("PdfWidgetAnnotation")
                || GetType().ToString().Contains("PdfLinkAnnotation")
                || GetType().ToString().Contains("PdfRestrictedAnnotation"))
            {
                // ConformanceLevel is read from the static PdfNewDocument property, and under
                // PDF/A-1B or PDF/X-1a:2001 the exception aborts the save of these annotation
                // types.
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    throw new PdfConformanceException(PdfName.Annot.Value);
                }
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
                {
                    throw new PdfConformanceException(PdfName.Annot.Value);
                }
            }

            if (border != null)
            {
                dictionary.SetProperty(PdfName.Border, border);
            }

            // The Y coordinate becomes the rectangle's bottom edge, so X=10, Y=20, height 30 gives
            // a location of (10, 50) with the size unchanged.
            RectangleF rect = new RectangleF(rectangle.X,rectangle.Bottom, rectangle.Width, rectangle.Height);
            if (page != null)
            {
                PdfSection section = page.Section;
                // The section maps the location to the page's actual coordinates; without a page
                // the rectangle stays as built above.
                rect.Location = section.GetActualLocation(Page, rect.Location);
            }

            // Rect is rewritten on every save, replacing any value set earlier by Location or
            // Size.
            dictionary.SetProperty(PdfName.Rect, PdfArray.FromRectangleF(rect));
        }

        #endregion
    }
}
