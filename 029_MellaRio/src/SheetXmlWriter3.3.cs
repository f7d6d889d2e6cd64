using System;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter3
{
	private static void WriteNodeAttributes(XmlTextWriter writer, CellValue5 value, CellRange5 range)
	{
		writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", 18));
		if (value.Sheet == FlagKind.External)
		{
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), CellsColor.Decode("of\u00fdq\u0010\u0007h}", 18));
		}
		switch (value.ValueKind)
		{
		case AuthMode.Literal:
			if (value.Text != null && value.Text != "")
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), value.Text);
			}
			else
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", 18));
			}
			break;
		case AuthMode.Column:
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), CellsColor.Decode("of\u00fdq\u0010\u0007h}", 18));
			writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", 18), ValueConverter4.FormatNumber(value.Column));
			break;
		case AuthMode.Relative:
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY", 18));
			writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", 18), ValueConverter4.FormatNumber(value.Column));
			break;
		case AuthMode.Range:
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), CellsColor.Decode("_E]Sh\u0016", 18));
			writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", 18), ValueConverter4.FormatValue(value.Range));
			if (value.Index != -1)
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), ValueConverter4.FormatNumber(value.Index));
			}
			break;
		}
		writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), ValueConverter4.FormatValue(range));
		writer.WriteEndElement();
	}

	internal static void WriteRow(XmlTextWriter writer, ElementNode node)
	{
		writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", 18));
		writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", 18), node.GetName());
		node.Prepare();
		CellGroup cells = node.GetCells();
		if (cells != null && cells.Count > 0)
		{
			for (int index = 0; index < cells.Count; index++)
			{
				CellElement cell = cells.GetAt(index);
				WriteCell(writer, cell);
			}
		}
		if (node.Entry != null && node.Entry.Items().Count > 0)
		{
			WriteStyleRecords(writer, node.Entry);
		}
		writer.WriteEndElement();
	}

	private static void WriteCell(XmlTextWriter writer, CellElement cell)
	{
		int num3 = 18;
		writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
		writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(cell.GetId()));
		if (cell.IsEnabled())
		{
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), CellsColor.Decode("of\u00fdq\u0010\u0007h}", num3));
		}
		if (!cell.IsShared())
		{
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), CellsColor.Decode("\u38c3\u35c6", num3));
		}
		if (cell.GetKind() == ValueKind5.Empty)
		{
			writer.WriteEndElement();
			return;
		}
		switch (cell.GetKind())
		{
		case ValueKind5.Boolean:
		{
			BooleanValue2 booleanValue = (BooleanValue2)cell.GetData();
			writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(booleanValue.GetId()));
			writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), booleanValue.IsTrue() ? CellsColor.Decode("of\u00fdq\u0010\u0007h}", num3) : CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY", num3));
			writer.WriteEndElement();
			break;
		}
		case ValueKind5.Attributes:
		{
			AttributeList2 attributes = (AttributeList2)cell.GetData();
			writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
			if (attributes.HasDefault() && attributes.Count > 1)
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), CellsColor.Decode("of\u00fdq\u0010\u0007h}", num3));
			}
			for (int num2 = 0; num2 < attributes.Count; num2++)
			{
				NamedValue2 namedValue = attributes.ItemAt(num2);
				writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatKind(namedValue.GetKind()));
				if (namedValue.GetValue() != null)
				{
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ElementNode.ToValueText(namedValue.GetValue()));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			break;
		}
		case ValueKind5.Period:
		{
			PeriodRange period = (PeriodRange)cell.GetData();
			writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatKind(period.Period()));
			if (period.Start() != null)
			{
				writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ElementNode.ToValueText(period.Start()));
			}
			if (period.End() != null)
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ElementNode.ToValueText(period.End()));
			}
			writer.WriteEndElement();
			break;
		}
		case ValueKind5.Pieces:
		{
			PieceCollection pieces = (PieceCollection)cell.GetData();
			writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
			if (pieces.Filtered())
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), CellsColor.Decode("of\u00fdq\u0010\u0007h}", num3));
			}
			if (pieces.Name != null)
			{
				writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), pieces.Name);
			}
			for (int num = 0; num < pieces.Count; num++)
			{
				object obj = pieces.ItemAt(num);
				if (!(obj is BorderStyle2))
				{
					writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ElementNode.ToValueText(obj));
					writer.WriteEndElement();
					continue;
				}
				BorderStyle2 piece = (BorderStyle2)obj;
				writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatKind(piece.GetKind()));
				switch (piece.GetKind())
				{
				case DataType2.Triple:
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value1()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value2()));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value3()));
					break;
				case DataType2.Quad:
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value1()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value2()));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value3()));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value4()));
					break;
				case DataType2.Quint:
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value1()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value2()));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value3()));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value4()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value5()));
					break;
				case DataType2.Pair:
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value1()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value2()));
					break;
				case DataType2.Full:
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value1()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value2()));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value3()));
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value4()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value5()));
					writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ValueConverter4.FormatNumber(piece.Value6()));
					break;
				case DataType2.Single:
					writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(piece.Value1()));
					break;
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			break;
		}
		case ValueKind5.Cursor:
		{
			PieceCursor cursor = (PieceCursor)cell.GetData();
			writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
			if (cursor.Index() != -1)
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(cursor.Index()));
			}
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatValue(cursor.Target()));
			writer.WriteEndElement();
			break;
		}
		case ValueKind5.Error:
		{
			ErrorValue2 error = (ErrorValue2)cell.GetData();
			writer.WriteStartElement(CellsColor.Decode("of\u00fdq\u0010\u0007A^OKY\u00006\u000f\u0014\u0012\u0007", num3));
			if (!error.IsSet())
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), CellsColor.Decode("_E]Sh\u0016", num3));
			}
			if (error.IsCustom())
			{
				writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), CellsColor.Decode("of\u00fdq\u0010\u0007h}", num3));
			}
			writer.WriteAttributeString(CellsColor.Decode("Ww|n\u0010", num3), ValueConverter4.FormatNumber(error.Code()));
			if (error.Source() != null)
			{
				writer.WriteAttributeString(CellsColor.Decode("T`jk\u0002\u0018zC", num3), ElementNode.ToValueText(error.Source()));
			}
			writer.WriteEndElement();
			break;
		}
		}
		writer.WriteEndElement();
	}
}
