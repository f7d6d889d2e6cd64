/*
 * Writes the drawing content held by a PictureCache to an XmlTextWriter. The constructor picks the
 * mode: when the cache has no DrawingPart it works through the cache's SheetWriter, otherwise it
 * runs in chart mode against that DrawingPart. This mode flag steers the head, the content routing
 * and the picture lookup. WriteTo writes the head, then one entry per drawing object, then closes
 * the root element and the document. Each object goes either to raw XML copied from its
 * Offset.Path or to a ShapeXmlWriter2 built over a CellValueContext.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class XmlPartWriter2
{
	private PackageWriter4 m_writer;
	private SheetContext m_chart;
	bool m_bIsChart = false;
	PictureCache m_cache;
	XmlDocument Xml = null;

	/// <summary>
	/// In chart mode m_writer stays null, so every later use of m_writer checks !m_bIsChart first.
	/// </summary>
	internal XmlPartWriter2(PictureCache cache)
	{
		m_cache = cache;

		if (m_cache.DrawingPart == null)
			this.m_writer = cache.SheetWriter;
		else
		{
			this.m_bIsChart = true;
			this.m_chart = cache.DrawingPart;
		}

		CreateXmlContent();
	}

	/// <summary>
	/// WriteHead opens the root element that the WriteEndElement below closes, so the content must
	/// be written between them.
	/// </summary>
	internal void WriteTo(XmlTextWriter writer)
	{
		//write head
		WriteHead(writer);
		//write xml content
		WriteXmlContents(writer);
		//write end
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteXmlContents(XmlTextWriter writer)
	{
		// Outside chart mode, a chart-type sheet writes only its first child's picture and skips
		// the cached Pictures.
		if (!m_bIsChart && m_writer.Workbook.PrintMode() == BoundSheetType.Chart)
		{
			WritePicture(m_writer.Workbook.Children()[0].StyledCell, writer);
			return;
		}
		// When Pictures is null or empty, nothing is written between the head and the end.
		if (m_cache.Pictures == null || m_cache.Pictures.Length == 0)
			return;
		DrawingObject[] arrContents = m_cache.Pictures;
		for (int iCount = 0; iCount < arrContents.Length; iCount++)
		{
			DrawingObject content = arrContents[iCount];
			if (content == null)
				continue;
			// These objects are written as plain shapes whatever their kind: those passing
			// IsSuccessResult, or those with a nonzero Mode and zero Options.
			if (EnumTextConverter2.IsSuccessResult(content) || (content.Mode() != 0 && content.Options() == 0))
			{
				WriteShape(content, writer);
				continue;
			}
			ShapeKind type = content.Mode();
			switch (type)
			{
				case ShapeKind.Picture:
					WritePicture(content, writer);
					break;
				case ShapeKind.OleObject:
					// An OLE object with a stored Path is copied verbatim. Otherwise
					// WriteEmbeddedShape handles it, and that method may drop it.
					if (content.Offset != null && content.Offset.Path != null)
						WriteRawXml(content, writer);
					else
						WriteEmbeddedShape(content, writer);
					break;
				case ShapeKind.Diagram:
				case ShapeKind.Chart:
					// Diagrams and charts whose Options fall outside the code range are copied as
					// raw XML. In-range ones get only their shape content written.
					if (!EnumTextConverter2.IsInCodeRange(content.Options()))
						WriteRawXml(content, writer);
					else
						WriteShapeContent(content, writer);
					break;
				default:
					WriteShape(content, writer);
					break;
			}
		}
	}

	private void WriteRawXml(DrawingObject content, XmlTextWriter writer)
	{
		if (content.Offset != null && content.Offset.Path != null)
		{
			// WriteRaw emits the text unescaped, so Path must already be well-formed XML for the
			// output to stay valid.
			writer.WriteRaw(content.Offset.Path);
		}
	}

	/// <summary>
	/// Builds a document whose root element carries one namespaced attribute. Outside chart mode,
	/// an XML declaration comes before the root.
	/// </summary>
	private void CreateXmlContent()
	{
		Xml = new XmlDocument();
		XmlElement root = null;
		if (!m_bIsChart)
		{
			Xml.AppendChild(Xml.CreateXmlDeclaration(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null));
			root = Xml.CreateElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			Xml.AppendChild(root);
		}
		else
		{
			root = Xml.CreateElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			Xml.AppendChild(root);
		}
		string namespaceUri = RecordTableEnumerator.b("", 17);
		XmlAttribute attribute = Xml.CreateAttribute(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), namespaceUri);
		attribute.Value = RecordTableEnumerator.b("", 17);
		root.Attributes.Append(attribute);
	}

	private void WriteShape(DrawingObject content, XmlTextWriter writer)
	{
		CellValueContext context = new CellValueContext(m_cache, content);
		ShapeXmlWriter2 shapeWriter = new ShapeXmlWriter2(context);
		shapeWriter.WriteShape(writer);
	}

	private void WriteShapeContent(DrawingObject content, XmlTextWriter writer)
	{
		CellValueContext context = new CellValueContext(m_cache, content);
		ShapeXmlWriter2 shapeWriter = new ShapeXmlWriter2(context);
		shapeWriter.WriteShapeContent(writer);
	}

	private void WriteEmbeddedShape(DrawingObject content, XmlTextWriter writer)
	{
		// Outside chart mode, embedded shapes are written only for worksheet-type sheets and are
		// silently dropped for any other sheet type.
		if (!m_bIsChart && m_writer.Workbook.PrintMode() != BoundSheetType.Worksheet)
		{
			return;
		}
		CellValueContext context = new CellValueContext(m_cache, content);
		ShapeXmlWriter2 shapeWriter = new ShapeXmlWriter2(context);
		shapeWriter.WriteShape(writer);
	}

	private ShapeCollection GetShapes()
	{
		// Chart mode reads shapes from the DrawingPart, and the other mode reads them from the
		// sheet writer's workbook.
		if (m_bIsChart)
		{
			return m_chart.GetShapes();
		}
		return m_writer.Workbook.GetShapes();
	}

	private void WritePicture(DrawingObject content, XmlTextWriter writer)
	{
		PictureContext picture = FindPictureContext(content);
		// With no matching context, the picture produces no output.
		if (picture == null)
		{
			return;
		}
		// The writer is built over the matched context's StyledCell, not over the incoming object.
		CellValueContext context = new CellValueContext(m_cache, picture.Shape.StyledCell);
		ShapeXmlWriter2 shapeWriter = new ShapeXmlWriter2(context);
		shapeWriter.WriteShape(writer);
	}

	private PictureContext FindPictureContext(DrawingObject content)
	{
		// The cast through object always compiles, but it throws at run time unless content really
		// is a StyledCell.
		StyledCell cell = (StyledCell)(object)content;
		ArrayList contexts = m_cache.Contexts;
		int count = contexts.Count;
		// For a chart-type sheet outside chart mode, only the first context is searched. For
		// example, 4 contexts give a count of 1, while 0 contexts stay 0.
		if (!m_bIsChart && m_writer.Workbook.PrintMode() == BoundSheetType.Chart)
		{
			count = Math.Min(1, count);
		}
		for (int i = 0; i < count; i++)
		{
			PictureContext picture = (PictureContext)contexts[i];
			// Cells are matched by reference, so a distinct but equal cell never matches, and the
			// first match is returned.
			if (picture.Shape != null && (object)picture.Shape.StyledCell == (object)cell)
			{
				return picture;
			}
		}
		return null;
	}

	private void WriteHead(XmlTextWriter writer)
	{
		// Chart mode starts the document as non-standalone, and the other mode starts it as
		// standalone.
		if (m_bIsChart)
		{
			writer.WriteStartDocument(false);
			writer.WriteStartElement(RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		}
		else
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement(RecordTableEnumerator.b("\u3221\u3201", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("㼢", 14), RecordTableEnumerator.b("㯯㮽㯻㯲㮴㮾㯰㯮㯬㮻㮽㯹", 14), (string)null, RecordTableEnumerator.b("㮳㼞㼟㯦㯿㯋㯦㯬㯬㮳㮵㯜刓2.幎刳幉二", 14));
		}
		// In both modes, two more attributes are added to the root element just opened.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
	}
}
