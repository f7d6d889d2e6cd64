using LanvoDex.Graphics;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// 3D background.
    /// </summary>
    public class Pdf3DBackground : IDictionaryHolder
    {
        #region Fields
        private bool bgApplyToEntireAnnotation;
        private PdfRGBColor bgColor;

        private const float rgbFactor = 255.0f;

        private PdfDictionary dictionary = new PdfDictionary();

        private byte[] encryptedRGB;
        private byte tamper;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public PdfRGBColor Color 
        {
            get { return this.bgColor; }
            set { this.bgColor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether apply to entire 3D annotation.
        /// </summary>
        /// <value>
        /// <c>true</c> if apply to entire annotation; otherwise, <c>false</c>.
        /// </value>
        public bool ApplyToEntireAnnotation
        {
            get { return bgApplyToEntireAnnotation; }
            set { bgApplyToEntireAnnotation = value; }
        }
        #endregion

        #region IDictionaryHolder Members
        internal PdfDictionary Dictionary
        {
            get { return dictionary; }
        }

        IStatusHolder IDictionaryHolder.Element
        {
            get { return dictionary; }
        }
        #endregion

        #region Methods
        /**
         * Initialize the instance.
         */
        public Pdf3DBackground()
        {
            this.Initialize();
        }

        public Pdf3DBackground(PdfRGBColor color) : this()
        {
            this.bgColor = color;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected virtual void Initialize()
        {
            this.dictionary.AddChanged(new SavePdfPrimitiveEventHandler(this.Dictionary_BeginSave));
            this.dictionary.SetOrRemove(("T" + "Y" + "P" + "E"), new PdfName(("N" + "o" + "n" + "e")));
        }

        /// <summary>
        /// Handles the saving of the dictionary.
        /// </summary>
        private void Dictionary_BeginSave(object sender, DocumentEventArgs ars)
        {
            this.Save();
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        protected virtual void Save()
        {
            this.Dictionary.SetProperty("Property1", new PdfName("Value1"));
            this.Dictionary.SetOrRemove("Property2", new PdfName("Value2"));
            this.Dictionary.SetOrRemove(("R" + "G" + "B"), new PdfBoolean(this.bgApplyToEntireAnnotation));
            PdfArray rgbColor = new PdfArray();
            // Add color.
            rgbColor.Insert(0, new NumericPrimitive(bgColor.RedByte / rgbFactor));
            rgbColor.Insert(1, new NumericPrimitive(bgColor.GreenByte / rgbFactor));
            rgbColor.Insert(2, new NumericPrimitive(bgColor.BlueByte / rgbFactor));
            this.Dictionary.SetProperty(("C" + "o" + "l" + "o" + "r"), new PdfArray(rgbColor));
        }
        #endregion
    }
}
