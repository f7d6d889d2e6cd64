// Written from its callers: the docx settings writers (DocxPackageWriter.WriteSettingsPart, twins
// DocxPackageWriter.42.2 and DocumentXmlWriter.58) write back the settings elements kept as they were found, each an XML node
// (its Name tested against the proof-state element, then WriteTo the package writer's XmlWriter); the text box writers
// (DocxPackageWriter.WriteTextBoxDrawing, twins DocumentExporter.25 and DocumentFieldWriter.24) write the box's preset geometry name.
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

// Written from its callers: the picture writers' container lookup (DocxPackageWriter.GetPictureContainer, twin
// DocxPackageWriter.34 FindPictureContainer) falls back to the owner a picture made outside the tree was given (the text box
// writer DocxPackageWriter.WriteTextBoxDrawing gives a fill picture the text box's owner, as DocumentExporter.25 and DocumentImageExporter do).
namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		/// <summary>
		/// The owner a picture that stands in no paragraph is written for (a text box's fill picture); null otherwise.
		/// </summary>
		internal DocumentObject DetachedOwner { get; set; }
	}
}

// Written from its callers: the table grid writers (DocxPackageWriter.WriteTable WriteTable2, twins DocxPackageWriter.15 and
// DocumentFieldWriter.16) write the tracked grid (w:tblGridChange over TrackTableGrid) only when the table holds the revision of
// that change. No built reader records it yet (they fill TrackTableGrid only).
namespace WelriTec
{
	public partial class Table
	{
		/// <summary>
		/// The tracked change of the table grid (w:tblGridChange), or null when the grid was not changed under revision tracking.
		/// </summary>
		internal EditRevision TableGridRevision { get; set; }
	}
}

// Written from its callers: the INCLUDEPICTURE writer DocxPackageWriter.WriteField writes a merge field nested in the
// picture field itself and marks it, so that the merge field writer DocxPackageWriter.RegisterKeyword leaves it out when it meets it.
namespace WelriTec.Fields
{
	public partial class MergeField
	{
		/// <summary>
		/// The merge field was already written as part of the field it stands in.
		/// </summary>
		internal bool IsSkip { get; set; }
	}
}
