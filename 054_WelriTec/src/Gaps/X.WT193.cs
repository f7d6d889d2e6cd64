// Written from its callers (WT193 S27): the docx settings writers (DocxPackageWriter.44.3 WriteSettingsPart, twins
// DocxPackageWriter.42.2 and DocumentXmlWriter.58) write back the settings elements kept as they were found, each an XML node
// (its Name tested against the proof-state element, then WriteTo the package writer's XmlWriter); the text box writers
// (DocxPackageWriter.24.2, twins DocumentExporter.25 and DocumentFieldWriter.24) write the box's preset geometry name.
namespace WelriTec
{
	public partial class Document
	{
		private System.Collections.Generic.List<System.Xml.XmlNode> m_docxProps;

		/// <summary>
		/// Settings elements kept as XML nodes to be written back into the settings part.
		/// </summary>
		internal System.Collections.Generic.List<System.Xml.XmlNode> DocxProps
		{
			get { return m_docxProps ?? (m_docxProps = new System.Collections.Generic.List<System.Xml.XmlNode>()); }
		}

		/// <summary>
		/// True when settings elements are kept to be written back.
		/// </summary>
		internal bool HasDocxProps
		{
			get { return m_docxProps != null && m_docxProps.Count > 0; }
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class TextBoxFormat
	{
		/// <summary>
		/// The preset geometry of the box as the DrawingML writers name it (a:prstGeom prst); a text box is a rectangle
		/// (ECMA-376 ST_ShapeType "rect") unless a reader sets another.
		/// </summary>
		internal string DrawingShapeType { get; set; } = "rect";
	}
}
