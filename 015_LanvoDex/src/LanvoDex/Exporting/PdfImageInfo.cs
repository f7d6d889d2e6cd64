namespace LanvoDex.Exporting
{
	using System.Drawing;
	/// <summary>
	/// Represents a PDF image.
	/// </summary>
	public class PdfImageInfo
	{
		#region Fields
		RectangleF m_bound;
		Image m_image;
		int m_index;
		string m_name;
		int m_depth;
		bool m_isImageExtracted;
		#endregion

		#region Constructors
		internal PdfImageInfo()
		{
		}

		internal PdfImageInfo(RectangleF rect, Image image, int index)
		{
			this.m_bound = rect;
			this.m_image = image;
			this.m_index = index;
		}

		internal PdfImageInfo(RectangleF rect, Image image, int index, string name)
		{
			this.m_bound = rect;
			this.m_image = image;
			this.m_index = index;
			this.m_name = name;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the bounds of the image.
		/// </summary>
		public RectangleF Bounds { get { return m_bound; } internal set { m_bound = value; } }

		/// <summary>
		/// Gets the image object from the PDF page.
		/// </summary>
		public Image Image { get { return m_image; } internal set { m_image = value; } }

		/// <summary>
		/// Gets the object index of the image.
		/// </summary>
		public int Index { get { return m_index; } internal set { m_index = value; } }
		internal string Name { get { return m_name; } set { m_name = value; } }

		internal bool IsImageExtracted
		{
			get { return m_isImageExtracted; }
			set { m_isImageExtracted = value; }
		}
		#endregion
	}
}
