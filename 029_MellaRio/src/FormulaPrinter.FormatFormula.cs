/*
 * Turns a reverse-Polish formula token stream into infix formula text prefixed with '='. It walks
 * the bytes from a start offset to an end bound and dispatches on each token code. Operand tokens
 * append their text to the shared buffer and push the buffer position where that text starts onto
 * a stack. Operator tokens then use those positions to splice symbols, prefixes or parentheses
 * into the text already written. Unknown tokens, and external names of an unhandled kind, make the
 * method return null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// 公式处理类
/// </summary>
internal partial class FormulaPrinter
{
	/// <summary>
	/// 转为字符串
	/// </summary>
	/// <param name="offset">公式偏移量</param>
	/// <param name="length">公式字节长度，-1 表示未知</param>
	/// <param name="data">公式的字节流</param>
	/// <param name="row">相对引用所用的行</param>
	/// <param name="column">相对引用所用的列</param>
	/// <param name="isArray">是否按相对方式读取三维单元格引用</param>
	/// <returns>解析得到的公式，无法解析时为 null</returns>
	internal string FormatFormula(int offset, int length, byte[] data, int row, int column, bool isArray)
	{
		// The same key 5 is passed to every RecordTableEnumerator.b lookup in this method.
		int stringKey = 5;
		int end = data.Length;
		// Three framings choose the token start, the end bound and the position and
		// spareCounterOne fields, and each call resets them.
		if (length == -1)
		{
			// With an explicit offset but unknown length, tokens run to the end of the array, and
			// position and spareCounterOne are zeroed.
			if (offset != -1)
			{
				spareCounterOne = 0;
				position = 0;
				end = data.Length;
			}
			else
			{
				// Here the array begins with a 4-byte Int32 token length. For a prefix of 10,
				// tokens occupy bytes 4 to 13, end is 14 and position is 18.
				offset = 4;
				spareCounterOne = BitConverter.ToInt32(data, 0);
				position = offset + spareCounterOne + 4;
				end = offset + spareCounterOne;
			}
		}
		else
		{
			// With a known length, for example offset 20 and length 10, tokens end before byte 30
			// and position becomes 34.
			spareCounterOne = length;
			position = offset + length + 4;
			end = offset + length;
		}
		// buffer is an instance field recreated per call, so text from an earlier formula never
		// carries over.
		buffer = new StringBuilder(256);
		// Stack of buffer indexes, one per pending operand, each marking where that operand's text
		// begins. For the tokens 1, 2, 0x03, the buffer becomes "12" with starts [0, 1]. The
		// operator inserts '+' at 1, giving "1+2", and pops, leaving [0] as the start of the whole
		// sum.
		ArrayList starts = new ArrayList();
		while (offset < end)
		{
			int at;
			switch (data[offset])
			{
				// 二元运算符
				case 0x03:
					// Every binary operator follows this pattern and needs two operand entries on
					// the stack. Inserting at the right operand's start places the symbol between
					// the operands. Popping makes the left operand's start stand for the combined
					// expression.
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '+');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x04:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '-');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x05:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '*');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x06:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '/');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x07:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '^');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x08:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '&');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x09:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '<');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x0a:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, RecordTableEnumerator.b("", stringKey));
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x0b:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '=');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x0c:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, RecordTableEnumerator.b("", stringKey));
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x0d:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, '>');
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;
				case 0x0e:
				case 0x0f:
				case 0x10:
				case 0x11:
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, RecordTableEnumerator.b("", stringKey));
					starts.RemoveAt(starts.Count - 1);
					offset++;
					break;

				// 一元运算符
				case 0x12:
				case 0x13:
					// Prefix operators insert before the top operand but do not pop, because the
					// result still starts at the same index.
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, RecordTableEnumerator.b("", stringKey));
					offset++;
					break;
				case 0x14:
					// This operator is written after the operand's text, so it only appends.
					buffer.Append(RecordTableEnumerator.b("", stringKey));
					offset++;
					break;

				// 括号
				case 0x15:
					// Wraps the top operand in parentheses. Its start index still points at the
					// new "(", so it stays valid.
					at = (int)starts[starts.Count - 1];
					buffer.Insert(at, "(");
					buffer.Append(")");
					offset++;
					break;

				// 缺省参数
				case 0x16:
					// A missing argument pushes a start but writes no text, so the following
					// operators still find the operand count they expect.
					starts.Add(buffer.Length);
					offset++;
					break;

				// 字符串常量
				case 0x17:
					// Any exception while reading the length or characters, such as a read past
					// the end of data, becomes a CriteriaException with InvalidFormula.
					try
					{
						offset++;
						// The 16-bit character count is followed by 2 * count bytes of UTF-16
						// text, so the token spans 1 + 2 + 2 * count bytes.
						int count = BitConverter.ToUInt16(data, offset);
						starts.Add(buffer.Length);
						buffer.Append('"');
						if (count > 0)
						{
							string text = Encoding.Unicode.GetString(data, offset + 2, 2 * count);
							// Embedded quotes are doubled so the literal stays delimited by its
							// outer quotes.
							text = text.Replace("\"", "\"\"");
							// When baseRow is 1, the text goes through CellTokenMapper.EncodeName
							// before it is appended.
							if (baseRow == 1)
							{
								buffer.Append(CellTokenMapper.EncodeName(text));
							}
							else
							{
								buffer.Append(text);
							}
						}
						buffer.Append('"');
						offset += 2 * count + 2;
					}
					catch
					{
						throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", stringKey));
					}
					break;

				case 0x18:
				{
					// ReadOperand advances offset itself through ref, so no fixed step follows.
					string operand = ReadOperand(data, ref offset, row, column);
					starts.Add(buffer.Length);
					buffer.Append(operand);
					break;
				}
				case 0x19:
					offset++;
					// ApplyParentheses gets the stack and returns the offset after its token data.
					offset = ApplyParentheses(data, offset, starts);
					break;

				// 错误值
				case 0x1c:
					starts.Add(buffer.Length);
					offset++;
					// The byte after the token code is turned into error text by
					// CodeConverter.ByteToText, and the token is 2 bytes in all.
					buffer.Append(CodeConverter.ByteToText(data[offset]));
					offset++;
					break;

				// 逻辑值
				case 0x1d:
					offset++;
					starts.Add(buffer.Length);
					// Any nonzero byte selects the first of the two lookup texts.
					if (data[offset] != 0)
					{
						buffer.Append(RecordTableEnumerator.b("", stringKey));
					}
					else
					{
						buffer.Append(RecordTableEnumerator.b("", stringKey));
					}
					offset++;
					break;

				// 整数
				case 0x1e:
				{
					// An unsigned 16-bit integer after the code byte, 3 bytes in all, written in
					// invariant culture.
					ushort value = BitConverter.ToUInt16(data, offset + 1);
					starts.Add(buffer.Length);
					buffer.Append(value.ToString(CultureInfo.InvariantCulture));
					offset += 3;
					break;
				}

				// 浮点数
				case 0x1f:
				{
					double number = BitConverter.ToDouble(data, offset + 1);
					starts.Add(buffer.Length);
					// Values at or above 1e21, and magnitudes at or below 1e-21 (including 0), use
					// invariant ToString. Everything else, such as 0.5 or -1e25, goes to
					// ValueConverter2.DoubleToLongString.
					if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
					{
						buffer.Append(number.ToString(CultureInfo.InvariantCulture));
					}
					else
					{
						buffer.Append(ValueConverter2.DoubleToLongString(number));
					}
					offset += 9;
					break;
				}

				// 数组
				case 0x20:
				case 0x40:
				case 0x60:
					// WriteArrayConstant does not receive offset, and the token advances a fixed
					// 15 bytes.
					WriteArrayConstant(data, starts);
					offset += 15;
					break;

				// 函数
				case 0x21:
				case 0x41:
				case 0x61:
					offset++;
					// These codes differ only in bits 0x20, 0x40 and 0x60 and share handling, as
					// in the other groups. ParseFormula reads from the byte after the code, and
					// the token spans 3 bytes.
					ParseFormula(data, offset, starts);
					offset += 2;
					break;
				case 0x22:
				case 0x42:
				case 0x62:
					offset++;
					// DecodeTokens reads from the byte after the code, and this form spans 4
					// bytes.
					DecodeTokens(data, offset, starts);
					offset += 3;
					break;

				// 用户定义名称
				case 0x23:
				case 0x43:
				case 0x63:
					starts.Add(buffer.Length);
					offset++;
					// AppendNameReference writes into buffer directly, and the token spans 5
					// bytes.
					AppendNameReference(buffer, data, offset);
					offset += 4;
					break;

				// 单元格引用
				case 0x24:
				case 0x44:
				case 0x64:
					starts.Add(buffer.Length);
					offset++;
					// A 6-byte cell reference is rendered by ReadRangeExpression, 7 bytes in all.
					// The area form below reads 12 bytes, 13 in all.
					buffer.Append(ReadRangeExpression(data, offset));
					offset += 6;
					break;

				// 单元格区域引用
				case 0x25:
				case 0x45:
				case 0x65:
					starts.Add(buffer.Length);
					offset++;
					buffer.Append(ReadAreaReference(data, offset));
					offset += 12;
					break;

				case 0x26:
				case 0x46:
				case 0x66:
				case 0x27:
				case 0x47:
				case 0x67:
				case 0x28:
				case 0x48:
				case 0x68:
					// These tokens are skipped over their 7 bytes without pushing a start or
					// writing text.
					offset += 7;
					break;
				case 0x29:
				case 0x49:
				case 0x69:
					// Skipped over 3 bytes, likewise with no stack entry or text.
					offset += 3;
					break;

				// 无效引用
				case 0x2a:
				case 0x4a:
				case 0x6a:
					starts.Add(buffer.Length);
					// Writes fixed lookup text in place of the reference while still consuming the
					// full 7-byte or 13-byte token.
					buffer.Append(RecordTableEnumerator.b("", stringKey));
					offset += 7;
					break;
				case 0x2b:
				case 0x4b:
				case 0x6b:
					starts.Add(buffer.Length);
					buffer.Append(RecordTableEnumerator.b("", stringKey));
					offset += 13;
					break;

				// 相对引用
				case 0x2c:
				case 0x4c:
				case 0x6c:
					starts.Add(buffer.Length);
					offset++;
					// Unlike the plain references, these pass row and column so the result depends
					// on the formula's location.
					buffer.Append(ReadColumnReference(data, offset, row, column));
					offset += 6;
					break;
				case 0x2d:
				case 0x4d:
				case 0x6d:
					starts.Add(buffer.Length);
					offset++;
					buffer.Append(ReadRelativeArea(data, offset, row, column));
					offset += 12;
					break;

				// 外部名称
				case 0x39:
				case 0x59:
				case 0x79:
				{
					starts.Add(buffer.Length);
					offset++;
					// The 16-bit index maps through tokens.rgr().kmb to a book index. The token is
					// 9 bytes: code, index, a name index and two more bytes.
					int index = BitConverter.ToUInt16(data, offset);
					int bookIndex = tokens.rgr().kmb(index);
					Hyperlink3 book = null;
					// A book is used only when the list exists and the index is in range.
					// File-link books are treated like no book, which sends them to the local-name
					// branch.
					if (tokens.rgg() != null && bookIndex < tokens.rgg().Count)
					{
						book = tokens.rgg().ahio(bookIndex);
						if (book.IsFileLink())
						{
							book = null;
						}
					}
					offset += 2;
					// The name index is 1-based, hence the nameIndex - 1 lookups below.
					int nameIndex = BitConverter.ToUInt16(data, offset);
					if (book == null)
					{
						// Without a usable book, the name comes from tokens.rft(). A nonzero
						// cell.Index() is a 1-based sheet number whose name prefixes the text.
						CellRecord cell = tokens.rft().ouq(nameIndex - 1);
						if (cell.Index() != 0)
						{
							string sheetName = tokens.rgm(cell.Index() - 1).jvp();
							// The sheet name is wrapped when it contains any of three lookup
							// texts, reads as a number, or is accepted by
							// FormulaTokenEncoder.IsValidReference.
							if (sheetName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
								|| sheetName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
								|| sheetName.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
								|| SpreadsheetUtilities.IsNumericLiteral(sheetName)
								|| FormulaTokenEncoder.IsValidReference(sheetName))
							{
								sheetName = RecordTableEnumerator.b("", stringKey) + sheetName + RecordTableEnumerator.b("", stringKey);
							}
							buffer.Append(sheetName + RecordTableEnumerator.b("", stringKey) + cell.Text());
						}
						else
						{
							// A name with sheet index 0 is prefixed by lookup text when baseRow is
							// 1. Otherwise, if a full path exists, its file name and '!' are
							// written, and the file name is quoted when IsValidSheetNameText
							// accepts it.
							if (baseRow == 1)
							{
								buffer.Append(RecordTableEnumerator.b("", stringKey));
							}
							else if (tokens.rgl().GetFullPath() != null)
							{
								string fileName = PathUtil.GetFileName(tokens.rgl().GetFullPath());
								if (SpreadsheetUtilities.IsValidSheetNameText(fileName))
								{
									buffer.Append('\'');
									buffer.Append(fileName);
									buffer.Append('\'');
								}
								else
								{
									buffer.Append(fileName);
								}
								buffer.Append('!');
							}
							buffer.Append(cell.Text());
						}
					}
					else if (book.IsUrlLink())
					{
						// URL-link names are written upper-cased, with a lookup prefix when
						// baseRow is 1 and the name is reserved.
						CellRecord3 entry = (CellRecord3)book.Entries()[nameIndex - 1];
						if (baseRow == 1 && RecordDefinition.IsReservedName(entry.Text()))
						{
							buffer.Append(RecordTableEnumerator.b("", stringKey));
						}
						buffer.Append(entry.Text().ToUpper());
					}
					else if (book.Kind() == RecordKind2.External || book.Kind() == RecordKind2.ExternalPath)
					{
						string subAddress = null;
						// The sub-address comes from tokens.rgr().kma(index) and is ignored when
						// that index is out of range.
						if (book.SubAddresses() != null)
						{
							int subIndex = tokens.rgr().kma(index);
							if (subIndex >= 0 && subIndex < book.SubAddresses().Length)
							{
								subAddress = book.SubAddresses()[subIndex];
							}
						}
						// When baseRow is 1, the book is written as a bracketed rowIndex entry. If
						// rowIndex[bookIndex] is 2 and the sub-address is Sheet1, the text is
						// [2]Sheet1, wrapped in quotes when IsValidNamedRange accepts Sheet1.
						if (baseRow == 1)
						{
							bool quoted = subAddress != null && SpreadsheetUtilities.IsValidNamedRange(subAddress);
							if (quoted)
							{
								buffer.Append('\'');
							}
							buffer.Append('[');
							buffer.Append(rowIndex[bookIndex]);
							buffer.Append(']');
							if (subAddress != null)
							{
								buffer.Append(subAddress);
							}
							if (quoted)
							{
								buffer.Append('\'');
							}
						}
						else
						{
							// Otherwise the base address is always quoted. It is bracketed only
							// when a sub-address follows, as in '[base]sub'.
							buffer.Append('\'');
							if (subAddress != null)
							{
								buffer.Append('[');
							}
							buffer.Append(book.BaseAddress());
							if (subAddress != null)
							{
								buffer.Append(']');
								buffer.Append(subAddress);
							}
							buffer.Append('\'');
						}
						buffer.Append(RecordTableEnumerator.b("", stringKey));
						// The entry text is quoted when IsValidSheetNameText accepts it.
						CellRecord3 entry = (CellRecord3)book.Entries()[nameIndex - 1];
						bool quoteEntry = entry.Text() != null && SpreadsheetUtilities.IsValidSheetNameText(entry.Text());
						if (quoteEntry)
						{
							buffer.Append('\'');
						}
						buffer.Append(entry.Text());
						if (quoteEntry)
						{
							buffer.Append('\'');
						}
					}
					else if (book.Kind() == RecordKind2.DdeLink)
					{
						// DDE names use the bracketed rowIndex entry when baseRow is 1, and
						// otherwise the application and topic from SplitAddress. The item text is
						// always quoted and upper-cased.
						if (baseRow == 1)
						{
							buffer.Append('[');
							buffer.Append(rowIndex[bookIndex]);
							buffer.Append(']');
						}
						else
						{
							string application;
							string topic;
							book.SplitAddress(out application, out topic);
							buffer.Append(application);
							buffer.Append(RecordTableEnumerator.b("", stringKey));
							buffer.Append(topic);
						}
						buffer.Append(RecordTableEnumerator.b("", stringKey));
						CellRecord3 item = (CellRecord3)book.Entries()[nameIndex - 1];
						buffer.Append('\'');
						buffer.Append(item.Text().ToUpper());
						buffer.Append('\'');
					}
					else
					{
						// Any other book kind makes the whole formula unprintable.
						return null;
					}
					// Skips the name index and the two bytes after it.
					offset += 4;
					break;
				}

				// 三维单元格引用
				case 0x3a:
				case 0x5a:
				case 0x7a:
				{
					starts.Add(buffer.Length);
					offset++;
					// ReferenceCodec.FormatReference renders the 16-bit sheet index using tokens,
					// baseRow and rowIndex.
					string sheet = ReferenceCodec.FormatReference(BitConverter.ToUInt16(data, offset), tokens, baseRow, rowIndex);
					buffer.Append(sheet);
					buffer.Append('!');
					// Sheet text starting with '#' is written with '!' but no cell text, and the
					// remaining 8 bytes are skipped, keeping the 9-byte token length.
					if (sheet.Length != 0 && sheet[0] == '#')
					{
						offset += 8;
					}
					else
					{
						offset += 2;
						// isArray makes the cell part relative to row and column instead of
						// absolute.
						if (isArray)
						{
							buffer.Append(ReadColumnReference(data, offset, row, column));
						}
						else
						{
							buffer.Append(ReadRangeExpression(data, offset));
						}
						offset += 6;
					}
					break;
				}

				// 三维单元格区域引用
				case 0x3b:
				case 0x5b:
				case 0x7b:
				{
					starts.Add(buffer.Length);
					offset++;
					// Same layout with a 12-byte area, so the token is 15 bytes either way.
					string sheet = ReferenceCodec.FormatReference(BitConverter.ToUInt16(data, offset), tokens, baseRow, rowIndex);
					buffer.Append(sheet);
					buffer.Append('!');
					if (sheet.Length != 0 && sheet[0] == '#')
					{
						offset += 14;
					}
					else
					{
						offset += 2;
						buffer.Append(ReadAreaReference(data, offset));
						offset += 12;
					}
					break;
				}

				// 三维无效引用
				case 0x3c:
				case 0x5c:
				case 0x7c:
				{
					starts.Add(buffer.Length);
					offset++;
					string sheet = ReferenceCodec.FormatReference(BitConverter.ToUInt16(data, offset), tokens, baseRow, rowIndex);
					buffer.Append(sheet);
					// For an invalid 3D reference, sheet text starting with '#' gets '!', and
					// other sheet text gets a lookup text. This form is 9 bytes and the area form
					// below is 15.
					if (sheet[0] == '#')
					{
						buffer.Append('!');
					}
					else
					{
						buffer.Append(RecordTableEnumerator.b("", stringKey));
					}
					offset += 8;
					break;
				}
				case 0x3d:
				case 0x5d:
				case 0x7d:
				{
					starts.Add(buffer.Length);
					offset++;
					string sheet = ReferenceCodec.FormatReference(BitConverter.ToUInt16(data, offset), tokens, baseRow, rowIndex);
					buffer.Append(sheet);
					if (sheet[0] == '#')
					{
						buffer.Append('!');
					}
					else
					{
						buffer.Append(RecordTableEnumerator.b("", stringKey));
					}
					offset += 14;
					break;
				}

				default:
					// An unrecognised token code stops parsing with null instead of guessing its
					// length.
					return null;
			}
		}
		// The '=' prefix is added only after the token stream ends, so it never shifts the start
		// indexes used while building.
		buffer.Insert(0, '=');
		return buffer.ToString();
	}
}
