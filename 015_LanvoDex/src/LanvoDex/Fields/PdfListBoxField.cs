/*
 * A list box form field that keeps a multiple-selection setting in step with its field flags and
 * renders its items. Draw either builds a fresh appearance from the field's brushes, border and
 * font, or stamps the stored normal appearance, depending on whether the widget has an MK
 * dictionary. DrawAppearance paints the same item list into a template supplied by the caller.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Fields
{
	/// <summary>
	/// Represents a list box field of a PDF form.
	/// </summary>
	public class PdfListBoxField : PdfListField
	{
		#region Fields
		// value of flag defining whether the list box field has multiple selection or no
		private bool multiSelect;

#endregion

		public PdfListBoxField(PdfPageBase page, System.String name)
			: base(page,name)
		{
		}

		#region properties

		/// <summary>
		/// Gets or sets a value indicating whether the list box
		/// field has multiple selection.
		/// </summary>
		public bool MultiSelect
		{
			get
			{
				return multiSelect;
			}
			set
			{
				// The flag bit is changed only when the setting actually toggles, so repeated
				// assignments of the same value leave Flags untouched.
				if (multiSelect != value)
				{
					multiSelect = value;
					if (value)
					{
						Flags |= FieldFlags.MultiSelect;
					}
					else
					{
						Flags -= FieldFlags.MultiSelect;
					}
				}
			}
		}

		#endregion

		#region method

		internal override void Draw()
		{
			base.Draw();
			// With no MK dictionary the appearance is built here from the field's own paint
			// properties.
			if (this.Widget.MKDictionary == null)
			{
				RectangleF bounds = this.Bounds;
				// The template has its own coordinate space starting at the origin; the real
				// position is applied when the template is placed on the canvas.
				bounds.Location = PointF.Empty;
				PdfFontBase font = this.Font;
				if (font == null)
				{
					font = PdfNewDocument.DefaultFont;
				}
				FieldPaintContext paintContext = new FieldPaintContext(bounds, this.BackBrush, this.ForeBrush,
					this.BorderPen, this.BorderStyle, this.BorderWidth, this.ShadowBrush, this.RotationAngle);
				PdfTemplate template = new PdfTemplate(bounds.Size);
				// The selection is passed as a one-element array holding SelectedIndex.
				FieldAppearanceRenderer.DrawListItems(template.Graphics, paintContext, this.Items, new int[] { this.SelectedIndex }, font, StringFormat);
				this.Page.Canvas.DrawTemplate(template, this.Bounds.Location, bounds.Size);
			}
			else
			{
				// Otherwise the existing normal appearance is drawn at the field's location.
				this.Page.Canvas.DrawTemplate(this.Appearance.Normal, this.Location);
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		protected override void DrawAppearance(PdfTemplate template)
		{
			base.DrawAppearance(template);

			FieldPaintContext paintContext = new FieldPaintContext(new RectangleF(PointF.Empty, Size),
				 BackBrush, ForeBrush, BorderPen, BorderStyle, BorderWidth, ShadowBrush, RotationAngle);
			PdfFontBase font = this.Font;
			if (font == null)
			{
				// This fallback is Times Roman 12, whereas Draw falls back to the document default
				// font.
				font = new PdfFont(PdfFontFamily.TimesRoman, 12);
			}
			FieldAppearanceRenderer.DrawListItems(template.Graphics, paintContext, this.Items, new int[] { this.SelectedIndex }, font, StringFormat);
		}

		#endregion
	}
}
