using System;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;

using System.Drawing;

namespace LanvoDex.Fields
{
	/// <summary>
	/// This class helps you to create interactive check box field in your Pdf.
	/// </summary>
	public class PdfCheckBoxField : PdfCheckFieldBase
	{
		#region Fields

		private String m_exportValue = String.Empty;
		private bool m_isOff = false;
		private bool m_checked = false;

		#endregion

		#region 构造函数
		
		/// <summary>
		/// Initializes a new instance of the PdfCheckBoxField.
		/// </summary>
		/// <param name="page">Accosiated page.</param>
		/// <param name="name">Name of the field.</param>
        public PdfCheckBoxField(PdfPageBase page, string name)
			:base(page, name)
		{
		}

		#endregion

		#region 属性

		/// <summary>
		/// Gets or sets value indicating whether the check box field is checked.
		/// </summary>
		public bool Checked
		{
			get
			{
				return m_checked;
			}
			set
			{
				if (value != m_checked) 
				{
					m_checked = value;

					if (!m_checked) 
					{
						Dictionary.Remove(PdfDictionary.Off);
					}
					else 
					{
						Dictionary.SetName(PdfDictionary.On, m_exportValue);
					}
				}
			}
		}

		#endregion

		#region PdfCheckFieldBase members

		/// <summary>
		/// Save field to the AfField.
		/// </summary>
		internal override void Save()
		{
			base.Save();
			if (Form != null && !Form.NeedAppearances)
			{
				if (Checked)
				{
					Widget.SetAppearanceDictionaryState(PdfAnnotationStates.On);
				}
				else
				{
					Widget.SetAppearanceDictionaryState(PdfAnnotationStates.Off);
				}
			}
		}

		/// <summary>
		/// Draws field using the graphics provided.
		/// </summary>
		internal override void Draw()
		{
			base.Draw();

            FieldPaintContext field = new FieldPaintContext(Bounds, BackBrush, ForeBrush, BorderPen, BorderStyle, BorderWidth, ShadowBrush, RotationAngle);
            PdfCheckFieldState state = PdfCheckFieldState.Unchecked;

            if (this.Checked)
            {
                state = PdfCheckFieldState.Checked;
            }

			FieldAppearanceRenderer.DrawCheckField(Page.Canvas, field, StyleToString(Style), state);
		}

		#endregion

		#region PdfStyledField implementation

		/// <summary>
		/// Creates appearance for enabled and disabled states.
		/// </summary>
		protected override void DrawAppearance()
		{
			base.DrawAppearance();
            FieldPaintContext field = new FieldPaintContext(new System.Drawing.RectangleF(PointF.Empty, Size), BackBrush, ForeBrush, BorderPen, BorderStyle, BorderWidth, ShadowBrush, RotationAngle);
            PdfTemplate template = Widget.ExtendedAppearance.Normal.On;
            FieldAppearanceRenderer.DrawCheckField(template.Graphics, field, StyleToString(Style), PdfCheckFieldState.Checked);
			template = Widget.ExtendedAppearance.Normal.Off;
            FieldAppearanceRenderer.DrawCheckField(template.Graphics, field, StyleToString(Style), PdfCheckFieldState.Unchecked);
            template = Widget.ExtendedAppearance.Pressed.On;
            FieldAppearanceRenderer.DrawCheckField(template.Graphics, field, StyleToString(Style), PdfCheckFieldState.PressedChecked);
            template = Widget.ExtendedAppearance.Pressed.Off;
            FieldAppearanceRenderer.DrawCheckField(template.Graphics, field, StyleToString(Style), PdfCheckFieldState.PressedUnchecked);
		}

		#endregion
	}
}
