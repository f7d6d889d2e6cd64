/*
 * Defines one row entry with text, an optional tag and image, and a Style that selects how Draw
 * paints it. ItemStrip sets Style from its hover and selection state and calls Draw with one
 * 20-pixel band per row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.Designer.Components
{
	internal enum ItemStyle
	{
		Normal,
		Pressed,
		Raised,
		Sunken
	}
	
 
	internal class StripItem
	{
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// Shallow copy: the clone shares the same Image bitmap and Tag object with the source.
		/// </summary>
		public StripItem Clone()
		{
			return (StripItem) base.MemberwiseClone();
		}

		public Bitmap Image
		{
			get { return image; }
			set { image = value; }
		}

		public ItemStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		#region Private Fields

		private string text;
		private Object tag;
		private Bitmap image;
		private ItemStyle style;
		
		#endregion

		#region Constructors

		/// <summary>
		/// Cuts the text at its first NUL character, so "Ab\0c" becomes "Ab". A NUL at position 0
		/// is kept, because only pos &gt; 0 truncates, and null text throws.
		/// </summary>
		public StripItem(string text)
		{
            int pos = text.IndexOf(new char());
            if (pos > 0)
            {
                this.text = text.Substring(0, pos);
            }
            else
            {
                this.text = text;
            }
		}
		
		public StripItem(string text, object tag) : this(text)
		{
			this.tag = tag;
		}

		public StripItem(string text, object tag, Bitmap bmp) 
			: this(text, tag)
		{
			// Stores its own copy of the bitmap, so the caller may dispose bmp afterwards.
			this.image = new Bitmap(bmp);
		}
		
		#endregion

		/// <summary>
		/// Raised and Sunken draw the border, then shrink bounds by one pixel per side and fill the
		/// inside, while Pressed and Normal draw on the full bounds. Images go at a fixed x of 0 or
		/// 1, not bounds.X, and text starts after bounds.X plus the image width.
		/// </summary>
		public virtual void Draw(Graphics g, Font font, Rectangle bounds)
		{
        	Brush brush;
        	int imageWidth = 0;

		    switch (style)
		    {
		        case ItemStyle.Raised:
		            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Sunken);
		            bounds.X += 1;
		            bounds.Y += 1;
		            bounds.Width -= 2;
		            bounds.Height -= 2;
		            // The brush is created on each paint and disposed in finally, so it is
		            // released even if FillRectangle throws.
		            brush = new SolidBrush(ControlPaint.Light(SystemColors.Control));
		            try
		            {
		                g.FillRectangle(brush, bounds);
		            }
		            finally
		            {
		                if (brush != null)
		                {
		                    brush.Dispose();
		                }
		            }
		            if (image != null)
		            {
		                g.DrawImage(image, 1, bounds.Y + 1);
		                imageWidth = image.Width;
		            }
		            g.DrawString(text, font, SystemBrushes.ControlText, bounds.X + imageWidth + 2, bounds.Y + 2);
		            break;
		        case ItemStyle.Sunken:
		            ControlPaint.DrawBorder3D(g, bounds,  Border3DStyle.RaisedInner);
		            bounds.X += 1;
		            bounds.Y += 1;
		            bounds.Width -= 2;
		            bounds.Height -= 2;
		            g.FillRectangle(SystemBrushes.ControlDarkDark, bounds);
		            if (image != null)
		            {
		                g.DrawImage(image, 0, bounds.Y);
		                imageWidth = image.Width;
		            }
		            g.DrawString(text, font, SystemBrushes.HighlightText, bounds.X + imageWidth + 1, bounds.Y + 1);
		            break;
		        case ItemStyle.Pressed:
		            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.RaisedInner);
		            if (image != null)
		            {
		                g.DrawImage(image, 0, bounds.Y);
		                imageWidth = image.Width;
		            }
		            g.DrawString(text, font, SystemBrushes.ControlText, bounds.X + imageWidth + 1, bounds.Y + 1);
		            break;
		        case ItemStyle.Normal:
		            if (image != null)
		            {
		                g.DrawImage(image, 0, bounds.Y);
		                imageWidth = image.Width;
		            }
		            g.DrawString(text, font, SystemBrushes.ControlText, bounds.X + imageWidth + 1, bounds.Y + 1);
		            break;
		    }
		}
	}
}
