// Document's page-image export half: SaveToImages, one call each into the page-image exporter DocumentImageExporter.2.
using System.Drawing;
using System.IO;
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// Renders every page of the document to an image of the given type.
		/// </summary>
		public Image[] SaveToImages(ImageType type)
		{
			return new DocumentImageExporter().GetPageImages(this, type);
		}

		/// <summary>
		/// Renders the page at pageIndex to an image of the given type (the exporter indexes its array by page number).
		/// </summary>
		public Image SaveToImages(int pageIndex, ImageType type)
		{
			return new DocumentImageExporter().GetPageImageRange(pageIndex, 1, this, type)[pageIndex];
		}

		/// <summary>
		/// Renders pageCount pages from pageIndex on to images of the given type.
		/// </summary>
		public Image[] SaveToImages(int pageIndex, int pageCount, ImageType type)
		{
			return new DocumentImageExporter().GetPageImageRange(pageIndex, pageCount, this, type);
		}

		/// <summary>
		/// Renders the page at pageIndex and returns it as a stream in the given image format.
		/// </summary>
		public Stream SaveToImages(int pageIndex, System.Drawing.Imaging.ImageFormat format)
		{
			return new DocumentImageExporter().SaveImageToStream(pageIndex, this, format);
		}
	}
}
