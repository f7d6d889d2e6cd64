/*
 * Turns a cell's stored formula bytes into text by walking a tree of token nodes. FormatFormula
 * looks at the cell's raw bytes and picks one of three paths: it redirects to another cell's data,
 * it reads a hyperlink record, or it formats the bytes directly through an overload. AppendToken
 * recurses over DocumentNode children and picks its output by the first byte of each node's
 * payload. It hands operands, ranges, areas and column references to helper readers. BuildRowIndex
 * and Release switch a numbering mode held in baseRow and rowIndex; while it is on, external links
 * print as bracketed numbers instead of addresses, so BuildRowIndex must run first for that
 * output.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaPrinter
{
	/// <summary>
	/// BuildRowIndex sets this to 1 and Release sets it to 0; IsActive and the token cases compare
	/// it with 1 to choose numbered link output.
	/// </summary>
	private int baseRow;

	/// <summary>
	/// Maps a link's position in the link list to a 1-based number that counts only links that are
	/// not file links and have a non-blank base address.
	/// </summary>
	private Hashtable rowIndex;

	private StringBuilder buffer;

	private WorkbookContext tokens;

	private Cell formula;

	private int spareCounterOne;

	private int position;

	/// <summary>
	/// Tests the high bit of a byte; for example, 0x81 gives true and 0x7F gives false.
	/// </summary>
	internal static bool IsBit7Set(byte value)
	{
		return (value & 0x80) != 0;
	}

	internal static bool IsBit6Set(byte value)
	{
		return (value & 0x40) != 0;
	}

	/// <summary>
	/// Rebuilds rowIndex from scratch on each call; skipped links get no key, so a Hashtable lookup
	/// for them returns null.
	/// </summary>
	internal void BuildRowIndex()
	{
		Hyperlink3 link = null;
		baseRow = 1;
		rowIndex = new Hashtable();
		int skipped = 0;
		for (int i = 0; i < tokens.rgg().Count; i++)
		{
			link = tokens.rgg().ahio(i);
			if (link.IsFileLink() || link.BaseAddress() == null || link.BaseAddress().Trim() == "")
			{
				skipped++;
				continue;
			}
			// Subtracting the running skip count keeps the numbers contiguous: if link 1 is
			// skipped, links 0 and 2 get numbers 1 and 2.
			rowIndex.Add(i, i + 1 - skipped);
		}
	}

	/// <summary>
	/// Turns numbering mode off, so later formatting prints link addresses instead of numbers.
	/// </summary>
	internal void Release()
	{
		baseRow = 0;
		rowIndex = null;
	}

	private bool IsActive
	{
		get
		{
			return baseRow == 1;
		}
	}

	internal FormulaPrinter(WorkbookContext context)
	{
		buffer = new StringBuilder();
		tokens = context;
	}

	private void AppendNameReference(StringBuilder builder, byte[] data, int offset)
	{
		// The stored index is 1-based, so one is subtracted before the lookup; a stored 1 selects
		// entry 0.
		int index = BitConverter.ToUInt16(data, offset) - 1;
		builder.Append(tokens.rft().ouq(index).Text());
	}

	/// <summary>
	/// Stores the cell in formula, then dispatches on byte 0 and byte 4 of its raw data; it returns
	/// null when the referenced cell, its handle or its link is missing.
	/// </summary>
	internal string FormatFormula(Cell cell)
	{
		formula = cell;
		int index = 4;
		byte[] data = cell.RawData();
		// When byte 0 is 7 and byte 4 is 1, the formula lives in another cell: a 32-bit row at
		// offset 5 and a 14-bit column at offset 9 locate it, and that cell's handle bytes are
		// formatted relative to this cell's row and column.
		if (data[index] == 1 && data[0] == 7)
		{
			int sourceRow = BitConverter.ToInt32(data, index + 1);
			int sourceColumn = ReferenceCodec.ReadUInt14(data, index + 5);
			Cell source = cell.Context().GetCell(sourceRow, sourceColumn);
			if (source == null)
			{
				return null;
			}
			if (source.Handle() == null)
			{
				return null;
			}
			return FormatFormula(-1, -1, source.Handle().abqy(), cell.Row(), cell.Column(), !source.Handle().abqx());
		}
		// The same layout with byte 4 equal to 2 points at a cell whose hyperlink record supplies
		// the text; each address part is written only when its matching test passes, with line
		// breaks between parts.
		if (data[index] == 2 && data[0] == 7)
		{
			int targetRow = BitConverter.ToInt32(data, index + 1);
			int targetColumn = ReferenceCodec.ReadUInt14(data, index + 5);
			Cell target = cell.Context().GetCell(targetRow, targetColumn, false);
			if (target.Link == null)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			HyperlinkRecord2 link = target.Link;
			stringBuilder.Append(Environment.NewLine);
			if (link.HasAddress())
			{
				stringBuilder.Append(link.FirstCellReference());
			}
			stringBuilder.Append(Environment.NewLine);
			if (link.HasNoAddress())
			{
				stringBuilder.Append(link.SecondCellReference());
			}
			stringBuilder.Append(Environment.NewLine);
			return stringBuilder.ToString();
		}
		// Any other layout formats this cell's own bytes in place.
		return FormatFormula(-1, -1, data, cell.Row(), cell.Column(), false);
	}

	/// <summary>
	/// Writes one node and, recursively, its children into builder; row and column pass down the
	/// tree unchanged for reading relative references, and offset tracks the read position in the
	/// payload, starting at the kind byte.
	/// </summary>
	internal void AppendToken(StringBuilder builder, DocumentNode node, int row, int column, bool isShared)
	{
		int offset = 0;
		byte[] data = node.Payload();
		switch (data[0])
		{
		// Binary operators print the left child, then the node's name as the operator, then the
		// right child, giving infix text.
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
			AppendToken(builder, (DocumentNode)node.Children()[0], row, column, isShared);
			builder.Append(node.Name());
			AppendToken(builder, (DocumentNode)node.Children()[1], row, column, isShared);
			break;
		// Prefix forms print the name before the single child; case 20 prints it after.
		case 18:
		case 19:
			builder.Append(node.Name());
			AppendToken(builder, (DocumentNode)node.Children()[0], row, column, isShared);
			break;
		case 20:
			AppendToken(builder, (DocumentNode)node.Children()[0], row, column, isShared);
			builder.Append(node.Name());
			break;
		case 21:
			builder.Append(Environment.NewLine);
			AppendToken(builder, (DocumentNode)node.Children()[0], row, column, isShared);
			builder.Append(Environment.NewLine);
			break;
		// A string literal holds a 16-bit character count at offset 1 followed by UTF-16 text of
		// twice that many bytes. In numbering mode the text passes through
		// CellTokenMapper.EncodeName. Any read failure, such as a count running past the payload,
		// becomes a CriteriaException with InvalidFormula.
		case 23:
			try
			{
				offset++;
				int length = BitConverter.ToUInt16(data, offset);
				builder.Append(Environment.NewLine);
				if (length > 0)
				{
					string item = Encoding.Unicode.GetString(data, offset + 2, 2 * length).Replace(Environment.NewLine, Environment.NewLine);
					if (baseRow == 1)
					{
						builder.Append(CellTokenMapper.EncodeName(item));
					}
					else
					{
						builder.Append(item);
					}
				}
				builder.Append(Environment.NewLine);
			}
			catch
			{
				throw new CriteriaException(StatusCode.InvalidFormula, Environment.NewLine);
			}
			break;
		case 24:
			builder.Append(ReadOperand(data, ref offset, row, column));
			break;
		case 25:
			if (node.Name() == null || node.Children().Count <= 0)
			{
				break;
			}
			builder.Append(node.Name());
			builder.Append(Environment.NewLine);
			for (int i = 0; i < node.Children().Count; i++)
			{
				AppendToken(builder, (DocumentNode)node.Children()[i], row, column, isShared);
			}
			builder.Append(Environment.NewLine);
			break;
		case 28:
			offset++;
			builder.Append(CodeConverter.ByteToText(data[offset]));
			break;
		case 29:
			if (data[1] == 0)
			{
				builder.Append(Environment.NewLine);
			}
			else
			{
				builder.Append(Environment.NewLine);
			}
			break;
		case 30:
		{
			// An unsigned 16-bit value at offset 1, printed with the invariant culture so the
			// digits do not depend on the current locale.
			ushort number = BitConverter.ToUInt16(data, 1);
			builder.Append(number.ToString(CultureInfo.InvariantCulture));
			break;
		}
		case 31:
		{
			double number = BitConverter.ToDouble(data, 1);
			// Values of at least 1E+21, or of magnitude at most 1E-21, use default formatting; all
			// others go through DoubleToLongString.
			if (number >= 1E+21 || Math.Abs(number) <= 1E-21)
			{
				builder.Append(number.ToString());
			}
			else
			{
				builder.Append(ValueConverter2.DoubleToLongString(number));
			}
			break;
		}
		// The first child holds jagged rows; columns are joined with commas and rows with
		// semicolons, so rows {1,2} and {3} print as 1,2;3.
		case 32:
		case 64:
		case 96:
		{
			object[][] rows = null;
			if (node.Children() != null && node.Children().Count != 0)
			{
				rows = (object[][])node.Children()[0];
			}
			for (int i = 0; i < rows.Length; i++)
			{
				for (int j = 0; j < rows[i].Length; j++)
				{
					builder.Append(rows[i][j].ToString());
					if (j != rows[i].Length - 1)
					{
						builder.Append(',');
					}
				}
				if (i != rows.Length - 1)
				{
					builder.Append(';');
				}
			}
			break;
		}
		// Prints the name, then each child in order, between line breaks.
		case 33:
		case 34:
		case 65:
		case 66:
		case 97:
		case 98:
			builder.Append(node.Name());
			builder.Append(Environment.NewLine);
			for (int i = 0; i < node.Children().Count; i++)
			{
				AppendToken(builder, (DocumentNode)node.Children()[i], row, column, isShared);
			}
			builder.Append(Environment.NewLine);
			break;
		case 35:
		case 67:
		case 99:
			AppendNameReference(builder, data, 1);
			break;
		case 36:
		case 68:
		case 100:
			builder.Append(ReadRangeExpression(data, 1));
			break;
		// Each group of kinds differs by 32 (for example 37, 69 and 101), and every kind in a
		// group shares one handler.
		case 37:
		case 69:
		case 101:
		case 45:
		case 77:
		case 109:
			builder.Append(ReadAreaReference(data, 1));
			break;
		case 42:
		case 74:
		case 106:
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			builder.Append(Environment.NewLine);
			break;
		case 44:
		case 76:
		case 108:
			builder.Append(ReadColumnReference(data, 1, row, column));
			break;
		// A 16-bit sheet index at offset 1 is resolved to a link position, and file links are
		// treated as no link; the 16-bit name index at offset 3 is 1-based.
		case 57:
		case 89:
		case 121:
		{
			offset++;
			int sheetIndex = BitConverter.ToUInt16(data, offset);
			int linkIndex = tokens.rgr().kmb(sheetIndex);
			Hyperlink3 link = null;
			if (tokens.rgg() != null && linkIndex < tokens.rgg().Count)
			{
				link = tokens.rgg().ahio(linkIndex);
				if (link.IsFileLink())
				{
					link = null;
				}
			}
			offset += 2;
			int nameIndex = BitConverter.ToUInt16(data, offset);
			if (link == null)
			{
				// Without a link, a name whose Index is 0 prints alone; otherwise it gets its
				// sheet name as a prefix, wrapped when the sheet name has line breaks, looks
				// numeric or parses as a reference.
				CellRecord name = tokens.rft().ouq(nameIndex - 1);
				if (name.Index() == 0)
				{
					builder.Append(name.Text());
				}
				else
				{
					string sheetName = tokens.rgm(name.Index() - 1).jvp();
					if (sheetName.IndexOf(Environment.NewLine) != -1 || sheetName.IndexOf(Environment.NewLine) != -1 || sheetName.IndexOf(Environment.NewLine) != -1 || SpreadsheetUtilities.IsNumericLiteral(sheetName) || FormulaTokenEncoder.IsValidReference(sheetName))
					{
						sheetName = Environment.NewLine + sheetName + Environment.NewLine;
					}
					builder.Append(sheetName + Environment.NewLine + name.Text());
				}
			}
			else if (link.IsUrlLink())
			{
				CellRecord3 entry = (CellRecord3)link.Entries()[nameIndex - 1];
				builder.Append(entry.Text().ToUpper());
			}
			else if (link.Kind() == RecordKind2.External)
			{
				string sheet = null;
				if (link.SubAddresses() != null)
				{
					int subIndex = tokens.rgr().kma(sheetIndex);
					if (subIndex >= 0 && subIndex < link.SubAddresses().Length)
					{
						sheet = link.SubAddresses()[subIndex];
					}
				}
				// In numbering mode the link prints as its rowIndex number in brackets, quoted
				// when the sheet passes IsValidNamedRange; otherwise the base address and sheet
				// are written inside single quotes.
				if (baseRow == 1)
				{
					bool quoted = sheet != null && SpreadsheetUtilities.IsValidNamedRange(sheet);
					if (quoted)
					{
						builder.Append('\'');
					}
					builder.Append('[');
					builder.Append(rowIndex[linkIndex]);
					builder.Append(']');
					if (sheet != null)
					{
						builder.Append(sheet);
					}
					if (quoted)
					{
						builder.Append('\'');
					}
				}
				else
				{
					builder.Append('\'');
					if (sheet != null)
					{
						builder.Append('[');
					}
					builder.Append(link.BaseAddress);
					if (sheet != null)
					{
						builder.Append(']');
						builder.Append(sheet);
					}
					builder.Append('\'');
				}
				builder.Append(Environment.NewLine);
				CellRecord3 entry = (CellRecord3)link.Entries()[nameIndex - 1];
				builder.Append(entry.Text().ToUpper());
			}
			else if (link.Kind() == RecordKind2.Dde)
			{
				// Prints either the bracketed number or the application and topic from
				// SplitAddress, followed by the quoted, upper-cased item name.
				if (baseRow == 1)
				{
					builder.Append('[');
					builder.Append(rowIndex[linkIndex]);
					builder.Append(']');
				}
				else
				{
					string application;
					string topic;
					link.SplitAddress(out application, out topic);
					builder.Append(application);
					builder.Append(Environment.NewLine);
					builder.Append(topic);
				}
				builder.Append(Environment.NewLine);
				CellRecord3 item = (CellRecord3)link.Entries()[nameIndex - 1];
				builder.Append('\'');
				builder.Append(item.Text().ToUpper());
				builder.Append('\'');
			}
			break;
		}
		case 58:
		case 90:
		case 122:
		{
			offset++;
			int sheetIndex = BitConverter.ToUInt16(data, offset);
			// The sheet prefix comes from ReferenceCodec.FormatReference, which receives the
			// numbering state; when the prefix starts with '#', the range bytes after the sheet
			// index are not read.
			string reference = ReferenceCodec.FormatReference(sheetIndex, tokens, baseRow, rowIndex);
			builder.Append(reference);
			builder.Append('!');
			if (reference[0] != '#')
			{
				offset += 2;
				builder.Append(ReadRangeExpression(data, offset));
			}
			break;
		}
		case 59:
		case 91:
		case 123:
		{
			offset++;
			int sheetIndex = BitConverter.ToUInt16(data, offset);
			// Same as the case above, except the bytes after the sheet index are read as an area
			// reference.
			string reference = ReferenceCodec.FormatReference(sheetIndex, tokens, baseRow, rowIndex);
			builder.Append(reference);
			builder.Append('!');
			if (reference[0] != '#')
			{
				offset += 2;
				builder.Append(ReadAreaReference(data, offset));
			}
			break;
		}
		}
	}
}
