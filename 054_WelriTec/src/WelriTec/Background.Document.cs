// Written from its callers (ShapeImporter.ImportShape ImportBackground, DocxReader.ReadRun / CharacterFormatReader.32 ReadBackground,
// WelriTec.Base.spire_5, DocxPackageWriter.WriteHeaderFooter and WordMlWriter (Document)): the background read as a shape, the
// shape that holds its fill and the document it belongs to.
using WelriTec.Documents;
using WelriTec.Fields.Shape;

namespace WelriTec
{
	public partial class Background
	{
		private Document m_document;

		private ShapeBase m_shape;

		internal Background(Document doc, ShapeBase shape)
			: this(BackgroundType.NoBackground)
		{
			m_document = doc;
			m_shape = shape;
		}

		/// <summary>
		/// The document the background was read for; null for a background made without one.
		/// </summary>
		internal Document Document
		{
			get { return m_document; }
		}

		/// <summary>
		/// The shape the background was read as (its fill is the background's); null for a background made without one.
		/// </summary>
		internal ShapeBase Shape
		{
			get { return m_shape; }
		}
	}
}
