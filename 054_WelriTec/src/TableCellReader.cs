/// <summary>
/// Builds a TableCell from a "tc" element, registers it with context.method_5, and dispatches each
/// child element by name until method_16("tc") returns false, then closes with method_8(TableCell).
/// </summary>
internal class TableCellReader
{
	private TableCellReader()
	{
	}

	internal static void ReadTableCell(WordReaderContext context)
	{
		WelriTec.TableCell cell = new WelriTec.TableCell(context.__nf5bc1917cc09e87bf804fa7f());
		context.method_5(cell);
		var reader = context.imethod_1();
		while (reader.method_16("tc"))
		{
			string elementName = reader.method_6();
			switch (elementName)
			{
			case "pPr":
				// pPr swaps in a fresh, cell-owned paragraph format before reading, and passes no
				// character format.
				cell.ParagraphFormat = new WelriTec.Formatting.ParagraphFormat((WelriTec.Interface.IDocument)cell.Document);
				cell.ParagraphFormat.SetOwner((WelriTec.OwnerHolder)cell);
				ParagraphFormatReader.smethod_0(context, cell.ParagraphFormat, null);
				break;
			case "tcPr":
				CellFormatReader.smethod_0(context, cell.CellFormat);
				break;
			case "tcW":
				reader.method_57(cell.CellFormat);
				break;
			// Content elements go to the unknown-element handler rather than the cell format.
			case "altChunk":
			case "bookmarkEnd":
			case "bookmarkStart":
			case "permEnd":
			case "permStart":
			case "tbl":
			case "sdt":
			case "p":
				if (context.vmethod_5())
				{
					UnknownElementWriter.smethod_2(context);
				}
				else
				{
					UnknownElementReader.smethod_2(context);
				}
				break;
			// Any other name is read as a cell format property.
			default:
				CellFormatReader.smethod_1(context, cell.CellFormat);
				break;
			}
		}
		context.method_8(WelriTec.Documents.DocumentObjectType.TableCell);
	}
}
