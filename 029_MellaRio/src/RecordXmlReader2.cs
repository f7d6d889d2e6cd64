/*
 * Reads a record table from an XmlTextReader, adding plain values to an internal list and passing
 * item elements to ReadItemContent. ReadRecordTable must run first, because its call to
 * ReadNamespace checks the root and stores the namespace string that the later child checks
 * compare against by reference. ReadRichText and ReadRun turn a sequence of text pieces into one
 * string plus offset-tagged segments on a CellFormat5.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.Schema;

partial class RecordXmlReader2
{
	private SheetRegistry registry;
	private string namespaceUri;
	private ReaderContext context;
	private ColorPalette2 palette;
	/// <summary>
	/// Strings gathered by ReadValue, in document order across all value elements.
	/// </summary>
	private ArrayList values;
	internal RecordXmlReader2(SheetRegistry A_0, ReaderContext A_1)
	{
		this.registry = A_0;
		this.context = A_1;
		this.palette = this.registry.Host.acym().rdp();
		this.values = new ArrayList();
	}
	internal void ReadRecordTable(XmlTextReader A_0)
	{
		this.ReadNamespace(A_0);
		// An empty root has no children and no end tag, so the method returns with the reader
		// still on it.
		if (A_0.IsEmptyElement)
		{
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			// Only non-empty elements in the table's namespace are dispatched; empty or foreign
			// elements are skipped whole.
			bool flag = A_0.NodeType == XmlNodeType.Element && !A_0.IsEmptyElement && object.ReferenceEquals(A_0.NamespaceURI, this.namespaceUri);
			if (flag)
			{
				if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ž¿¼½¾Á´·", 18))
				{
					this.ReadItem(A_0);
				}
				else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
				{
					this.ReadValue(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
	}
	private void ReadValue(XmlTextReader A_0)
	{
		bool isEmptyElement = A_0.IsEmptyElement;
		if (isEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			bool flag = A_0.NodeType == XmlNodeType.Element && !A_0.IsEmptyElement && object.ReferenceEquals(A_0.NamespaceURI, this.namespaceUri);
			if (flag && A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				// ReadString stops on the element's end tag, and Skip then steps past it.
				this.values.Add(A_0.ReadString());
				A_0.Skip();
			}
			else
			{
				A_0.Skip();
			}
		}
		// Consumes this element's closing tag, leaving the reader on the next sibling for the
		// caller's loop.
		A_0.ReadEndElement();
	}
	private void ReadItem(XmlTextReader A_0)
	{
		bool isEmptyElement = A_0.IsEmptyElement;
		if (isEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			bool flag = A_0.NodeType == XmlNodeType.Element && !A_0.IsEmptyElement && object.ReferenceEquals(A_0.NamespaceURI, this.namespaceUri);
			if (flag && A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				this.ReadItemContent(A_0);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}
	private void ReadRichText(XmlTextReader A_0, CellFormat5 A_1)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		ArrayList arrayList = new ArrayList();
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			bool flag = A_0.NodeType == XmlNodeType.Element && !A_0.IsEmptyElement && object.ReferenceEquals(A_0.NamespaceURI, this.namespaceUri);
			if (flag && A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ž«", 0))
			{
				LinkInfo run = this.ReadRun(A_0);
				arrayList.Add(run);
			}
			else if (flag && A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				LinkInfo plain = new LinkInfo();
				plain.address = CellTokenMapper.UnescapeName(A_0.ReadElementString());
				arrayList.Add(plain);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		A_1.rkd().tnw(new ArrayList());
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		int i = 0;
		// Offsets build up over pieces that have text: pieces "ab" then "cde" give segments (0, 2)
		// and (2, 3) and the text "abcde". A piece with a null address adds no segment and no
		// length.
		while (i < arrayList.Count)
		{
			LinkInfo info = (LinkInfo)arrayList[i];
			if (info.address != null)
			{
				int length = info.address.Length;
				Segment item = new Segment(num, length, this.context.gjt.jsn(), true);
				FontFormat font = null;
				// Only pieces with a target get a FontFormat, which is passed to the target's whd
				// and then attached to the segment.
				if (info.target != null)
				{
					font = new FontFormat(this.context.gjt.jsn(), null, true);
					info.target.whd(font);
					item.ajsb(font);
				}
				num += length;
				stringBuilder.Append(info.address);
				A_1.rkd().tok().Add(item);
			}
			i++;
		}
		A_1.rkd().tof(stringBuilder.ToString());
	}
	private LinkInfo ReadRun(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			// A run must have content, so an empty run element is rejected as an invalid file.
			throw new RecordException(ErrorCode.InvalidFile, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
		LinkInfo info = new LinkInfo();
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && !A_0.IsEmptyElement)
			{
				info.target = ElementReader2.nlj(A_0, this.registry, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			}
			else if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && !A_0.IsEmptyElement)
			{
				info.address = CellTokenMapper.UnescapeName(A_0.ReadElementString());
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		return info;
	}
	private void ReadNamespace(XmlTextReader A_0)
	{
		// Keeps significant whitespace so that it reaches ReadString and ReadElementString.
		A_0.WhitespaceHandling = WhitespaceHandling.Significant;
		A_0.MoveToContent();
		string namespaceURI = A_0.NamespaceURI;
		bool flag = CellTokenMapper.IsPresent(namespaceURI);
		if (!flag)
		{
			// The namespace is checked before the element name, so a rejected namespace raises
			// RecordException, while a wrong root name in an accepted namespace raises
			// ApplicationException.
			throw new RecordException(ErrorCode.InvalidFile, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + namespaceURI);
		}
		if (A_0.NodeType != XmlNodeType.Element || A_0.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
		{
			throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		XmlNameTable nameTable = A_0.NameTable;
		// Adding the string to the reader's own name table returns the atomized instance, and the
		// ReferenceEquals checks on NamespaceURI depend on that.
		this.namespaceUri = nameTable.Add(namespaceURI);
	}
}
