/*
 * Writes the book's ranges as an XML section through an XmlTextWriter. WriteSheetData stores the
 * writer in a field that every other method uses, then writes one element per entry of book.zon.
 * Each range element gets three attributes and two list groups. A group holds the range's
 * three-slot lists, or placeholder elements when those lists are null, and the shared acls flag
 * decides whether the second element of each group gets lists or only an attribute. WriteValueList
 * and WriteCellValue then turn each list into nested elements, one per cell value.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetXmlWriter3
{
	/// <summary>
	/// Set only by WriteSheetData, and the private writers depend on it, so calling any of them
	/// first would use a null writer.
	/// </summary>
	private XmlTextWriter writer;

	private BookModel book;

	/// <summary>
	/// The book is kept for WriteSheetData, which reads its zon list.
	/// </summary>
	public SheetXmlWriter3(BookModel book)
	{
		this.book = book;
	}

	internal void WriteSheetData(XmlTextWriter writer)
	{
		int index;
		RangeRecordWriter item;
		this.writer = writer;
		writer.WriteStartElement(RecordTableEnumerator.b("\v\u008e\u0002\u0014Æ\u0005M\u0005m\u00021/l\u00028\u0007", 10));
		// Ranges are written in list order, and each entry must be a RangeRecordWriter or the cast
		// throws.
		for (index = 0; index < this.book.zon.Count; index++)
		{
			item = (RangeRecordWriter)this.book.zon[index];
			this.WriteRange(item);
		}
		writer.WriteEndElement();
	}

	private void WriteRange(RangeRecordWriter range)
	{
		this.writer.WriteStartElement(RecordTableEnumerator.b("\"k®Q:´\"x\"K·I#å", 2));
		// The second and third attributes share a value built by appending range.aclo to the same
		// prefix.
		this.writer.WriteAttributeString(RecordTableEnumerator.b("\"k®Q:´\"x\"K·I#å", 2), RecordTableEnumerator.b("7{\u0093@>\u0082Ê\u0001!¶8g\u009b", 2), null, RecordTableEnumerator.b("\"k®Q:´\"x\"K·I#å", 2) + range.aclo);
		this.writer.WriteAttributeString(RecordTableEnumerator.b("\u0015z\u0086û\u008eo«¸ô°·µ¬", 2), RecordTableEnumerator.b("7{\u0093@>\u0082Ê\u0001)ÅfQ¢Ú<ËÔ\u0093n\"¡&d¬", 2), null, RecordTableEnumerator.b("\"k®Q:´\"x\"K·I#å", 2) + range.aclo);
		// Adds one to acll.juy() before appending it, so a result of 0 is written as 1 after the
		// prefix.
		this.writer.WriteAttributeString(RecordTableEnumerator.b("\"k®Q:´\"x\"K·I#å", 2), RecordTableEnumerator.b("7{\u0093@>\u0082Ê\u0001\u0006ÙrQ¢Ú<ÔÂ", 2), null, RecordTableEnumerator.b("]*Â~.Þ\u00102Ô", 2) + (range.acll.juy() + 1));
		this.WriteFirstListGroup(range);
		this.WriteSecondListGroup(range);
		this.writer.WriteEndElement();
	}

	private void WriteFirstListGroup(RangeRecordWriter range)
	{
		// A null aclv still writes two elements, each empty apart from one attribute, so the
		// output keeps the same two-element shape as the filled case.
		if (range.aclv == null)
		{
			this.writer.WriteStartElement(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0));
			this.writer.WriteAttributeString(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), null, RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0));
			this.writer.WriteEndElement();
			this.writer.WriteStartElement(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0));
			this.writer.WriteAttributeString(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), null, RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0));
			this.writer.WriteEndElement();
			return;
		}
		// aclv needs at least three slots. WriteValueList drops null or empty slots, so this
		// element can end up with no children.
		this.writer.WriteStartElement(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0));
		this.WriteValueList(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), range.aclv[0]);
		this.WriteValueList(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), range.aclv[1]);
		this.WriteValueList(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), range.aclv[2]);
		this.writer.WriteEndElement();
		this.writer.WriteStartElement(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0));
		// Both groups read acls, so this one flag decides whether aclt is written here and whether
		// aclu is written in WriteSecondListGroup.
		if (range.acls)
		{
			this.WriteValueList(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), range.aclt[0]);
			this.WriteValueList(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), range.aclt[1]);
			this.WriteValueList(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), range.aclt[2]);
		}
		else
		{
			this.writer.WriteAttributeString(RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0), null, RecordTableEnumerator.b("Y/³A#¹0¦P=à", 0));
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Mirrors WriteFirstListGroup, with aclw for the first element and aclu for the second.
	/// </summary>
	private void WriteSecondListGroup(RangeRecordWriter range)
	{
		if (range.aclw == null)
		{
			this.writer.WriteStartElement(RecordTableEnumerator.b("[S·ê\u008e", 1));
			this.writer.WriteAttributeString(RecordTableEnumerator.b("[S·ê\u008e", 1), RecordTableEnumerator.b("[S·ê\u008e", 1), null, RecordTableEnumerator.b("[S·ê\u008e", 1));
			this.writer.WriteEndElement();
			this.writer.WriteStartElement(RecordTableEnumerator.b("[S·ê\u008e", 1));
			this.writer.WriteAttributeString(RecordTableEnumerator.b("[S·ê\u008e", 1), RecordTableEnumerator.b("[S·ê\u008e", 1), null, RecordTableEnumerator.b("[S·ê\u008e", 1));
			this.writer.WriteEndElement();
			return;
		}
		this.writer.WriteStartElement(RecordTableEnumerator.b("[S·ê\u008e", 1));
		this.WriteValueList(RecordTableEnumerator.b("[S·ê\u008e", 1), range.aclw[0]);
		this.WriteValueList(RecordTableEnumerator.b("[S·ê\u008e", 1), range.aclw[1]);
		this.WriteValueList(RecordTableEnumerator.b("[S·ê\u008e", 1), range.aclw[2]);
		this.writer.WriteEndElement();
		this.writer.WriteStartElement(RecordTableEnumerator.b("[S·ê\u008e", 1));
		if (range.acls)
		{
			this.WriteValueList(RecordTableEnumerator.b("[S·ê\u008e", 1), range.aclu[0]);
			this.WriteValueList(RecordTableEnumerator.b("[S·ê\u008e", 1), range.aclu[1]);
			this.WriteValueList(RecordTableEnumerator.b("[S·ê\u008e", 1), range.aclu[2]);
		}
		else
		{
			this.writer.WriteAttributeString(RecordTableEnumerator.b("[S·ê\u008e", 1), RecordTableEnumerator.b("[S·ê\u008e", 1), null, RecordTableEnumerator.b("[S·ê\u008e", 1));
		}
		this.writer.WriteEndElement();
	}

	private void WriteValueList(string name, ArrayList values)
	{
		int num;
		CellValue3 value;
		CellValue3 previous;
		// A null or empty list writes nothing, not even its wrapper element.
		if (values == null || values.Count == 0)
		{
			return;
		}
		this.writer.WriteStartElement(name);
		this.writer.WriteStartElement(RecordTableEnumerator.b("\u008cÐ0±ç;k\u0097«\u008d", 19));
		for (num = 0; num < values.Count; num++)
		{
			value = (CellValue3)values[num];
			// A FileName value that directly follows a FilePath value is skipped, and the value at
			// index 0 never is. For example, [FilePath, FileName, Text] writes only FilePath and
			// Text.
			if (num != 0 && value.aavt() == CellValueType.FileName)
			{
				previous = (CellValue3)values[num - 1];
				if (previous.aavt() == CellValueType.FilePath)
				{
					continue;
				}
			}
			this.WriteCellValue(value);
		}
		this.writer.WriteEndElement();
		this.writer.WriteEndElement();
	}

	private void WriteCellValue(CellValue3 value)
	{
		string[] array;
		int num;
		this.writer.WriteStartElement(RecordTableEnumerator.b("W²F\u0010°I²â", 12));
		this.writer.WriteAttributeString(RecordTableEnumerator.b("W½eV¹x", 12), RecordTableEnumerator.b("_\u00adO\u007f\u0094B¾²Ë\u0001", 12), null, (value.aavu() == null) ? RecordTableEnumerator.b("_¬T\u007f\u008bt³³\u0001", 12) : (RecordTableEnumerator.b("¦b\u008aÁÒ!~", 12) + value.aavu().vhf()));
		switch (value.aavt())
		{
		case CellValueType.Text:
			array = value.aavv().Split(new char[]
			{
				'\n'
			});
			// Text with no newline is written as it is.
			if (array.Length == 1)
			{
				this.writer.WriteString(value.aavv());
				break;
			}
			this.writer.WriteString(array[0]);
			this.writer.WriteEndElement();
			this.writer.WriteEndElement();
			for (num = 1; num < array.Length; num++)
			{
				this.writer.WriteStartElement(RecordTableEnumerator.b("_\u00adO\u007f\u0094", 12));
				this.writer.WriteStartElement(RecordTableEnumerator.b("w\u00954F¦r¶\u0005t", 12));
				this.writer.WriteAttributeString(RecordTableEnumerator.b("W½eV¹x", 12), RecordTableEnumerator.b("_\u00adO\u007f\u0094B¾²Ë\u0001", 12), null, (value.aavu() == null) ? RecordTableEnumerator.b("_¬T\u007f\u008bt³³\u0001", 12) : (RecordTableEnumerator.b("¦b\u008aÁÒ!~", 12) + value.aavu().vhf()));
				this.writer.WriteString(array[num]);
				if (num < array.Length - 1)
				{
					this.writer.WriteEndElement();
					this.writer.WriteEndElement();
				}
			}
			break;
		case CellValueType.PageNumber:
			this.writer.WriteStartElement(RecordTableEnumerator.b("ZcK·î\u0093", 12));
			this.writer.WriteString(RecordTableEnumerator.b("Z¬B¥å\u0095", 12));
			this.writer.WriteEndElement();
			break;
		case CellValueType.PageCount:
			this.writer.WriteStartElement(RecordTableEnumerator.b("_\u00adO\u007f\u0094", 12));
			this.writer.WriteString(RecordTableEnumerator.b("D\u00adBA\u009aR", 12));
			this.writer.WriteEndElement();
			break;
		case CellValueType.Date:
			// Date and Time take the clock at write time rather than a stored value, and Date
			// applies the same format string to both its attribute and its text.
			DateTime date = DateTime.Now;
			this.writer.WriteStartElement(RecordTableEnumerator.b("\u0099?Õê\u0000\u000f\u008e6ø÷'\u0082üº¯k\u0096¾á»", 12));
			this.writer.WriteAttributeString(RecordTableEnumerator.b("¯È\u00950h¬f¦ç/ñ", 12), RecordTableEnumerator.b("¯È\u00950h¬f¦ç/ñ", 12), null, date.ToString(RecordTableEnumerator.b("rÞA\u001a\u009dOv", 12)));
			this.writer.WriteString(date.ToString(RecordTableEnumerator.b("rÞA\u001a\u009dOv", 12)));
			this.writer.WriteEndElement();
			break;
		case CellValueType.Time:
			DateTime now = DateTime.Now;
			this.writer.WriteStartElement(RecordTableEnumerator.b("D\u00ad_L¢_", 12));
			this.writer.WriteString(now.ToString(RecordTableEnumerator.b("rÞA\u001a\u009dOv", 12)));
			this.writer.WriteEndElement();
			break;
		case CellValueType.SheetName:
			this.writer.WriteStartElement(RecordTableEnumerator.b("C¼^D\u009bºéfé³¯ä\u009e", 12));
			this.writer.WriteString(RecordTableEnumerator.b("C¼^D\u009bºéfé½¦æ", 12));
			this.writer.WriteEndElement();
			break;
		// FileName and FilePath write only fixed strings and read nothing from the value.
		case CellValueType.FileName:
			this.writer.WriteStartElement(RecordTableEnumerator.b("¯È\u00950h¬f¦ç/ñ", 12));
			this.writer.WriteAttributeString(RecordTableEnumerator.b("rÞA\u001a\u009dOv", 12), RecordTableEnumerator.b("rÞA\u001a\u009dOv", 12), null, RecordTableEnumerator.b("E\u009fpZ", 12));
			this.writer.WriteString(RecordTableEnumerator.b("rÞA\u001a\u009dOv", 12));
			this.writer.WriteEndElement();
			break;
		case CellValueType.FilePath:
			this.writer.WriteStartElement(RecordTableEnumerator.b("Z¦NVÏM\u00adÑx\"", 12));
			this.writer.WriteAttributeString(RecordTableEnumerator.b("_¦T\u007f\u008b", 12), RecordTableEnumerator.b("_¦T\u007f\u008b", 12), null, RecordTableEnumerator.b("_¦T\u007f\u008b", 12));
			this.writer.WriteString(RecordTableEnumerator.b("D\u00ad_L¢_", 12));
			this.writer.WriteEndElement();
			break;
		}
		// Also closes the element for any type that matches no case, leaving that element with
		// only its attribute.
		this.writer.WriteEndElement();
	}
}
