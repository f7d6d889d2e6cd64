using System;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Collections;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.Primitives;

namespace LanvoDex.Fields
{
	/// <summary>
	/// Represents an appearance field.
	/// </summary>
	public abstract class PdfAppearanceField : PdfStyledField
	{
		/// <summary>
		/// Initializes an instance of field widget.
		/// </summary>
		protected PdfAppearanceField()
		{
		}

		/// <summary>
		/// Initializes an instance of a page field widget with a specified page and name. Creates a widget annotation on a specified page.
		/// </summary>
		/// <param name="page">The field page.</param>
		/// <param name="name">The field name.</param>
		protected PdfAppearanceField(PdfPageBase page, string name)
			: base(page, name)
		{
			this.Widget.AddBeforeSaveHandler(new EventHandler(Widget_BeforeSave));
		}

		private void Widget_BeforeSave(object sender, EventArgs e)
		{
			if (base.Form != null && this.Widget.PeekExtendedAppearance() == null)
			{
				DrawAppearance(this.Widget.GetAppearance().Normal);
			}
		}

		#region Properties
		/// <summary>
		/// Gets the appearance.
		/// </summary>
		public PdfAppearance Appearance
		{
			get
			{
				return this.Widget.GetAppearance();
			}
		}

		#endregion


		#region Methods

		internal override void Save()
		{
			
			base.Save();
		}
		internal override void Draw()
		{
			base.Draw();
		}

		protected virtual void DrawAppearance(PdfTemplate template)
		{

		}
		#endregion
	}
}
