/*
 * Keeps an annotation's properties in step with the PdfDictionary that holds its PDF entries, and
 * most setters write their entry there at once. Some values are cached in fields and loaded from
 * the dictionary only when read: the modified date, the name and the text. Initialize subscribes
 * HandleModification to the dictionary's change event, so a change to the dictionary runs Save.
 * Save turns the top-left rectangle held in the rectangle field into the bottom-left "Rect" entry,
 * in the page's PDF coordinates. Owners call SetPage, SetLocation, SetSize and ApplyText to change
 * state without the checks that the public setters make.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;
using LanvoDex.Actions;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Saves information about single annotation.
    /// </summary>
    public abstract class PdfAnnotation : IAutomaticFieldCollection
    {
        //Fields.

        /// <summary>
        /// Color of the annotation
        /// </summary>
        private PdfRGBColor color = PdfRGBColor.Empty;
        private bool hasColor;
        private RectangleF rectangle = RectangleF.Empty;
        private string[] altNameCollection;
        private string bodyText = string.Empty;
        private PdfAnnotationBorder border;
        private string name;
        private PdfDictionary dictionary = new PdfDictionary();
        private DateTime modifiedDate;
        private PdfPageBase page;
        private float[] bBoxCollection;
        private PdfAnnotationFlags flags;

        // Serves as a base class for other annotations
        internal PdfAnnotation()
        {
            Initialize();
        }

        /// <summary>
        /// The supplied dictionary replaces the default one before Initialize runs, so the change
        /// handler and the "Subtype" entry go onto the dictionary the caller passed in.
        /// </summary>
        internal PdfAnnotation(PdfDictionary dic)
        {
            dictionary = dic;
            Initialize();
        }

        /// <summary>
        /// Constructs an instance of PdfAnnotation class using PdfPage, and string.
        /// </summary>
        protected PdfAnnotation(PdfPageBase page, string text)
        {
            Initialize();

            // The "as" cast stores null when the page is not a PdfNewPage, so such an annotation
            // starts without a page.
            this.page = page as PdfNewPage;
            bodyText = text;
            dictionary.SetOrRemove("Contents", new PdfString(text));
        }

        /// <summary>
        /// Constructs an instance of PdfAnnotation class using RectangleF.
        /// </summary>
        /// <param name="bounds">Annotatins's bound</param>
        protected PdfAnnotation(RectangleF bounds)
            : this()
        {
            Rectangle = bounds;
        }

        //Properties
        /// <summary>
        /// Gets or sets the color applied to the annotation.
        /// </summary>
        public PdfRGBColor Color
        {
            get
            {
                return this.color;
            }
            set
            {
                // With no page, the color is written as RGB components; with a page, it uses the
                // color space of the owning document.
                PdfColorSpace cupType = PdfColorSpace.RGB;
                PdfArray pdfArray;
                if (color != value)
                {
                    if (Page != null)
                    {
                        cupType = this.Page.Section.Parent.Document.ColorSpace;
                    }

                    color = value;
                    pdfArray = color.ToComponentsIn(cupType);
                    dictionary.SetOrRemove("C", pdfArray);
                }
            }
        }

        /// <summary>
        /// Gets or sets date, when annotation was last modified
        /// </summary>
        public DateTime ModifiedDate
        {
            // Each read parses "M" again when it holds a string, and the result is cached in the
            // field. If "M" is absent, the last cached value is returned, which is the default
            // DateTime if none was ever parsed.
            get
            {
                if (dictionary.HasName("M"))
                {
                    PdfString dateObject = dictionary.GetValue("M") as PdfString;
                    if (dateObject != null)
                        modifiedDate = dictionary.ParseDate(dateObject);
                }
                return modifiedDate;
            }
            set
            {
                // Only the dictionary is written here; the field picks up the new date on the next
                // read.
                dictionary.SetDate("M", value);
            }
        }

        /// <summary>
        /// Gets or sets color the border of the bounding rectangle
        /// </summary>
        public PdfAnnotationBorder Border
        {
            get
            {
                // A border created lazily here is not written to "BS" by this getter. Save writes
                // it later, because the field is then non-null.
                if (border == null)
                    border = new PdfAnnotationBorder();
                return border;
            }
            set
            {
                border = value;
                dictionary.SetProvider("BS", border);
            }
        }

        /// <summary>
        /// Gets or sets coordinates of the left upper corner, width and height of the annotation 
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                return rectangle;
            }
            set
            {
                if (rectangle != value)
                {
                    rectangle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets location of the left upper corner of the annotation
        /// </summary>
        public PointF Location
        {
            get
            {
                return Rectangle.Location;
            }
            set
            {
                // The copy is changed and written back as a whole, because RectangleF is a value
                // type. The "Rect" written here is not converted; Save replaces it with a
                // converted rectangle when it runs.
                rectangle = this.Rectangle;
                rectangle.Location = value;
                this.dictionary.SetOrRemove("Rect", PdfArray.FromRectangle(rectangle));
            }
        }

        /// <summary>
        /// Gets or sets name of the PdfWidgetAnnotation.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.dictionary.HasName("NM"))
                {
                    PdfString nameObject = this.dictionary.GetValue("NM") as PdfString;
                    if (nameObject != null)
                        this.name = nameObject.ReadText();
                }
                return this.name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
                }
                // The name must be unique among the page's widget annotations, found by a linear
                // scan. If a widget already has this name, an ArgumentException is thrown before
                // anything is stored.
                if (Page != null)
                {
                    int i = 0;
                    while (i < Page.AnnotationsWidget.Count)
                    {
                        if (Page.AnnotationsWidget[i].Name == value)
                        {
                            throw new ArgumentException(PdfNamedAction.DecodeString("", 12) + value + PdfNamedAction.DecodeString("", 12));
                        }
                        i++;
                    }
                }
                this.name = value;
                this.dictionary.SetText("NM", this.name);
            }
        }

        /// <summary>
        /// Gets or sets size of the annotation
        /// </summary>
        public SizeF Size
        {
            get
            {
                return Rectangle.Size;
            }
            set
            {
                rectangle = this.Rectangle;
                rectangle.Size = value;
                Dictionary.SetOrRemove("Rect", PdfArray.FromRectangle(rectangle));
            }
        }

        /// <summary>
        /// Gets page which contains the annotation.
        /// </summary>
        public PdfPageBase Page
        {
            get
            {
                return page;
            }
        }

        /// <summary>
        /// Gets or sets the text associated with the annotation.
        /// </summary>
        public string Text
        {
            get
            {
                // The dictionary is consulted only while the cached text is null or empty.
                // "Contents" takes precedence, and "RC" is read only when "Contents" is absent.
                if (string.IsNullOrEmpty(bodyText))
                {
                    if (dictionary.HasName("Contents"))
                    {
                        PdfString stringObject = dictionary.GetValue("Contents") as PdfString;
                        if (stringObject != null)
                            bodyText = stringObject.ReadText();
                    }
                    else if (dictionary.HasName("RC"))
                    {
                        PdfString stringObject = dictionary.GetValue("RC") as PdfString;
                        if (stringObject != null)
                            bodyText = stringObject.ReadText();
                    }
                }
                return this.bodyText;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
                
                // Assigning the same text again leaves the dictionary untouched; any new non-null
                // value is stored as "Contents".
                if (bodyText != value)
                {
                    bodyText = value;
                    dictionary.SetText("Contents", bodyText);
                }
            }
        }

        /// <summary>
        /// Gets or sets value which defines presentational and annotation handling characteristics
        /// </summary>
        public PdfAnnotationFlags Flags
        {
            // Returns the cached field only and never reads "F". Flags that were present in a
            // supplied dictionary show as the default until they are assigned here.
            get
            {
                return flags;
            }
            set
            {
                if (flags != value)
                {
                    flags = value;
                    dictionary.SetInteger("F", (int)flags);
                }
            }
        }

        internal PdfDictionary Dictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                dictionary = value;
            }
        }

        //Methods

        internal void SetPage(PdfPageBase p)
        {
            // A null page clears the field but leaves any existing "P" reference in the
            // dictionary.
            page = p;
            if (page != null)
                dictionary.SetOrRemove("P", new PdfReference(page));
        }

        /// <summary>
        /// Unlike the Location setter, this writes no "Rect" entry. The new position reaches the
        /// dictionary only when Save runs.
        /// </summary>
        internal void SetLocation(PointF location)
        {
            rectangle.Location = location;
        }

        /// <summary>
        /// Unlike the Text setter, this always rewrites "Contents" and makes no null or equality
        /// check.
        /// </summary>
        internal virtual void ApplyText(string text)
        {
            bodyText = text;
            dictionary.SetOrRemove("Contents", new PdfString(text));
        }

        /// <summary>
        /// Like SetLocation, this changes only the field, and Save later writes the dictionary.
        /// </summary>
        internal void SetSize(SizeF size)
        {
            rectangle.Size = size;
        }

        /// <summary>
        /// Called from the constructors, so an override runs before the derived constructor body
        /// has run.
        /// </summary>
        protected virtual void Initialize() {
            dictionary.AddChanged(new ModifyEventHandle(HandleModification));
            dictionary.SetOrRemove("Subtype", new PdfName("Subtype"));
        }

        void HandleModification(object sender, DocumentEventArgs e) {
            Save();
        }
  
        protected virtual void Save() {
            RectangleF realRect = RectangleF.Empty;

            // The annotation kinds matched by their runtime type names are refused under the
            // PDF/A-1B and PDF/X-1a:2001 conformance levels. The check throws before any entry is
            // written.
            if (this.GetType().ToString().Contains("PdfNoteAnnotation") ||
                this.GetType().ToString().Contains("PdfCheckBoxWidgetAnnotation") ||
                this.GetType().ToString().Contains("PdfLoadedWidgetAnnotation") ||
                this.GetType().ToString().Contains("PdfPopupAnnotation"))
            {
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B ||
                    PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
                    throw new PdfConformanceException("The conformance level is not supported");
            }
            if (border != null)
                dictionary.SetProvider("BS", border);
            // The location is moved to the bottom edge, because PDF rectangles are anchored
            // bottom-left. For example, a rectangle of (10, 20, 100, 50) gives (10, 70, 100, 50).
            // When the section has no pages yet, the left and bottom margins are also taken off:
            // margins of 5 and 8 give (5, 62, 100, 50).
            if (Page != null)
            {
                PdfSection section = Page.Section;
                if (section.Pages.Count != 0)
                    realRect = new RectangleF(rectangle.X, rectangle.Bottom, rectangle.Width, rectangle.Height);
                else
                    realRect = new RectangleF(rectangle.X - section.PageSettings.Margins.Left, rectangle.Bottom -
                        section.PageSettings.Margins.Bottom, rectangle.Width, rectangle.Height);
            }
            else
                realRect = new RectangleF(rectangle.X, rectangle.Bottom, rectangle.Width, rectangle.Height);
            if (Page != null)
            {
                PdfSection s = Page.Section;
                // The section's page size is set to match a PdfPageWidget before PointToPdf uses
                // it for the conversion.
                if (Page is PdfPageWidget)
                    s.PageSettings.Size = Page.Size;
                // Converts GDI+ coordinates to PDF coordiantes
                realRect.Location = s.PointToPdf(Page, realRect.Location);
            }
            dictionary.SetOrRemove("Rect", PdfArray.FromRectangle(realRect)); // rectangle data of the annotation
        }

        #region IAutomaticFieldCollection Members

        /// <summary>
        /// Exposes the annotation's dictionary as the status holder for the automatic field
        /// collection.
        /// </summary>
        IStatusHolder IAutomaticFieldCollection.Element
        {
            get
            {
                return dictionary;
            }
        }

        #endregion
    }
}
