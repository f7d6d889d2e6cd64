/*
 * Wraps a PDF annotation dictionary so callers can read and change its properties through typed
 * members. PdfStyledAnnotationWidget's getters read the dictionary, through the cross table where
 * an entry may be indirect, on each call, and its setters write back and mark the widget Changed.
 * Bounds converts between the stored bottom-up rectangle and a top-down one, and Location and Size
 * both go through it. PdfSoundAnnotationWidget adds the sound, file name and icon, and its
 * constructor writes the embedded stream's bytes to a file when the file specification carries a
 * path.
 */
namespace LanvoDex.Annotations
{
    using LanvoDex;
    using LanvoDex.Annotations.Appearance;
    using LanvoDex.Graphics;
    using System.Drawing;
    using LanvoDex.General;
    using System;

    /// <summary>
    /// Adds typed access to color, text, bounds, border and flags on top of PdfAnnotationWidget,
    /// reading each value from the annotation dictionary rather than from cached fields.
    /// </summary>
    public class PdfStyledAnnotationWidget : PdfAnnotationWidget
    {
        private bool m_isContainsQuadPoints = false;
        private PdfSound m_sound;
        private string m_name;
        private PdfDictionary m_dictionary;
        private bool m_isContainsBounds = false;
        private PdfCrossTable m_crossTable;
        /// <summary>
        /// Fallback for GetColor, used only when the dictionary has no entry keyed by
        /// PdfDictionary.C; set through the Color setter.
        /// </summary>
        private PdfRGBColor m_color;
        private string m_text;

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public new PdfRGBColor Color
        {
            get
            {
                // Reads the color from the dictionary each time, so a value written through the
                // base class is seen here too.
                return GetColor();
            }
            set
            {
                // Writes to both the base property and the local fallback, so GetColor still
                // returns this color when the dictionary lacks the C entry.
                base.Color = value;
                this.m_color = value;
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public new string Text
        {
            get
            {
                return GetText();
            }
            set
            {
                base.Text = value;
                this.m_text = value;
            }
        }

        /// <summary>
        /// Gets or sets the bounds.
        /// </summary>
        /// <value>
        /// The bounds.
        /// </value>
        public RectangleF Bounds
        {
            get
            {
                // The stored rectangle uses a bottom-left origin; the code below flips Y so the
                // result is measured from the page top.
                RectangleF resultLocation = GetBounds(this.Dictionary, this.CrossTable);
                if (this.PageWidget != null)
                {
                    SizeF pageSize = this.PageWidget.Size;
                    // Example: page height 792 and stored Y 100, height 50 give 792 - (100 + 50) =
                    // 642.
                    resultLocation.Y = pageSize.Height - (resultLocation.Y + resultLocation.Height);
                }
                else
                {
                    // With no page to measure against, Y is shifted by the height instead, so the
                    // value is not comparable with the page-based case.
                    resultLocation.Y += resultLocation.Height;
                }
                return resultLocation;
            }
            set
            {
                // RectangleF.Empty is rejected, so a zero rectangle at the origin cannot be
                // written.
                if (value == RectangleF.Empty)
                    throw new ArgumentNullException("value");

                // Requires PageWidget to be set; the page height is needed to convert back to
                // bottom-up coordinates.
                SizeF pageSize = this.PageWidget.Size;
                float pageHeight = pageSize.Height;

                // Array order is left, bottom, right, top. Example: height 792 and value (10, 642,
                // 40, 50) give [10, 100, 50, 150], the inverse of the getter.
                NumericPrimitive[] rectArray = new NumericPrimitive[4];
                rectArray[0] = new NumericPrimitive(value.X);
                rectArray[1] = new NumericPrimitive(pageHeight - (value.Y + value.Height));
                rectArray[2] = new NumericPrimitive(value.X + value.Width);
                rectArray[3] = new NumericPrimitive(pageHeight - value.Y);
                PdfDictionary rect = Dictionary;

                // If this dictionary has no Rect entry, the rectangle is written to the parent
                // dictionary instead.
                if (!rect.HasName(PdfDictionary.Rect))
                {
                    rect = GetParent(Dictionary, CrossTable);
                }

                rect.SetArray(PdfDictionary.Rect, rectArray);
                // Changed is set so the modification is picked up later; the base Border setter is
                // relied on for the dictionary write.
                this.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets the border.
        /// </summary>
        /// <value>
        /// The border.
        /// </value>
        public new PdfAnnotationBorder Border
        {
            get
            {
                // Returns null when the dictionary has no Border entry.
                return GetBorder();
            }
            set
            {
                base.Border = value;
                this.Changed = true;
            }
        }

        /// <summary>
        /// Gets the annotation icon location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public PointF Location
        {
            get
            {
                return this.Bounds.Location;
            }
            set
            {
                // Reads the current Bounds for the size, then writes a whole new rectangle, so
                // this needs the same page as the Bounds setter.
                this.Bounds = new RectangleF(value, this.Bounds.Size);
            }
        }
        /// <summary>
        /// Gets the size of the annotation icon.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public SizeF Size
        {
            get
            {
                return this.Bounds.Size;
            }
            set
            {
                // Keeps the current location and replaces only the size, again by a full round
                // trip through Bounds.
                this.Bounds = new RectangleF(this.Bounds.Location, value);
            }
        }
        /// <summary>
        /// Gets or sets the annotation flags.
        /// </summary>
        /// <value>
        /// The annotation flags.
        /// </value>
        public PdfAnnotationFlags AnnotationFlags
        {
            get
            {
                // Defaults to PdfAnnotationFlags.Default when the F entry is missing.
                return GetAnnotationFlags();
            }
            set
            {
                // The Flags setter on the base class does the write; Changed marks the widget as
                // modified.
                this.Flags = value;
                this.Changed = true;
            }
        }

        #region private members

        private string GetText()
        {
            string result = null;

            // The entry is cast to PdfString without a check, so it must hold a string when
            // present.
            if (Dictionary.HasName(PdfDictionary.V))
            {
                PdfString text = Dictionary.GetItem(PdfDictionary.V) as PdfString;
                result = text.ReadText().ToString();
                // Leading and trailing slashes are removed, e.g. "/Yes/" becomes "Yes".
                result = result.Trim('/');
                return result;
            }
            // Without the V entry, the result is the text of the PdfDictionary.V key constant, not
            // null.
            result = PdfDictionary.V;

            return result;
        }

        private RectangleF GetBounds(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            PdfArray rect = null;

            // When the dictionary has a Rect entry, the rectangle is read from the parent
            // dictionary's Rect entry, resolved through the cross table in case it is an indirect
            // object.
            if (dictionary.HasName(PdfDictionary.Rect))
            {
                PdfDictionary parent = GetParent(dictionary, crossTable);
                if (parent.HasName(PdfDictionary.Rect))
                {
                    rect = crossTable.ResolveReference(parent.GetItem(PdfDictionary.Rect)) as PdfArray;
                }
            }
            else if (dictionary.HasName(PdfDictionary.Rect))
            {
                rect = crossTable.ResolveReference(dictionary.GetItem(PdfDictionary.Rect)) as PdfArray;
            }

            // Converts the four array numbers to a RectangleF still in the stored bottom-up
            // coordinates; Bounds does the flip.
            RectangleF result = rect.ToRectangle();

            return result;
        }

        private PdfAnnotationBorder GetBorder()
        {
            PdfAnnotationBorder border;
            if (Dictionary.HasName(PdfDictionary.Border))
            {
                PdfArray borderValue = Dictionary.GetItem(PdfDictionary.Border) as PdfArray;
                // Array positions 0, 1 and 2 are read as horizontal radius, vertical radius and
                // width, and each must be a NumericPrimitive.
                float borderWithValue = (borderValue.GetItem(0) as NumericPrimitive).Priority();
                float borderHeightValue = (borderValue.GetItem(1) as NumericPrimitive).Priority();
                float borderWValue = (borderValue.GetItem(2) as NumericPrimitive).Priority();
                border = new PdfAnnotationBorder(borderWithValue, borderHeightValue, borderWValue);
                // The properties are assigned again after the constructor call so the border holds
                // exactly the three read values.
                border.Width = borderWValue;
                border.HorizontalRadius = borderWithValue;
                border.VerticalRadius = borderHeightValue;


                return border;
            }

            return null;
        }

        private PdfRGBColor GetColor()
        {
            // Colors are always returned as RGB; the fallback color is converted to RGB components
            // so both branches yield a component array.
            PdfColorSpace colorSpace = PdfColorSpace.RGB;
            PdfArray cArray = null;
            if (!Dictionary.HasName(PdfDictionary.C))
            {
                cArray = this.m_color.ToComponentsIn(colorSpace);
            }
            else
            {
                cArray = Dictionary.GetItem(PdfDictionary.C) as PdfArray;
            }

            // Only the first three components are read, so the array must hold at least three
            // numbers.
            float red = (cArray.GetItem(0) as NumericPrimitive).Priority();
            float green = (cArray.GetItem(1) as NumericPrimitive).Priority();
            float blue = (cArray.GetItem(2) as NumericPrimitive).Priority();

            PdfRGBColor result = new PdfRGBColor(red, green, blue);

            return result;
        }

        private PdfNewPage GetPage()
        {
            // A page already attached to the widget is used first; the lookup below runs only when
            // there is none.
            PdfPageBase page = PageWidget;
            if (page != null)
            {
                return page as PdfNewPage;
            }

            LoadedPdfDocument document = CrossTable.Document() as LoadedPdfDocument;
            // The P entry is looked for on the parent dictionary, or on the annotation's own
            // dictionary when there is no parent.
            PdfDictionary pageDict = GetParent(Dictionary, CrossTable);
            if (pageDict == null)
            {
                pageDict = Dictionary;
            }

            if (pageDict.HasName(PdfDictionary.P))
            {
                PdfDictionary pageDictionary = CrossTable.ResolveReference(pageDict.GetItem(PdfDictionary.P)) as PdfDictionary;
                if (pageDictionary != null)
                {
                    // The page dictionary is resolved and mapped to a loaded page object.
                    page = document.Pages.GetPage(pageDictionary);
                }
            }
            else
            {
                // Without a P entry, every page's annotation array is scanned for an item whose
                // IsFlagged() result equals this dictionary's cross-table reference; the first
                // match wins.
                OptionalContentMembership annotationReference = CrossTable.GetReference(pageDict);
                foreach (LanvoDex.PdfPageWidget pageWidget in document.Pages)
                {
                    PdfArray annotations = pageWidget.GetAnnotations();
                    if (annotations != null)
                    {
                        for (int i = 0; i < annotations.GetCount(); i++)
                        {
                            PdfReference pRef = annotations.GetItem(i) as PdfReference;
                            if (pRef.IsFlagged() == annotationReference)
                            {
                                page = pageWidget;
                                return page as PdfNewPage;
                            }
                        }
                    }
                }
            }

            // The page is returned as PdfNewPage, which yields null if the found page is of
            // another type or nothing matched.
            return page as PdfNewPage;
        }

        private PdfAnnotationFlags GetAnnotationFlags()
        {
            PdfAnnotationFlags result;

            if (Dictionary.HasName(PdfDictionary.F))
            {
                // Dereference resolves an indirect entry through the cross table; the number is
                // cast straight to the flags enum, so combined bits are kept.
                NumericPrimitive annotationFlagsNumber = PdfAnnotationWidget.Dereference(Dictionary, m_crossTable, PdfDictionary.F, false) as NumericPrimitive;
                result = (PdfAnnotationFlags)annotationFlagsNumber.IntValue();
            }
            else
            {
                result = PdfAnnotationFlags.Default;
            }

            return result;
        }

        #endregion

        internal PdfStyledAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable)
        {
            // Kept in this class's own private fields; m_crossTable is what GetAnnotationFlags
            // uses.
            this.m_dictionary = dictionary;
            this.m_crossTable = crossTable;
        }
    }
    /// <summary>
    /// Provides methods and properties to work with sound annotations.
    /// </summary>
    public class PdfSoundAnnotationWidget : PdfStyledAnnotationWidget
    {
        #region Fields

        /// <summary>
        /// Separate from the base class's private m_crossTable; set only by this class's
        /// constructor and used by GetFileName and GetSound.
        /// </summary>
        private PdfCrossTable m_crossTable;
        private int[] m_borders;
        private PdfSound m_sound;
        private PdfDictionary m_parentDictionary;
        private float m_opacity;
        private PdfSoundIcon m_icon;
        private PdfAppearance m_appearance;
        #endregion

        #region Properties
        public PdfSound Sound
        {
            get
            {
                return GetSound();
            }
            // Replaces the entry keyed by PdfDictionary.Sound with a new reference to the given
            // sound and marks the dictionary modified.
            set
            {
                this.m_sound = value;
                Dictionary.RemoveName(PdfDictionary.Sound);
                PdfReference sound = new PdfReference(this.m_sound);
                Dictionary.SetOrRemove(PdfDictionary.Sound, sound);
                Dictionary.Modify();
            }
        }

        public string FileName
        {
            get
            {
                return GetFileName();
            }
        }

        public PdfSoundIcon Icon
        {
            get
            {
                return GetSoundIcon();
            }
            set
            {
                m_icon = value;
                // Stores the enum's ToString text as a name, which GetIcon later maps back through
                // the PdfDictionary.Mic and PdfDictionary.Speaker constants.
                Dictionary.SetName(PdfDictionary.Name, m_icon.ToString());
            }
        }

        #endregion

        #region Methods

        private string GetFileName()
        {
            string result;
            if (Dictionary.HasName(PdfDictionary.F))
            {
                // The F entry is resolved to a dictionary whose own F entry holds the path string;
                // an empty string is returned when the annotation has no F entry.
                PdfDictionary returnValue = m_crossTable.ResolveReference(Dictionary.GetItem(PdfDictionary.F)) as PdfDictionary;
                PdfString name = returnValue.GetItem(PdfDictionary.F) as PdfString;

                result = name.ReadText().ToString();
            }
            else
            {
                result = String.Empty;
            }

            return result;
        }

        private PdfSoundIcon GetSoundIcon()
        {
            PdfSoundIcon icon;
            // A missing Name entry defaults to the Mic icon.
            if (Dictionary.HasName(PdfDictionary.Name))
            {
                PdfName nameValue = Dictionary.GetItem(PdfDictionary.Name) as PdfName;
                icon = GetIcon(nameValue.EncodedValue().ToString());
            }
            else
            {
                icon = PdfSoundIcon.Mic;
            }
            return icon;
        }

        private PdfSoundIcon GetIcon(string soundIcon)
        {
            PdfSoundIcon icon;
            switch(soundIcon)
            {
                // Any name other than the Speaker constant, including unknown ones, maps to Mic.
                case PdfDictionary.Mic:
                    {
                        icon = PdfSoundIcon.Mic;
                        break;
                    }

                case PdfDictionary.Speaker:
                    {
                        icon = PdfSoundIcon.Speaker;
                        break;
                    }
                default:
				{
                    icon = PdfSoundIcon.Mic;
                    break;
                }
              }
            return icon;
        }

        private PdfSound GetSound()
        {
            string path = GetFileName();
            // A PdfSound is always built from the file name, even an empty one, and returned
            // unchanged when there is no F entry.
            PdfSound result = new PdfSound(path);

            if (!Dictionary.HasName(PdfDictionary.F))
            {
                return result;
            }

            // The resolved dictionary supplies the sound's bit depth, rate, channels and encoding,
            // each set only when its entry test passes.
            PdfDictionary returnValue = m_crossTable.ResolveReference(Dictionary.GetItem(PdfDictionary.F)) as PdfDictionary;

            if (returnValue.HasName(PdfDictionary.F))
            {
                result.Bits = (returnValue.GetItem(PdfDictionary.F) as NumericPrimitive).IntValue();
            }

            if (returnValue.HasName(PdfDictionary.F))
            {
                result.Rate = (returnValue.GetItem(PdfDictionary.F) as NumericPrimitive).IntValue();
            }

            if (returnValue.HasName(PdfDictionary.F))
            {
                int channelsValue = (returnValue.GetItem(PdfDictionary.F) as NumericPrimitive).IntValue();
                // Only a count of exactly 1 gives Mono; any other value, such as 2 or 0, gives
                // Stereo.
                if (channelsValue == 1)
                {
                    result.Channels = PdfSoundChannels.Mono;
                }
                else
                {
                    result.Channels = PdfSoundChannels.Stereo;
                }
            }

            if (returnValue.HasName(PdfDictionary.F))
            {
                PdfName encodingName = returnValue.GetItem(PdfDictionary.F) as PdfName;
                // The name's encoded text is mapped to an encoding, with Raw for unmatched names.
                result.Encoding = GetSoundEncoding(encodingName.EncodedValue().ToString());
            }

            return result;
        }

        #region Private Members

        /// <summary>
        /// Reads the sound encoding.
        /// </summary>
        /// <param name="encodingName">Encoding name.</param>
        private PdfSoundEncoding GetSoundEncoding(string encodingName)
        {
            PdfSoundEncoding encoding;
            // Signed, MuLaw and ALaw names map to their matching values; every other name falls
            // back to Raw.
            switch (encodingName)
            {
                case PdfDictionary.Signed:
                    {
                        encoding = PdfSoundEncoding.Signed;
                        break;
                    }
                case PdfDictionary.MuLaw:
                    {
                        encoding = PdfSoundEncoding.MuLaw;
                        break;
                    }
                case PdfDictionary.ALaw:
                    {
                        encoding = PdfSoundEncoding.ALaw;
                        break;
                    }
                default:
                    {
                        encoding = PdfSoundEncoding.Raw;
                        break;
                    }
            }
            return encoding;
        }
        #endregion
        #endregion

        #region Constructors
        internal PdfSoundAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable, RectangleF bounds) : base(dictionary, crossTable)
        {
            // Resolves the F entry to the file specification dictionary and reads its path string;
            // both must resolve to the expected types.
            PdfDictionary fileDictionary = PdfCrossTable.UnwrapReference(dictionary.GetItem(PdfDictionary.F)) as PdfDictionary;
            PdfString path = PdfCrossTable.UnwrapReference(fileDictionary.GetItem(PdfDictionary.F)) as PdfString;
            if (path != null)
            {
                string sourcePath = path.ReadText();
                // The F entry must be a direct PdfReference here; otherwise ArgumentNullException
                // is thrown.
                PdfReference reference = dictionary.GetItem(PdfDictionary.F) as PdfReference;
                if (reference == null)
                {
                    throw new ArgumentNullException();
                }
                else
                {
                    ContentStream streamValue = reference.ResolvedObject as ContentStream;
                    // The resolved stream's data bytes are written out in full before the sound
                    // object is created.
                    byte[] data = streamValue.DataBytes();
                    string fileName = System.IO.Path.GetFileName(sourcePath);
                    // Only the file name part of the path is used, so the file is created in the
                    // process's current directory, and File.Create overwrites an existing file of
                    // that name.
                    System.IO.FileStream stream = System.IO.File.Create(fileName);
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                    m_parentDictionary = dictionary;
                    m_crossTable = crossTable;
                    // The sound keeps the full source path from the document, not the name of the
                    // file just written.
                    m_sound = new PdfSound(sourcePath, true);
                }
            }
            else
            {
                PdfReference reference = dictionary.GetItem(PdfDictionary.F) as PdfReference;
                if (reference == null)
                {
                    throw new ArgumentNullException();
                }
                m_parentDictionary = dictionary;
                m_crossTable = crossTable;
                // Without a path string, an empty PdfSound is used, but the F entry must still be
                // a PdfReference.
                m_sound = new PdfSound();
            }
           
        }
        
       #endregion
    }
}
