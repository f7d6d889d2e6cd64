/*
 * Rebuilds formula text from a parsed formula tree by walking DocumentNode objects recursively and
 * appending to one shared StringBuilder. AppendFormula switches on the first payload byte of each
 * node. Operator and function nodes recurse into their children, while literal, reference and name
 * tokens are decoded from the remaining payload bytes, some through workbook lookups and helper
 * formatters. ReadText handles one token kind and advances the caller's offset by the bytes it
 * consumed. The row and column of the formula's own cell pass through every call so relative
 * references can be resolved.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaDecoder3
{
	/// <summary>
	/// Appends the text for one node and, through recursion, for its whole subtree. The node's
	/// payload must hold at least its token byte, since payload[0] is read unconditionally. The
	/// row, column and relative arguments are not used directly here; they are forwarded to
	/// children and to the reference formatters.
	/// </summary>
	internal void AppendFormula(StringBuilder builder, DocumentNode node, int row, int column, bool relative)
	{
		int key = 9;
		// Each branch that reads past the token byte starts from here, so offset 1 is the first
		// byte after the token.
		int offset = 0;
		byte[] payload = node.Payload();
		byte token = payload[0];
		switch (token)
		{
			// These tokens produce infix output: the first child, then the node's name, then the
			// second child. Two children are expected.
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
				AppendFormula(builder, (DocumentNode)node.Children()[0], row, column, relative);
				builder.Append(node.Name());
				AppendFormula(builder, (DocumentNode)node.Children()[1], row, column, relative);
				break;
			// Prefix form: the name is written before the single child.
			case 18:
			case 19:
				builder.Append(node.Name());
				AppendFormula(builder, (DocumentNode)node.Children()[0], row, column, relative);
				break;
			// Postfix form: the single child is written before the name.
			case 20:
				AppendFormula(builder, (DocumentNode)node.Children()[0], row, column, relative);
				builder.Append(node.Name());
				break;
			case 21:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				AppendFormula(builder, (DocumentNode)node.Children()[0], row, column, relative);
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
			case 23:
				try
				{
					string text;
					// Payload layout is a length byte at index 1, a flag byte at index 2 and the
					// characters from index 3. The length counts characters, not bytes.
					offset++;
					byte length = payload[offset];
					// A nonzero flag means the characters are stored as two-byte UTF-16 units, so
					// 2 * length bytes are decoded directly.
					if (payload[offset + 1] != 0)
					{
						text = Encoding.Unicode.GetString(payload, offset + 2, 2 * length);
					}
					else
					{
						// Otherwise each stored byte becomes the low byte of a UTF-16 unit and the
						// high byte stays zero. For example, length 2 with bytes 0x41 0x42 gives
						// buffer 41 00 42 00, which decodes as "AB". A zero source byte is stored
						// as 44 instead.
						byte[] buffer = new byte[2 * length];
						for (int index = 0; index < 2 * length; index++)
						{
							if (index % 2 == 0)
							{
								byte current = payload[index / 2 + offset + 2];
								if (current == 0)
								{
									buffer[index] = 44;
								}
								else
								{
									buffer[index] = current;
								}
							}
						}
						text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
					}
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					if (text != "")
					{
						text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
						builder.Append(text);
					}
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				catch
				{
					// Any failure while decoding, such as a length running past the payload, is
					// reported as a CriteriaException with StatusCode.InvalidFormula.
					throw new CriteriaException(StatusCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				break;
			case 24:
				{
					// ReadText starts with offset 0 and reads its kind byte from payload[1].
					string text = ReadText(payload, ref offset, row, column);
					builder.Append(text);
					break;
				}
			case 25:
				// Unlike the later function tokens, nothing at all is appended when the name is
				// null or the node has no children. When children exist, they are written back to
				// back with nothing added between them.
				if (node.Name() != null && node.Children().Count > 0)
				{
					builder.Append(node.Name());
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					for (int childIndex = 0; childIndex < node.Children().Count; childIndex++)
					{
						AppendFormula(builder, (DocumentNode)node.Children()[childIndex], row, column, relative);
					}
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				break;
			case 28:
				offset++;
				// The single byte after the token is turned into text by CodeConverter.
				builder.Append(CodeConverter.ByteToText(payload[offset]));
				break;
			case 29:
				// Only whether payload[1] is zero matters; it picks between two fixed texts.
				if (payload[1] != 0)
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				else
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				break;
			case 30:
				{
					// An unsigned 16-bit integer in bytes 1 and 2, written with invariant digits.
					ushort value = BitConverter.ToUInt16(payload, 1);
					builder.Append(value.ToString(CultureInfo.InvariantCulture));
					break;
				}
			case 31:
				{
					double number = BitConverter.ToDouble(payload, 1);
					// A double in bytes 1 to 8. Values of at least 1e21 and values whose magnitude
					// is at most 1e-21, including zero, use the default ToString. Everything else
					// goes through DoubleToLongString. The upper bound is tested on the signed
					// value, so -1e22 takes the second branch.
					if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
					{
						builder.Append(number.ToString());
					}
					else
					{
						builder.Append(ValueConverter2.DoubleToLongString(number));
					}
					break;
				}
			case 32:
			case 64:
			case 96:
				{
					// The first child is expected to be a jagged object array. Cells within a row
					// are joined with commas and rows are joined with semicolons, so {{1,2},{3}}
					// becomes "1,2;3".
					object[][] rows = null;
					if (node.Children() != null && node.Children().Count != 0)
					{
						rows = (object[][])node.Children()[0];
					}
					for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
					{
						for (int columnIndex = 0; columnIndex < rows[rowIndex].Length; columnIndex++)
						{
							builder.Append(rows[rowIndex][columnIndex]);
							if (columnIndex != rows[rowIndex].Length - 1)
							{
								builder.Append(',');
							}
						}
						if (rowIndex != rows.Length - 1)
						{
							builder.Append(';');
						}
					}
					break;
				}
			case 33:
			case 34:
			case 65:
			case 66:
			case 97:
			case 98:
				// The name is always written, followed by every child in order, again with no
				// separator added between them.
				builder.Append(node.Name());
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				for (int argIndex = 0; argIndex < node.Children().Count; argIndex++)
				{
					AppendFormula(builder, (DocumentNode)node.Children()[argIndex], row, column, relative);
				}
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
			case 35:
			case 67:
			case 99:
				// The three values in each of the following groups share one formatter. That
				// formatter reads its data from byte 1.
				AppendSheetName(builder, payload, 1);
				break;
			case 36:
			case 68:
			case 100:
				builder.Append(FormatCell(payload, 1));
				break;
			case 37:
			case 69:
			case 101:
				// The caller's relative flag is forwarded here, while the tokens below always pass
				// true.
				builder.Append(FormatArea(payload, 1, row, column, relative));
				break;
			case 42:
			case 74:
			case 106:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
			case 44:
			case 76:
			case 108:
				builder.Append(FormatRelativeCell(payload, 1, row, column));
				break;
			case 45:
			case 77:
			case 109:
				builder.Append(FormatArea(payload, 1, row, column, true));
				break;
			case 57:
			case 89:
			case 121:
				{
					offset++;
					// A 16-bit reference index in bytes 1 and 2. workbook.rgr().kmb maps it to an
					// index that is then used both in rgg() and in externalNames.
					int referenceIndex = BitConverter.ToUInt16(payload, offset);
					int bookIndex = workbook.rgr().kmb(referenceIndex);
					Hyperlink3 externalBook = null;
					// The external entry is kept only if it exists, is in range and is not a file
					// link. In every other case externalBook stays null and the local-name path
					// below is taken.
					if (workbook.rgg() != null && bookIndex < workbook.rgg().Count)
					{
						externalBook = workbook.rgg().ahio(bookIndex);
						if (externalBook.IsFileLink())
						{
							externalBook = null;
						}
					}
					offset += 2;
					// The 16-bit name index in bytes 3 and 4 is one-based, hence the nameIndex - 1
					// lookups that follow.
					int nameIndex = BitConverter.ToUInt16(payload, offset);
					if (externalBook == null)
					{
						CellRecord cellRecord = workbook.rft().ouq(nameIndex - 1);
						// An Index() of zero means the name is written without any sheet prefix.
						// Otherwise Index() - 1 selects the sheet passed to rgm.
						if (cellRecord.Index() == 0)
						{
							builder.Append(cellRecord.Text());
							break;
						}
						string sheetName = workbook.rgm(cellRecord.Index() - 1).jvp();
						// The sheet name is wrapped when it contains any of the three tested
						// texts, reads as a number, or passes ObveRoc.pfc.
						if (sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
							|| sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
							|| sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
							|| SpreadsheetUtilities.IsNumericLiteral(sheetName)
							|| ObveRoc.pfc(sheetName))
						{
							sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + sheetName +
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
						}
						builder.Append(sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cellRecord.Text());
						break;
					}
					// For URL links, only the upper-cased entry text is written, with no book or
					// sheet prefix.
					if (externalBook.IsUrlLink())
					{
						CellRecord3 record = (CellRecord3)externalBook.Entries()[nameIndex - 1];
						builder.Append(record.Text().ToUpper());
						break;
					}
					if (externalBook.Kind() == RecordKind2.External)
					{
						string subAddress = null;
						if (externalBook.SubAddresses() != null)
						{
							// The sub-address is used only when kma returns an index inside the
							// SubAddresses array; otherwise it stays null.
							int subIndex = workbook.rgr().kma(referenceIndex);
							if (subIndex >= 0 && subIndex < externalBook.SubAddresses().Length)
							{
								subAddress = externalBook.SubAddresses()[subIndex];
							}
						}
						// With base "Book.xls" and sub-address "Sheet1", this branch writes
						// '[Book.xls]Sheet1'. Without a sub-address it writes 'Book.xls'.
						if (formulaVersion != 1)
						{
							builder.Append('\'');
							if (subAddress != null)
							{
								builder.Append('[');
							}
							builder.Append(externalBook.BaseAddress());
							if (subAddress != null)
							{
								builder.Append(']');
								builder.Append(subAddress);
							}
							builder.Append('\'');
						}
						else
						{
							// In formula version 1 the book is written through externalNames.
							// Quotes are added only when a sub-address exists and
							// IsValidNamedRange accepts it.
							bool needsQuotes = subAddress != null && SpreadsheetUtilities.IsValidNamedRange(subAddress);
							if (needsQuotes)
							{
								builder.Append('\'');
							}
							builder.Append('[');
							builder.Append(externalNames[bookIndex]);
							builder.Append(']');
							if (subAddress != null)
							{
								builder.Append(subAddress);
							}
							if (needsQuotes)
							{
								builder.Append('\'');
							}
						}
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
						CellRecord3 entry = (CellRecord3)externalBook.Entries()[nameIndex - 1];
						builder.Append(entry.Text().ToUpper());
						break;
					}
					// For self references, the entry text is upper-cased and placed in single
					// quotes. External entries of any other kind append nothing.
					if (externalBook.Kind() == RecordKind2.SelfReference)
					{
						if (formulaVersion != 1)
						{
							string sheetPart;
							string namePart;
							externalBook.SplitAddress(out sheetPart, out namePart);
							builder.Append(sheetPart);
							builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
							builder.Append(namePart);
						}
						else
						{
							builder.Append('[');
							builder.Append(externalNames[bookIndex]);
							builder.Append(']');
						}
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
						CellRecord3 entry = (CellRecord3)externalBook.Entries()[nameIndex - 1];
						builder.Append('\'');
						builder.Append(entry.Text().ToUpper());
						builder.Append('\'');
					}
					break;
				}
			case 58:
			case 90:
			case 122:
				{
					offset++;
					int referenceIndex = BitConverter.ToUInt16(payload, offset);
					string bookPrefix = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, workbook.Sheets(), formulaVersion, externalNames);
					builder.Append(bookPrefix);
					builder.Append('!');
					// When the prefix starts with '#', the bytes after the reference index are
					// skipped and only the prefix and '!' are written. Otherwise the cell data
					// begins at byte 3.
					if (bookPrefix[0] != '#')
					{
						offset += 2;
						builder.Append(FormatCell(payload, offset));
					}
					break;
				}
			case 59:
			case 91:
			case 123:
				{
					offset++;
					int referenceIndex = BitConverter.ToUInt16(payload, offset);
					string areaPrefix = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, workbook.Sheets(), formulaVersion, externalNames);
					builder.Append(areaPrefix);
					builder.Append('!');
					if (areaPrefix[0] != '#')
					{
						offset += 2;
						builder.Append(FormatArea(payload, offset, row, column, relative));
					}
					break;
				}
			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
			// Token values not listed append nothing, so the subtree below an unknown node is
			// dropped.
			default:
				break;
		}
	}

	/// <summary>
	/// Decodes one token and moves offset past the bytes it consumed: 6 for kinds 7 and 29, 14 for
	/// kind 25, and 1 for anything else.
	/// </summary>
	private string ReadText(byte[] payload, ref int offset, int row, int column)
	{
		int key = 18;
		byte kind = payload[offset + 1];
		if (kind == 7)
		{
			// For kind 7, the row is the 16-bit value at payload[2] and the column is the byte at
			// payload[4], counted back from the advanced offset. A value is returned only when
			// there is a current cell and the cell exists. A string result is returned as is, and
			// every other case returns a fixed text.
			offset = offset + 6;
			if (currentCell != null)
			{
				Cell cell = currentCell.Worksheet().jvi().GetCell(BitConverter.ToUInt16(payload, offset - 4), payload[offset - 2] & 255);
				if (cell != null)
				{
					object value = cell.ComputedValue();
					if (value is string)
					{
						return (string)value;
					}

					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				}
			}

			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}

		if (kind == 25)
		{
			// The description is produced from offset before offset is advanced.
			string description = FormulaCodec.DescribeRecord(workbook.Sheets(), currentCell, payload, offset, row, column);
			offset = offset + 14;
			return description;
		}

		if (kind == 29)
		{
			// A 32-bit index at payload[2..5]. The result depends on which type workbook.rfn()
			// currently returns, and neither type yields a fixed fallback text.
			int index = BitConverter.ToInt32(payload, offset + 2);
			offset = offset + 6;
			if (workbook.rfn() is FormulaCell4)
			{
				FormulaCell4 formulaCell = (FormulaCell4)workbook.rfn();
				return formulaCell.FormatReference(index, formulaVersion);
			}
			else if (workbook.rfn() is PivotCache2)
			{
				PivotCache2 cache = (PivotCache2)workbook.rfn();
				return cache.GetSheetName(index);
			}
			else
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
		}

		// Unrecognised kinds consume one byte and return a fixed text.
		offset = offset + 1;
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
	}
}
