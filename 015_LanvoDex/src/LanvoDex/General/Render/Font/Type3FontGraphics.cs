using System;
using System.Windows;
using LanvoDex.General.Render.Graphics;

namespace LanvoDex.General.Render.Font
{
	/// <summary>
	/// Represents Type 3 font graphics and its parameters.
	/// </summary>
	public class Type3FontGraphics
	{
		#region InternalFields

		private bool m_imageMask;
		private LayerRecords contentElements;
		private int fontColorArgb;
		private object type3FontData;
		#endregion

		#region Internal Properties

		/// <summary>
		/// Gets or sets the font color Argb.
		/// </summary>
		internal int FontColorArgb 
		{
			get
			{
				return fontColorArgb;
			}
			set
			{
				fontColorArgb = value;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the image is an image mask (true) or a color image (false)
		/// </summary>
		internal bool ImageMask 
		{
			get
			{
				return m_imageMask;
			}
			set
			{
				m_imageMask = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the content elements of the glyph.
		/// </summary>
		internal LayerRecords ContentElements 
		{
			get
			{
				return contentElements;
			}
			set
			{
				contentElements = value;
			}
		}
		/// <summary>
		/// Gets or sets the type3FontData of the image.
		/// </summary>
		internal object Type3FontData
		{
			get
			{
				return type3FontData;
			}
			set
			{
				type3FontData = value;
			}
		}
		#endregion
	}
}
