/*
 * Holds what is known about one image found on a page: its bounds, the image and its index, plus,
 * for internal use, a name and whether the image was extracted; callers read the public values,
 * while setting is left to the assembly.
 */
using System.Drawing;

namespace LanvoDex.Exporting
{
	public class PdfImageInfo
	{
		private RectangleF bounds;

		private Image image;

		private int index;

		private string name;

		private bool isImageExtracted;

		public RectangleF Bounds
		{
			get
			{
				return bounds;
			}
			internal set
			{
				bounds = value;
			}
		}

		public Image Image
		{
			get
			{
				return image;
			}
			internal set
			{
				image = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			internal set
			{
				index = value;
			}
		}

		internal string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		internal bool IsImageExtracted
		{
			get
			{
				return isImageExtracted;
			}
			set
			{
				isImageExtracted = value;
			}
		}

		internal PdfImageInfo()
		{
		}

		/// <summary>
		/// Leaves Name null and IsImageExtracted false; only the four-argument constructor or the
		/// setters fill those.
		/// </summary>
		internal PdfImageInfo(RectangleF bounds, Image image, int index)
		{
			this.bounds = bounds;
			this.image = image;
			this.index = index;
		}

		internal PdfImageInfo(RectangleF bounds, Image image, int index, string imageName)
		{
			this.bounds = bounds;
			this.image = image;
			this.index = index;
			name = imageName;
		}
	}
}
