using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.Fields
{
    /// <summary>
    /// Represents a PDF button field.
    /// </summary>
    public class PdfButtonField : PdfAppearanceField
    {

        #region Fields

        // Text field.
        private string m_text = string.Empty;

        // Layout mode.
        private PdfButtonLayoutMode m_layoutMode;

        // Alternate text.
        private string m_alternateText = string.Empty;

        // Layout for the icons.
        private PdfButtonIconLayout m_layout;

        // Rollover text.
        private string m_rolloverText = string.Empty;

        // Button icon.
        private PdfImage m_icon;

        // Button alternate icon.
        private PdfImage m_alternateIcon;

        // Mouse hover button icon.
        private PdfImage m_mouseHoverIcon;

        #endregion

        #region Constructors

        public PdfButtonField(PdfPageBase page, string name) : base(page, name)
        {
            StringFormat.Alignment = PdfTextAlignment.Center;
            // Modify the widget annotation.
            Widget.GetMKDictionary().SetText(name);
            Widget.SetTextAlignment(PdfTextAlignment.Center);
        }

        internal PdfButtonField()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text of the button field.
        /// </summary>
        /// <exception cref="ArgumentNullException">The 'value' argument cannot be null.</exception>
        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (m_text != value)
                {
                    m_text = value;
                    Widget.GetMKDictionary().SetText(m_text);
                }
            }
        }

        /// <summary>
        /// Gets or sets the layout of the button field.
        /// </summary>
        public PdfButtonLayoutMode LayoutMode
        {
            get
            {
                return m_layoutMode;
            }
            set
            {
                m_layoutMode = value;
                Widget.GetMKDictionary().SetBackGroundIconCaptionPosition((int)value);
                if (m_layoutMode == PdfButtonLayoutMode.No)
                {
                    m_layout = null;
                }
                else
                {
                    m_layout = new PdfButtonIconLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the alternate text for the <see cref="PdfHighlightMode.Push"/>
        /// highlight mode.
        /// </summary>
        /// <exception cref="ArgumentException">Cannot set alternate text 
        /// because the highlight mode not <see cref="PdfHighlightMode.Push"/>.</exception>
        public string AlternateText
        {
            get
            {
                return m_alternateText;
            }
            set
            {
                if (HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("Cannot set the alternate text because HighlightMode is not Push.");
                }
                Widget.GetMKDictionary().SetAlternateText(m_alternateText = value);
            }
        }

        /// <summary>
        /// Gets or sets the rollover text for the <see cref="PdfHighlightMode.Push"/>
        /// highlight mode.
        /// </summary>
        /// <exception cref="ArgumentException">Cannot set rollover text
        /// because the highlight mode not <see cref="PdfHighlightMode.Push"/>.</exception>
        public string RolloverText
        {
            get
            {
                return m_rolloverText;
            }
            set
            {
                if (HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("Cannot set the rollover text because HighlightMode is not Push.");
                }
                // Modify the widget annotation.
                Widget.GetMKDictionary().SetRolloverText(m_rolloverText = value);
            }
        }

        /// <summary>
        /// Gets the icon layout.
        /// </summary>
        /// <exception cref="ArgumentException">Cannot get icon layout
        /// because the layout mode is not set.</exception>
        public PdfButtonIconLayout IconLayout
        {
            get
            {
                if (LayoutMode == PdfButtonLayoutMode.No)
                {
                    throw new ArgumentException("Cannot get icon layout because LayoutMode is not set.");
                }
                return m_layout;
            }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <exception cref="ArgumentException">Cannot set icon because
        /// the layout mode is not set.</exception>
        public PdfImage Icon
        {
            get
            {
                return m_icon;
            }
            set
            {
                if (LayoutMode == PdfButtonLayoutMode.No)
                {
                    throw new ArgumentException("Cannot get icon layout because LayoutMode is not set.");
                }
                if (m_icon != null)
                {
                    Appearance.Normal = new PdfTemplate(Size);
                }
                m_icon = value;
                Appearance.Normal.Graphics.DrawImage(m_icon, PointF.Empty, Bounds.Size);
                Widget.GetMKDictionary().SetButtonIcon(Appearance.Normal);
            }
        }

        /// <summary>
        /// Gets or sets the alternate icon.
        /// </summary>
        /// <exception cref="ArgumentException">Cannot set alternate icon because
        /// the <see cref="LayoutMode"/> is not set or the 
        /// the <see cref="HighlightMode"/> != <see cref="PdfHighlightMode.Push"/>.</exception>
        public PdfImage AlternateIcon
        {
            get
            {
                return m_alternateIcon;
            }
            set
            {
                if (LayoutMode == PdfButtonLayoutMode.No)
                {
                    throw new ArgumentException("Cannot get icon layout because LayoutMode is not set.");
                }
                if (HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("Cannot set this icon type 'Pressed' because HighlightMode is not 'Push'.");
                }
                if (m_alternateIcon != null)
                {
                    Appearance.Pressed = new PdfTemplate(Size);
                }
                m_alternateIcon = value;
                Appearance.Pressed.Graphics.DrawImage(m_alternateIcon, PointF.Empty, Bounds.Size);
                Widget.GetMKDictionary().SetButtonPressedIcon(Appearance.Pressed);
            }
        }

        /// <summary>
        /// Gets or sets the rollover icon.
        /// </summary>
        /// <exception cref="ArgumentException">Cannot set rollover icon because
        /// the <see cref="LayoutMode"/> is not set or the 
        /// the <see cref="HighlightMode"/> != <see cref="PdfHighlightMode.Push"/>.</exception>
        public PdfImage RolloverIcon
        {
            get
            {
                return m_mouseHoverIcon;
            }
            set
            {
                if (LayoutMode == PdfButtonLayoutMode.No)
                {
                    throw new ArgumentException("Cannot get icon layout because LayoutMode is not set.");
                }
                if (HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("Cannot set this icon type 'Normal' because HighlightMode is not 'Push'.");
                }
                if (m_mouseHoverIcon != null)
                {
                    Appearance.MouseHover = new PdfTemplate(Size);
                }
                m_mouseHoverIcon = value;
                Appearance.MouseHover.Graphics.DrawImage(m_mouseHoverIcon, PointF.Empty, Bounds.Size);
                Widget.GetMKDictionary().SetButtonRolloverIcon(Appearance.MouseHover);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds the 'print' action to the button.
        /// </summary>
        public void AddPrintAction()
        {
            PdfDictionary act = new PdfDictionary();
            act.SetOrRemove("Type", new PdfName("Action"));
            act.SetOrRemove("S", new PdfName("Print"));
            PdfArray kids = Dictionary.GetValue("Kids") as PdfArray;
            PdfReference kidReference = kids.GetElement(0) as PdfReference;
            PdfDictionary kid = kidReference.ResolvedObject as PdfDictionary;
            kid.SetOrRemove("A", act);
        }

        /// <summary>
        /// Draws the field.
        /// </summary>
        internal override void Draw()
        {
            base.Draw();

            // Drawning the appearance by template.
            if (Widget.GetAppearanceStream() == null)
            {
                RectangleF bounds = Bounds;
                bounds.Location = PointF.Empty;
                PdfFontBase oldFont = Font;
                if (oldFont == null)
                {
                    oldFont = PdfNewDocument.DefaultFont;
                }

                FieldAppearance data = new FieldAppearance(bounds, BackBrush, ForeBrush, BorderPen,
                    BorderStyle, BorderWidth, ShadowBrush, RotationAngle);

                PdfTemplate template = new PdfTemplate(bounds.Size);
                FormFieldRenderer.DrawFieldText(template.Graphics, data, Text, oldFont, StringFormat);
                Page.Canvas.DrawTemplate(template, Bounds.Location, bounds.Size);
            }
            else
            {
                Page.Canvas.DrawTemplate(Appearance.Normal, Location);
            }
        }

        /// <summary>
        /// Prepares the object to be saved.
        /// </summary>
        internal override void Save()
        {
            base.Save();

            if ((Form != null) && !Form.NeedAppearances)
            {
                // Draw the pressed appearance.
                if (Widget.GetAppearance().GetPressedTemplate() == null)
                {
                    DrawPressedAppearance(Widget.GetAppearance().Pressed);
                }
            }

            if (m_layoutMode != PdfButtonLayoutMode.No && m_layout != null && m_layout.Dictionary.ItemCount() != 0)
            {
                Widget.GetMKDictionary().GetDictionary().SetProperty("IF", m_layout.Dictionary);
            }
        }

        #endregion

        #region Protected methods

        protected override void Initialize()
        {
            base.Initialize();
            Dictionary.SetOrRemove("FT", new PdfName("Btn"));
            BackColor = new PdfRGBColor(255, 211, 211, 211);
            Flags |= FieldFlags.PushButton;
        }

        protected override void DrawAppearance(PdfTemplate template)
        {
            base.DrawAppearance(template);

            FieldAppearance data = new FieldAppearance(new RectangleF(PointF.Empty, Size),
                BackBrush, ForeBrush, BorderPen, BorderStyle, BorderWidth, ShadowBrush, RotationAngle);

            FormFieldRenderer.DrawFieldText(template.Graphics, data, Text, GetFont(), StringFormat);
        }

        protected void DrawPressedAppearance(PdfTemplate template)
        {
            FieldAppearance data = new FieldAppearance(new RectangleF(PointF.Empty, Size),
                BackBrush, ForeBrush, BorderPen, BorderStyle, BorderWidth, ShadowBrush, RotationAngle);

            FormFieldRenderer.DrawFieldTextBox(template.Graphics, data, Text, GetFont(), StringFormat);
        }

        #endregion

    }

    /// <summary>
    /// Represents a PDF button icon layout.
    /// </summary>
    public class PdfButtonIconLayout
    {
        #region Fields

        // Indicates the circumstances under which the icon will be scaled.
        private PdfButtonIconScaleReason m_layout;

        // Indicates the circumstances under which the icon will be scaled inside the annotation rectangle.
        private PdfButtonIconScaleMode m_mode = PdfButtonIconScaleMode.Proportional;

        // This entry specifies the fraction of leftover space to allocate at the left 
        //and bottom of the icon.
        private float[] m_space = new float[] { 0.5f, 0.5f };

        // Whether to fit the icon into the bounds.
        private bool m_fitBounds;

        // Icon dictionary.
        private PdfDictionary m_dict = new PdfDictionary();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the scale reason.
        /// </summary>
        public PdfButtonIconScaleReason ScaleReason
        {
            get
            {
                return m_layout;
            }
            set
            {
                m_layout = value;
                switch (m_layout)
                {
                    case PdfButtonIconScaleReason.IconIsBigger:
                        m_dict.SetProperty("SW", new PdfName("B"));
                        break;
                    case PdfButtonIconScaleReason.Always:
                        m_dict.SetProperty("SW", new PdfName("A"));
                        break;
                    case PdfButtonIconScaleReason.IconIsSmaller:
                        m_dict.SetProperty("SW", new PdfName("S"));
                        break;
                    case PdfButtonIconScaleReason.Never:
                        m_dict.SetProperty("SW", new PdfName("N"));
                        break;
                }
            }
        }

        /// <summary>
        ///  Gets or sets the space.
        /// </summary>
        /// <exception cref="ArgumentException">The 'value' argument must be 
        /// an array of length 2.</exception>
        public float[] Spaces
        {
            get
            {
                return m_space;
            }
            set
            {
                if (value == null || value.Length != 2)
                {
                    throw new ArgumentException("The value must an array which length is 2.");
                }
                value[0] = (value[0] < 0f) ? 0f : ((value[0] > 1f) ? 1f : value[0]);
                value[1] = (value[1] < 0f) ? 0f : ((value[1] > 1f) ? 1f : value[1]);
                m_space = value;
                m_dict.SetProperty("A", new PdfArray(m_space));
            }
        }

        /// <summary>
        /// Gets or sets whether to fit icon into boundes.
        /// </summary>
        public bool IsFitBounds
        {
            get
            {
                return m_fitBounds;
            }
            set
            {
                m_fitBounds = value;
                if (m_fitBounds)
                {
                    m_dict.SetProperty("FB", new PdfBoolean(true));
                }
                else
                {
                    m_dict.SetProperty("FB", new PdfBoolean(false));
                }
            }
        }

        /// <summary>
        /// Gets or sets the scale mode.
        /// </summary>
        public PdfButtonIconScaleMode ScaleMode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
                switch (m_mode)
                {
                    case PdfButtonIconScaleMode.Anamorphic:
                        m_dict.SetProperty("A", new PdfName("A"));
                        break;
                    case PdfButtonIconScaleMode.Proportional:
                        m_dict.SetProperty("S", new PdfName("P"));
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the dictionary.
        /// </summary>
        internal PdfDictionary Dictionary
        {
            get { return m_dict; }
        }

        #endregion

    }
}
