/*
 * Builds a PDF push-button field whose caption, tooltip text, icons and icon layout are written
 * into the widget's appearance characteristics as properties are set. The appearance-related
 * setters have an order they depend on: HighlightMode must already be Push before the alternate
 * and rollover text or icons are set, and LayoutMode must be something other than TextOnly before
 * any icon is set or IconLayout is read. At draw time, Draw renders the caption onto the page
 * directly unless the widget has a parent, in which case the stored normal appearance is stamped
 * instead. Save adds a pressed appearance when the form needs one and writes the icon layout
 * entries last.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;
namespace LanvoDex.Fields
{
    public class PdfButtonField : PdfAppearanceField
    {
        private PdfButtonLayoutMode layoutMode;
        private string text = string.Empty;
        private string alternateText = string.Empty;
        private string rolloverText = string.Empty;
        private PdfButtonIconLayout iconLayout;
        private PdfImage icon;
        private PdfImage alternateIcon;
        private PdfImage rolloverIcon;
        /// <summary>
        /// Centers the text and sets the caption to the field name, so a button created as "OK"
        /// shows "OK" even though Text still returns an empty string until it is assigned.
        /// </summary>
        public PdfButtonField(PdfPageBase page, string name)
            : base(page, name)
        {
            this.StringFormat.Alignment = PdfTextAlignment.Center;
            this.Widget.GetAppearanceCharacteristics().Caption(name);
            this.Widget.SetTextAlignment(PdfTextAlignment.Center);
        }
        internal PdfButtonField()
        {
        }
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                // Null is rejected here, while the alternate and rollover text setters below pass
                // null through.
                if (value == null)
                {
                    throw new ArgumentNullException("Value");
                }
                // The caption is rewritten only when the text actually changes, so assigning the
                // same string again does nothing.
                if (this.text != value)
                {
                    this.text = value;
                    this.Widget.GetAppearanceCharacteristics().Caption(this.text);
                }
            }
        }
        public PdfButtonLayoutMode LayoutMode
        {
            get
            {
                return this.layoutMode;
            }
            set
            {
                this.layoutMode = value;
                this.Widget.GetAppearanceCharacteristics().BorderWidth((int)value);
                // Every assignment of a non-TextOnly mode replaces the icon layout with a fresh
                // one, so scaling or spacing set earlier through IconLayout is lost; for example,
                // setting Spaces and then assigning LayoutMode again brings Spaces back to
                // 0.5/0.5.
                if (this.layoutMode != PdfButtonLayoutMode.TextOnly)
                {
                    this.iconLayout = new PdfButtonIconLayout();
                }
                else
                {
                    this.iconLayout = null;
                }
            }
        }
        public string AlternateText
        {
            get
            {
                return this.alternateText;
            }
            set
            {
                // HighlightMode has to be set to Push before this setter is used, otherwise it
                // throws.
                if (base.HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("AlternateText can be specified only if highlight mode is push.");
                }
                this.alternateText = value;
                this.Widget.GetAppearanceCharacteristics().Title(this.alternateText);
            }
        }
        public string RolloverText
        {
            get
            {
                return this.rolloverText;
            }
            set
            {
                if (base.HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("RolloverText can be specified only if highlight mode is push.");
                }
                this.rolloverText = value;
                this.Widget.GetAppearanceCharacteristics().Tooltip(this.rolloverText);
            }
        }
        /// <summary>
        /// Has no setter: the layout object exists only while LayoutMode is not TextOnly, and its
        /// contents are written out by Save.
        /// </summary>
        public PdfButtonIconLayout IconLayout
        {
            get
            {
                if (this.layoutMode == PdfButtonLayoutMode.TextOnly)
                {
                    throw new ArgumentException("PdfButtonLayoutMode should be different from PdfButtonLayoutMode.TextOnly.");
                }
                return this.iconLayout;
            }
        }
        public PdfImage Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                if (this.layoutMode == PdfButtonLayoutMode.TextOnly)
                {
                    throw new ArgumentException("PdfButtonLayoutMode should be different from PdfButtonLayoutMode.TextOnly.");
                }
                // The first icon is drawn onto the existing normal template; replacing an icon
                // starts a new blank template of the field size, so the old image does not show
                // beneath the new one.
                if (this.icon != null)
                {
                    base.Appearance.Normal = new PdfTemplate(this.Size);
                }
                this.icon = value;
                // The image is stretched to the field bounds from the template origin, whatever
                // its own aspect ratio.
                base.Appearance.Normal.Graphics.DrawImage(this.icon, PointF.Empty, this.Bounds.Size);
                this.Widget.GetAppearanceCharacteristics().NormalAppearance(base.Appearance.Normal);
            }
        }
        public PdfImage AlternateIcon
        {
            get
            {
                return this.alternateIcon;
            }
            set
            {
                if (this.layoutMode == PdfButtonLayoutMode.TextOnly)
                {
                    throw new ArgumentException("PdfButtonLayoutMode should be different from PdfButtonLayoutMode.TextOnly.");
                }
                if (base.HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("AlternateIcon can be specified only if highlight mode is push.");
                }
                // Uses the same redraw rule as Icon: only a replacement gets a fresh pressed
                // template.
                if (this.alternateIcon != null)
                {
                    base.Appearance.Pressed = new PdfTemplate(this.Size);
                }
                this.alternateIcon = value;
                base.Appearance.Pressed.Graphics.DrawImage(this.alternateIcon, PointF.Empty, this.Bounds.Size);
                this.Widget.GetAppearanceCharacteristics().RolloverAppearance(base.Appearance.Pressed);
            }
        }
        public PdfImage RolloverIcon
        {
            get
            {
                return this.rolloverIcon;
            }
            set
            {
                if (this.layoutMode == PdfButtonLayoutMode.TextOnly)
                {
                    throw new ArgumentException("PdfButtonLayoutMode should be different from PdfButtonLayoutMode.TextOnly.");
                }
                if (base.HighlightMode != PdfHighlightMode.Push)
                {
                    throw new ArgumentException("RolloverIcon can be specified only if highlight mode is push.");
                }
                // Uses the same redraw rule as Icon: only a replacement gets a fresh hover
                // template.
                if (this.rolloverIcon != null)
                {
                    base.Appearance.MouseHover = new PdfTemplate(this.Size);
                }
                this.rolloverIcon = value;
                base.Appearance.MouseHover.Graphics.DrawImage(this.rolloverIcon, PointF.Empty, this.Bounds.Size);
                this.Widget.GetAppearanceCharacteristics().PressedAppearance(base.Appearance.MouseHover);
            }
        }
        /// <summary>
        /// Builds a named Print action and stores it under "PV" in the object that the first
        /// element of this field's "F" array points to. This requires an "F" entry that is an array
        /// whose first element is an indirect object entry; otherwise the as-casts yield null and
        /// the following call fails.
        /// </summary>
        public void AddPrintAction()
        {
            PdfObjectDictionary pdfDictionary = new PdfObjectDictionary();
            pdfDictionary.PutEntry("S", new PdfName("Named"));
            pdfDictionary.PutEntry("N", new PdfName("Print"));
            PdfArray2 pdfArray = this.Dictionary.GetItem("F") as PdfArray2;
            IndirectObjectEntry objectEntry = pdfArray.GetElement(0) as IndirectObjectEntry;
            PdfObjectDictionary pdfDictionary2 = objectEntry.GetOrCreateObject() as PdfObjectDictionary;
            pdfDictionary2.PutEntry("PV", pdfDictionary);
        }
        internal override void Draw()
        {
            base.Draw();
            PdfFontBase pdfFontBase = this.Font;
            // A widget with a parent has no own caption drawing here; the already prepared normal
            // appearance is placed at the field location instead.
            if (this.Widget.GetParent() != null)
            {
                base.Page.Canvas.DrawTemplate(base.Appearance.Normal, this.Location);
                return;
            }
            // The bounds are moved to the origin because the caption is drawn into a template
            // whose coordinates start at zero; the template is then placed at the real bounds
            // location on the page.
            RectangleF rectangleF = this.Bounds;
            rectangleF.Location = PointF.Empty;
            // Falls back to the document default font when no font is set, so the caption always
            // has a font to render with.
            if (pdfFontBase == null)
            {
                pdfFontBase = PdfNewDocument.DefaultFont;
            }
            FieldPaintContext paintContext = new FieldPaintContext(rectangleF, this.BackBrush, this.ForeBrush, this.BorderPen, this.BorderStyle, this.BorderWidth, this.ShadowBrush, this.RotationAngle);
            PdfTemplate pdfTemplate = new PdfTemplate(rectangleF.Size);
            FieldAppearanceRenderer.DrawCenteredText(pdfTemplate.Graphics, paintContext, this.Text, pdfFontBase, this.StringFormat);
            base.Page.Canvas.DrawTemplate(pdfTemplate, this.Bounds.Location, rectangleF.Size);
        }
        internal override void Save()
        {
            base.Save();
            // A pressed appearance is generated only when there is a form, the form does not ask
            // the viewer to build appearances, and no pressed template exists yet, so a template
            // supplied by an icon or earlier call is never overwritten.
            if (Form != null && !Form.NeedAppearances && this.Widget.GetAppearance().GetPressedTemplate() == null)
            {
                this.DrawPressedAppearance(this.Widget.GetAppearance().Pressed);
            }
            // An icon layout with no entries is not written, and because the layout dictionary
            // starts empty, this happens when none of its properties were ever set.
            if (this.layoutMode != PdfButtonLayoutMode.TextOnly && this.iconLayout != null && this.iconLayout.Dictionary.GetCount() != 0)
            {
                this.Widget.GetAppearanceCharacteristics().Properties().SetProperty("IF", this.iconLayout.Dictionary);
            }
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.PutEntry("FT", new PdfName("Btn"));
            // Gives push buttons a default background color, which callers can override after
            // construction.
            base.BackColor = new PdfRGBColor(255, 211, 211, 211);
            this.Flags |= FieldFlags.PushButton;
        }
        protected override void DrawAppearance(PdfTemplate template)
        {
            // The normal appearance draws the text centered in the field rectangle, while the
            // pressed appearance below goes through DrawFieldText instead.
            base.DrawAppearance(template);
            FieldPaintContext paintContext = new FieldPaintContext(new RectangleF(PointF.Empty, this.Size), this.BackBrush, this.ForeBrush, this.BorderPen, this.BorderStyle, this.BorderWidth, this.ShadowBrush, this.RotationAngle);
            FieldAppearanceRenderer.DrawCenteredText(template.Graphics, paintContext, this.Text, this.GetFont(), this.StringFormat);
        }
        protected void DrawPressedAppearance(PdfTemplate template)
        {
            FieldPaintContext paintContext = new FieldPaintContext(new RectangleF(PointF.Empty, this.Size), this.BackBrush, this.ForeBrush, this.BorderPen, this.BorderStyle, this.BorderWidth, this.ShadowBrush, this.RotationAngle);
            FieldAppearanceRenderer.DrawFieldText(template.Graphics, paintContext, this.Text, this.GetFont(), this.StringFormat);
        }
    }
}
