using System;
using LanvoDex.Graphics;
using System.Drawing;

namespace LanvoDex.Fields
{
    /// <summary>
    /// Represents a listbox field in the PDF document.
    /// </summary>
    public class PdfListBoxField : PdfListField
    {
        #region Variables

        private bool multiSelect = false;

		#endregion
		
		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfListBoxField"/>
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="name">The name.</param>
        public PdfListBoxField(PdfPageBase page, string name)
            : base(page,name)
        {

        }

		#endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether multiple items can be selected.
        /// </summary>
        /// <value><c>true</c> if multiple items can be selected;otherwise, <c>false</c>.</value>
        public bool MultiSelect
        {
            get
            {
                return multiSelect;
            }
            set
            {
                if (multiSelect != value)
                {
                    multiSelect = value;
                    if (!multiSelect)
                    {
                        Flags -= FieldFlags.MultiSelect;
                    }
                    else
                    {
                        Flags |= FieldFlags.MultiSelect;
                    }
                }
            }

        }

        #endregion

        #region Methods

        /// <summary>
        /// Draw the template of field.
        /// </summary>
        internal override void Draw()
        {
            base.Draw();
            PdfFontBase font = Font;
            if (this.Widget.GetAppearance() == null)
            {
                if (font == null)
                {
                    font = PdfNewDocument.DefaultFont;
                }

                RectangleF bounds = Bounds;
                bounds.Location = PointF.Empty;

                FieldAppearance border = new FieldAppearance(bounds,
                        this.BackBrush, this.ForeBrush, this.BorderPen, this.BorderStyle, this.BorderWidth,
                        this.ShadowBrush, this.RotationAngle);

                PdfTemplate template = new PdfTemplate(bounds.Size);
                FormFieldPainter.DrawListItems(template.Graphics, border, Items,
                        new int[] { this.SelectedIndex }, font, StringFormat);
                Page.Canvas.DrawTemplate(template, this.Bounds.Location, bounds.Size);

            }
            else
            {
                Page.Canvas.DrawTemplate(this.Appearance.Normal, this.Location);  
            }
        }

        /// <summary>
        /// Initialize all variable.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Draws the appearance.
        /// </summary>
        /// <param name="template">The template.</param>
        protected override void DrawAppearance(PdfTemplate template)
        {
            base.DrawAppearance(template);
            FieldAppearance border = new FieldAppearance(new RectangleF(PointF.Empty, this.Size),
                this.BackBrush, this.ForeBrush,
                this.BorderPen, this.BorderStyle, this.BorderWidth,
                this.ShadowBrush, this.RotationAngle);
            PdfFontBase font = Font;
            if (font == null)
                font = new PdfFont(PdfFontFamily.TimesRoman, 12);
            FormFieldPainter.DrawListItems(template.Graphics, border, Items,
                    new int[] { this.SelectedIndex }, font, StringFormat);
        }
		#endregion
    }
}
