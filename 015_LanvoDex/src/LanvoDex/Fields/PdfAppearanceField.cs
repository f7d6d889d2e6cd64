using System;

using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Graphics;

namespace LanvoDex.Fields
{
	public abstract class PdfAppearanceField : PdfStyledField
	{
		#region 构造函数

		protected PdfAppearanceField()
		{
		}

		protected PdfAppearanceField(PdfPageBase page, string name)
			:base(page, name)
		{
			Widget.NormalStateChanged += new EventHandler(Widget_NormalStateChanged);
		}

		#endregion

		/// <summary>
		/// Handles NormalStateChanged event of the annotation widget.
		/// </summary>
		/// <param name="sender">Event raiser.</param>
		/// <param name="e">Event arguments.</param>
		void Widget_NormalStateChanged(object sender, EventArgs e)
		{
			if (Form != null && Form.NeedAppearances && Widget.AppearanceState == null)
			{
				// We should draw "Normal" appearance.
				DrawAppearance(Widget.AppearanceDictionary.Normal);
			}
		}

		#region Updating
		/// <summary>
		/// Gets appearance dictionary associated with this annotation.
		/// </summary>
		public PdfAppearance Appearance
		{
			get
			{
				return Widget.AppearanceDictionary;
			}
		}

		#endregion

		#region PdfField Overrides
		internal override void Save()
		{
			base.Save();
		}

		internal override void Draw()
		{
			base.Draw();
		}

		#endregion

		#region Provided Methods

        /// <summary>
        /// Draw field appearance using provided visual template.
        /// </summary>
        /// <param name="template">Template to draw field appearance.</param>
        protected virtual void DrawAppearance(PdfTemplate template)
        {
        }

		#endregion
	}
}
