using System;
using System.Drawing;
using LanvoDex.Annotations.Appearance;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents annotation displaying a pop-up window containing text
    /// of a markup annotation in a PDF document
    /// </summary>
    public class PdfPopupAnnotation:PdfAnnotation
    {
        #region consturctors
        /// <summary>
        /// Default constructor
        /// </summary>
        public PdfPopupAnnotation()
        {
        }
        /// <summary>
        /// Constructs an instance of <see cref="PdfPopupAnnotation"/> class.
        /// </summary>
        /// <param name="rectangle">Rectangular bound of the annotation.</param>
        public PdfPopupAnnotation(RectangleF rectangle) : base(rectangle) { }

        /// <summary>
        /// Constructs an instance of <see cref="PdfPopupAnnotation"/> class.
        /// </summary>
        /// <param name="rectangle">Rectangular bound of the annotation.</param>
        /// <param name="text">Value of the popup text.</param>
        public PdfPopupAnnotation(RectangleF rectangle, string text) : base(rectangle) {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            Text = text;
        }
        #endregion

        #region ivars
        private bool open = false;
        private bool[] flags;
        private long status;
        private long mktag;
        private float[] color;
        private PdfPopupIcon icon;
        private PdfAppearance appearance;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets value, indicating the icon to be used in displaying the annotation.
        /// </summary>                                                                                  
        public PdfPopupIcon Icon
        {
            get{return icon;}
            set{
                if(icon != value)
                {
                    icon = value;
                    Dictionary.SetNameValue(PdfName.Name.Value, icon.ToString());
                }
            }
        }

        /// <summary>
        /// A flag specifying whether the annotation should initially be displayed open.
        /// Default value is false.
        /// </summary>
        public bool Open
        {
            get
            {
                return open;
            }
            set
            {
                if (open != value)
                {
                    open = value;
                    Dictionary.SetBoolean(PdfName.Open.Value, open);
                }
            }
        }
        /// <summary>
        /// Gets appearance instance for current annotation
        /// </summary>
        public PdfAppearance Appearance
        {
            get 
            {
                if (appearance == null)
                {
                    appearance = new PdfAppearance(this);
                }
                return appearance;
            }
            set
            {
                if ((object)appearance != (object)value)
                {
                    appearance = value;
                }
            }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the instance of the <see cref="PdfPopupAnnotation"/> class. 
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            Dictionary.PutEntry(PdfName.Subtype.Value, new PdfName(PdfName.Popup.Value));
        }
        /// <summary>
        /// Saves the annotation to the Dictionary.
        /// </summary>
        protected override void Save()
        {
            base.Save();
            if (appearance != null)
            {
                if (appearance.Normal != null)
                {
                    Dictionary.PutEntryOrRemove(PdfName.AP.Value, appearance);
                }
            }
        }

        #endregion

    }
}
