// Written from its callers: the docx VML picture writers DocxPackageWriter.WriteLineProperties (contrast 264, brightness 265, the
// line keys of WriteLineProperties; twin DocxPackageWriter.GetPictureContainer reads ShapePr.GetAttr) and DocxPackageWriter.GetPictureContainer
// (ExportShapeProperties) read a picture's drawing property by key as ShapeBase does (ShapeBase.GetShapeAttr); the docx
// writer DocxPackageWriter.WriteSizePercent (WriteDocxProperties) writes back the picture's kept docx property parts (no built reader
// keeps any for a picture yet, so the list stays empty).
using System.Collections.Generic;
using System.IO;

namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		private List<Stream> m_docxProps;

		/// <summary>
		/// The value of a drawing property: set on the picture, else the default of the key.
		/// </summary>
		internal object __nd4735e3a265e16eee03f5971(int key)
		{
			return ShapePr.GetAttr(key);
		}

		/// <summary>
		/// The picture's docx property parts kept as read, written back as they are.
		/// </summary>
		internal List<Stream> DocxProps
		{
			get
			{
				if (m_docxProps == null)
				{
					m_docxProps = new List<Stream>();
				}
				return m_docxProps;
			}
		}
	}
}
