/*
 * Models a check box form field whose checked flag is kept in a private field and mirrored into
 * the field dictionary's AS entry. On save, the widget's appearance state is set to On or Off
 * unless the form asks viewers to build appearances. Draw paints the box straight onto the page
 * canvas, while DrawAppearance fills four templates: normal and pressed, each in an on and an off
 * state.
 */
using System.Collections.Generic;
using LanvoDex.Collections;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using LanvoDex.IO;
using LanvoDex.Actions;
using LanvoDex.Primitives;
using System.Drawing;
using LanvoDex.Graphics.Appearance;

namespace LanvoDex.Fields
{
	public class PdfCheckBoxField : PdfCheckFieldBase
	{
		#region Variables

		bool _checked;

		#endregion
		public PdfCheckBoxField(PdfPageBase page, string name)
			: base(page, name)
		{
		}
		#region Properties

		public bool Checked
		{
			get
			{
				return _checked;
			}
			set
			{
				// Returning early on an unchanged value leaves the dictionary untouched.
				if (_checked == value)
					return;

				_checked = value;

				// An unchecked box is expressed by removing AS rather than by storing Off.
				if (!_checked)
					Dictionary.Remove(PdfDictionary.AS);
				else
					Dictionary.SetNameAsString(PdfDictionary.AS, PdfName.On);
			}
		}
		#endregion
		#region Methods
		internal override void Save()
		{
			base.Save();
			if (this.Form != null && !this.Form.NeedAppearances)
			{
				Widget.SetAppearanceState(Checked ? PdfName.On : PdfName.Off);
			}
		}	
		internal override void Draw()
		{
			base.Draw();
			FieldAppearance style = new FieldAppearance(Bounds, BackBrush, ForeBrush, BorderPen, BorderStyle, BorderWidth, ShadowBrush, RotationAngle);

			PdfCheckFieldState state = Checked ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked;
			FormFieldRenderer.DrawCheckField(Page.Canvas, style, this.StyleToString(Style), state);
		}
		protected override void DrawAppearance()
		{
			base.DrawAppearance();

			// Templates have their own coordinate space, so the box starts at the origin with only
			// the field size, unlike Draw, which uses the page Bounds.
			FieldAppearance style = new FieldAppearance(new RectangleF(PointF.Empty, this.Size), BackBrush, ForeBrush, BorderPen, BorderStyle, BorderWidth, ShadowBrush, RotationAngle);
			PdfTemplate template = this.Widget.CreateAppearance().Normal.On;
			FormFieldRenderer.DrawCheckField(template.Graphics, style, this.StyleToString(Style), PdfCheckFieldState.Checked);

			template = this.Widget.CreateAppearance().Normal.Off;
			FormFieldRenderer.DrawCheckField(template.Graphics, style, this.StyleToString(Style), PdfCheckFieldState.Unchecked);

			template = this.Widget.CreateAppearance().Pressed.On;
			FormFieldRenderer.DrawCheckField(template.Graphics, style, this.StyleToString(Style), PdfCheckFieldState.PressedChecked);

			template = this.Widget.CreateAppearance().Pressed.Off;
			FormFieldRenderer.DrawCheckField(template.Graphics, style, this.StyleToString(Style), PdfCheckFieldState.PressedUnchecked);
		}
		#endregion
	}
}
