// Written from its callers: the docx readers' and writers' store of a table's own w:tblPr (DocxReader.ReadTableElement,
// DocumentXmlReader.7/.13, ShapeXmlReader.10/.11/.13, DocxReader.ReadTableLook, TextBoxParser.14, DocumentXmlWriter.13.3/.15.3/.21,
// DocxPackageWriter.12.3/.14.2/.WriteTable, DocumentFieldWriter.14, 055 WordDocument): the table format, the table style name,
// the extension nodes kept as read (w:tblPr children the readers do not know, 2010 ones as streams), and a second store
// (TrackTblFormat/TrackTableGrid) the readers fill inside a tracked table-property change (w:tblPrChange, w:tblGridChange);
// also the table's caption and description (Title, TableDescription: w:tblCaption, w:tblDescription) and its row
// revision marks (SetDeleteRev/SetInsertRev, IsDeleteRevision/IsInsertRevision).
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelriTec.Formatting
{
	internal class XmlTableFormat
	{
		private readonly Table m_table;

		private RowFormat m_format;

		private readonly List<XmlNode> m_nodeArray = new List<XmlNode>();

		private readonly List<Stream> m_nodeArray2010 = new List<Stream>();

		internal XmlTableFormat(Table table)
		{
			m_table = table;
		}

		/// <summary>
		/// True once a reader has given the table a format of its own (its Format was asked for); the writers then take
		/// it in place of the first row's format.
		/// </summary>
		internal bool HasFormat
		{
			get { return m_format != null; }
		}

		internal RowFormat Format
		{
			get
			{
				if (m_format == null)
				{
					m_format = new RowFormat(m_table.Document);
				}
				return m_format;
			}
		}

		internal string StyleName { get; set; }

		internal List<XmlNode> NodeArray
		{
			get { return m_nodeArray; }
		}

		internal List<Stream> NodeArray2010
		{
			get { return m_nodeArray2010; }
		}
	}
}

namespace WelriTec
{
	public partial class Table
	{
		private WelriTec.Formatting.XmlTableFormat m_docxTableFormat;

		private WelriTec.Formatting.XmlTableFormat m_trackTblFormat;

		private System.Collections.Generic.List<float> m_trackTableGrid;

		/// <summary>
		/// The table's caption (docx w:tblCaption) as the readers set it and the writers write it; null when none.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// The table's description (docx w:tblDescription); null when none.
		/// </summary>
		public string TableDescription { get; set; }

		private bool m_isDeleteRevision;

		private bool m_isInsertRevision;

		/// <summary>
		/// The table's rows are marked deleted / inserted (w:trPr w:del / w:ins as the docx readers meet them); the
		/// writers write the mark back on each row.
		/// </summary>
		internal bool IsDeleteRevision
		{
			get { return m_isDeleteRevision; }
		}

		internal bool IsInsertRevision
		{
			get { return m_isInsertRevision; }
		}

		internal void SetDeleteRev(bool value)
		{
			m_isDeleteRevision = value;
		}

		internal void SetInsertRev(bool value)
		{
			m_isInsertRevision = value;
		}

		internal WelriTec.Formatting.XmlTableFormat DocxTableFormat
		{
			get
			{
				if (m_docxTableFormat == null)
				{
					m_docxTableFormat = new WelriTec.Formatting.XmlTableFormat(this);
				}
				return m_docxTableFormat;
			}
		}

		internal WelriTec.Formatting.XmlTableFormat TrackTblFormat
		{
			get
			{
				if (m_trackTblFormat == null)
				{
					m_trackTblFormat = new WelriTec.Formatting.XmlTableFormat(this);
				}
				return m_trackTblFormat;
			}
		}

		internal System.Collections.Generic.List<float> TrackTableGrid
		{
			get
			{
				if (m_trackTableGrid == null)
				{
					m_trackTableGrid = new System.Collections.Generic.List<float>();
				}
				return m_trackTableGrid;
			}
		}
	}
}
