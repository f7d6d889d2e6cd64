// Written from its callers: the docx picture readers (DocxReader.ReadWidthPercent ReadPictureLocks, twin WordXmlImporter.30,
// which clear the VML preferrelative flag on the picture itself) and the docx writer (DocxPackageWriter.WritePicture, which writes it
// back when cleared); the w:drawing picture reader (DocxXmlReader.2, twin TextBoxParser.29) gives the picture itself as its
// image data, as a shape names its picture (ShapeBase.ImageData).
namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		private DocPicture m_imageData;

		/// <summary>
		/// Whether the picture is resized relative to its original size (on unless the file clears it).
		/// </summary>
		internal bool PreferRelative { get; set; } = true;

		/// <summary>
		/// The picture holding the image of this one: the picture itself unless another is set.
		/// </summary>
		internal DocPicture ImageData
		{
			get { return m_imageData ?? this; }
			set { m_imageData = value; }
		}
	}
}
