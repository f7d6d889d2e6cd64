/*
 * Turns a byte-encoded token stream, taken from a cell's formula data or from a supplied array,
 * into a tree of FormulaNode2 nodes. ReadRecord walks the tokens and keeps a stack of finished
 * subtrees. Operator tokens pop their operands through AttachOperands. Function tokens go through
 * ReadFunction and CreateFunctionNode, which pop a fixed number of arguments and push the new
 * node. Attribute tokens go to ReadAttribute, which can call ReadRecord again on slices of the
 * stream. Array values are decoded by ReadArray from a block that follows the token stream.
 */
using System;
using System.Text;
using System.Collections;

internal partial class RecordReader 
{
	/// <summary>
	/// Book passed to every FormulaNode2 this reader creates.
	/// </summary>
	private Workbook2 workbook;
	/// <summary>
	/// ReadRecord clears this flag at the start of each call.
	/// </summary>
	internal bool stopRequested = false;

	internal RecordReader(Workbook2 book)
	{
		workbook = book;
	}

	/// <summary>
	/// Returns the node built from the last token read, or null when a token is unrecognised.
	/// Tokens that do not end the stream push their node onto gridx, and later operator and
	/// function tokens pop from gridx, so the tree grows bottom-up.
	/// </summary>
	internal FormulaNode2 ReadRecord(Cell3 cell, byte[] data, int offset)
	{
		ArrayList gridx;
		FormulaNode2 rfirst;
		FormulaNode2 last;
		ushort len;
		int dataEnd;
		int tmpEnd;
		ushort row;
		byte column;
		Cell3 sourceCell;
		int tokenSize;

		stopRequested = false;

		// With no data, the cell's own bytes are read and their first two bytes give the stream
		// length. For example, a prefix of 05 00 gives len 5, offset 2 and dataEnd 7.
		if (data == null)
		{
			data = cell.GetData();
			len = System.BitConverter.ToUInt16(data, 0);
			offset = 2;
			tmpEnd = dataEnd = offset + len;
		}
		else if (offset == -1)
		{
			// Offset -1 marks a length-prefixed array, as used by the recursive call for token 1.
			len = System.BitConverter.ToUInt16(data, 0);
			offset = 2;
			tmpEnd = dataEnd = offset + len;
		}
		else
		{
			// Otherwise the whole array, starting at the given offset, is the stream, and dataEnd
			// is its length.
			len = (ushort) data.Length;
			dataEnd = len;
			tmpEnd = len;
		}

		// Operand stack of finished subtrees; the top is the last element.
		gridx = new ArrayList();
		rfirst = null;

		while (offset < dataEnd)
		{
			byte token = data[offset];
			switch (token)
			{
				// Reads a 16-bit row and a column byte. When they differ from this cell's
				// position, the formula data of that other cell is parsed in its place and
				// returned at once. Bytes after this token are never read, and an empty source
				// gives null.
				case 1:
					row = System.BitConverter.ToUInt16(data, offset + 1);
					column = data[offset + 3];
					sourceCell = cell;
					if (cell.GetRow() != row || cell.GetColumn() != column)
					{
						sourceCell = cell.Workbook2().GetCell(row, column, false);
					}
					if (sourceCell.Data() == null)
					{
						return null;
					}
					return ReadRecord(cell, sourceCell.Data().GetFormulaData(), -1);
				// Binary operator: the two top stack entries become its children. It returns
				// immediately only when nothing else is left on the stack and the array is
				// exhausted.
				case 3:
				case 4:
				case 5:
					rfirst = new FormulaNode2(workbook);
					rfirst.SetText("");
					rfirst.SetBytes(new byte[1]);
					rfirst.GetBytes()[0] = token;
					AttachOperands(rfirst, gridx);
					offset++;
					if (gridx.Count == 0 && offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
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
					// Same one-byte binary form, but the node is returned as soon as the array
					// ends, whatever remains on the stack.
					rfirst = new FormulaNode2(workbook);
					rfirst.SetText("");
					rfirst.SetBytes(new byte[1]);
					rfirst.GetBytes()[0] = token;
					AttachOperands(rfirst, gridx);
					offset++;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 18:
					// One-byte token that makes no node.
					offset++;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					break;
				case 19:
				case 20:
				case 21:
					// Unary form: the top stack entry is wrapped as the only child and replaced in
					// place, so the stack depth does not change. An empty stack makes the whole
					// parse null.
					if (gridx.Count < 1)
					{
						return null;
					}
					rfirst = new FormulaNode2(workbook);
					rfirst.SetText("");
					rfirst.SetBytes(new byte[1]);
					rfirst.GetBytes()[0] = token;
					rfirst.SetKind(NodeKind.Operator);
					last = (FormulaNode2)gridx[gridx.Count - 1];
					last.SetParent(rfirst);
					rfirst.SetChildren(new ArrayList());
					rfirst.GetChildren().Add(last);
					gridx[gridx.Count - 1] = rfirst;
					offset++;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					break;
				case 22:
					// One-byte operand with no text and no children.
					rfirst = new FormulaNode2(workbook);
					rfirst.SetBytes(new byte[1]);
					rfirst.GetBytes()[0] = 22;
					rfirst.SetKind(NodeKind.Operand);
					offset++;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 23:
					// Bit 0 of the third byte doubles the character count taken from the second
					// byte; 3 header bytes are added. For example, count 4 with the bit set gives
					// 4*2+3 = 11 bytes.
					if ((data[offset + 2] & 1) != 0)
					{
						tokenSize = data[offset + 1] * 2 + 3;
					}
					else
					{
						tokenSize = data[offset + 1] + 3;
					}
					rfirst = CopyToken(data, offset, tokenSize);
					offset += tokenSize;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 24:
					// The sub-byte selects a 14- or 6-byte token; any other sub-byte consumes just
					// this one byte.
					if (data[offset + 1] == 25)
					{
						tokenSize = 14;
					}
					else if (data[offset + 1] == 29 || data[offset + 1] == 7)
					{
						tokenSize = 6;
					}
					else
					{
						offset++;
						break;
					}
					rfirst = CopyToken(data, offset, tokenSize);
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					offset += tokenSize;
					break;
				case 25:
					// Sub-bytes above 2 are handed to ReadAttribute, which moves offset itself
					// through ref. Other sub-bytes skip 4 bytes. A null result only ends the parse
					// when data is exhausted.
					if (data[offset + 1] > 2)
					{
						rfirst = ReadAttribute(data, ref offset, gridx, cell);
						if (rfirst == null)
						{
							if (offset >= data.Length)
							{
								return null;
							}
						}
						else if (offset < data.Length)
						{
							if (rfirst.GetText() != "")
							{
								gridx.Add(rfirst);
							}
						}
						else
						{
							// At the end of the array, a node with text is returned; otherwise the
							// stack top is the result.
							if (rfirst.GetText() != "")
							{
								return rfirst;
							}
							return (FormulaNode2)gridx[gridx.Count - 1];
						}
					}
					else
					{
						offset += 4;
					}
					break;
				case 28:
				case 29:
					// Fixed-size 2-byte token copied verbatim and pushed.
					rfirst = CopyToken(data, offset, 2);
					offset += 2;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 30:
					// Fixed-size 3-byte token.
					rfirst = CopyToken(data, offset, 3);
					offset += 3;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 31:
				case 37:
				case 45:
				case 69:
				case 77:
				case 101:
				case 109:
					// Fixed-size 9-byte token.
					rfirst = CopyToken(data, offset, 9);
					offset += 9;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 32:
				case 64:
				case 96:
					rfirst = new FormulaNode2(workbook);
					rfirst.SetText("");
					rfirst.SetBytes(new byte[1]);
					// The stored first byte is set to 96 for all three variants. The array values
					// are read from tmpEnd, which starts at dataEnd, just after the token stream.
					// ReadArray advances tmpEnd, so a second array token reads the next value
					// block. The token itself takes 8 bytes.
					rfirst.GetBytes()[0] = 96;
					ReadArray(rfirst, data, offset, ref tmpEnd);
					offset += 8;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 33:
				case 65:
				case 97:
					// ReadFunction pushes the node it builds, so it is not pushed here. The copied
					// first byte is set to 33 for all three variants.
					rfirst = ReadFunction(data, offset, gridx, cell);
					rfirst.SetBytes(new byte[3]);
					Array.Copy(data, offset, rfirst.GetBytes(), 0, 3);
					rfirst.GetBytes()[0] = 33;
					offset += 3;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					break;
				case 34:
				case 66:
				case 98:
					// The four token bytes are kept, with the first set to 34; the stack is not
					// pushed here.
					rfirst = ReadVariableFunction(data, offset, gridx, cell);
					rfirst.SetBytes(new byte[4]);
					Array.Copy(data, offset, rfirst.GetBytes(), 0, 4);
					rfirst.GetBytes()[0] = 34;
					offset += 4;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					break;
				case 35:
				case 36:
				case 44:
				case 67:
				case 68:
				case 76:
				case 99:
				case 100:
				case 108:
					rfirst = CopyToken(data, offset, 5);
					offset += 5;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 38:
				case 39:
				case 40:
				case 70:
				case 71:
				case 72:
				case 102:
				case 103:
				case 104:
					// 7-byte tokens skipped without creating a node.
					offset += 7;
					break;
				case 41:
				case 73:
				case 105:
					// 3-byte tokens skipped without creating a node.
					offset += 3;
					break;
				case 42:
				case 74:
				case 106:
					// Pushed without an end-of-array check, so the loop condition ends the parse.
					rfirst = CopyToken(data, offset, 5);
					offset += 5;
					gridx.Add(rfirst);
					break;
				case 43:
				case 75:
				case 107:
					rfirst = CopyToken(data, offset, 9);
					offset += 9;
					gridx.Add(rfirst);
					break;
				case 57:
				case 58:
				case 60:
				case 89:
				case 90:
				case 92:
				case 121:
				case 122:
				case 124:
					rfirst = CopyToken(data, offset, 7);
					offset += 7;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					rfirst = CopyToken(data, offset, 11);
					offset += 11;
					if (offset >= data.Length)
					{
						return rfirst;
					}
					gridx.Add(rfirst);
					break;
				// Any unlisted token makes the whole parse null.
				default:
					return null;
			}
		}
		// Reached when offset passes dataEnd. This is the last node created, not necessarily the
		// stack top.
		return rfirst;
	}

	/// <summary>
	/// Handles attribute tokens by the byte after the token. Every path moves offset past what it
	/// consumed, so the caller resumes at the right byte.
	/// </summary>
	private FormulaNode2 ReadAttribute(byte[] data, ref int offset, ArrayList stack, Cell3 cell)
	{
		FormulaNode2 rfirst = new FormulaNode2(workbook);
		byte attribute = data[offset + 1];
		FormulaNode2 last;
		ArrayList children;

		switch (attribute)
		{
			case 2:
				if (stack != null && stack.Count != 0)
				{
					offset = offset + 4;
				}
				return null;
			case 4:
			{
				// The stack top becomes the first child. Then a 16-bit choice count and count+1
				// 16-bit offsets are read. With count 2 and offsets {6,14,20}, choice 0 is 14-6-4
				// = 4 bytes from offset+10, and choice 1 is 2 bytes from offset+18. Each choice is
				// parsed separately in array mode, and offset then advances by the last offset
				// plus 8, here 28.
				last = (FormulaNode2)stack[stack.Count - 1];
				last.SetParent(rfirst);
				children = new ArrayList();
				children.Add(last);
				rfirst.SetChildren(children);
				stack.RemoveAt(stack.Count - 1);
				rfirst.SetKind(NodeKind.Function);
				rfirst.SetText("");
				int choiceCount = System.BitConverter.ToUInt16(data, offset + 2);
				int[] recordNewOffset = new int[choiceCount + 1];
				for (int i = 0; i < choiceCount + 1; i++)
				{
					int of = offset + 4 + 2 * i;
					recordNewOffset[i] = System.BitConverter.ToUInt16(data, of);
				}
				for (int j = 0; j < choiceCount; j++)
				{
					int partLength = recordNewOffset[j + 1] - recordNewOffset[j] - 4;
					byte[] tmp = new byte[partLength];
					Array.Copy(data, offset + 4 + recordNewOffset[j], tmp, 0, partLength);
					FormulaNode2 tmp3 = ReadRecord(cell, tmp, 0);
					rfirst.GetChildren().Add(tmp3);
					tmp3.SetParent(rfirst);
				}
				int skip = System.BitConverter.ToUInt16(data, offset + 4 + 2 * choiceCount);
				offset = offset + (skip + 8);
				return rfirst;
			}
			case 16:
				if (stack == null || stack.Count == 0)
				{
					return null;
				}
				// Wraps the stack top as the only child of a function node; the stack shrinks by
				// one.
				last = (FormulaNode2)stack[stack.Count - 1];
				last.SetParent(rfirst);
				children = new ArrayList();
				children.Add(last);
				rfirst.SetChildren(children);
				stack.RemoveAt(stack.Count - 1);
				rfirst.SetKind(NodeKind.Function);
				rfirst.SetText("");
				offset = offset + 4;
				return rfirst;
			case 64:
				// Consumes 4 bytes and gives an empty-text node that the caller does not push.
				rfirst.SetText("");
				offset = offset + 4;
				return rfirst;
			default:
				offset = offset + 4;
				return null;
		}
	}

	/// <summary>
	/// The top argumentCount-1 entries become children in stack order, but argumentCount entries
	/// are removed. The entry just below those children is dropped without becoming a child, and
	/// then the new node is pushed.
	/// </summary>
	private FormulaNode2 CreateUserFunctionNode(string name, int argumentCount, ArrayList stack, Cell3 cell)
	{
		FormulaNode2 rfirst = new FormulaNode2(workbook);
		
		rfirst.SetKind(NodeKind.Function);
		rfirst.SetText(name);
		ArrayList tmpx = new ArrayList();
		FormulaNode2 rtmp = null;
		for (int i = argumentCount - 1; i > 0; i--)
		{
			rtmp = (FormulaNode2)stack[stack.Count - i];
			rtmp.SetParent(rfirst);
			tmpx.Add(rtmp);
		}
		rfirst.SetChildren(tmpx);
		for (int i = 0; i < argumentCount; i++)
		{
			stack.RemoveAt(stack.Count - 1);
		}
		stack.Add(rfirst);
		return rfirst;
	}
	
	/// <summary>
	/// Takes the top argumentCount entries, bottom to top, as children, removes them and pushes the
	/// node. With stack [a,b,c,d] and 3 arguments, the children are b,c,d and the stack becomes
	/// [a,node]. Too short a stack makes the ArrayList indexer throw.
	/// </summary>
	private FormulaNode2 CreateFunctionNode(string name, int argumentCount, ArrayList stack, Cell3 cell)
	{
		FormulaNode2 rfirst = new FormulaNode2(workbook);
		
		rfirst.SetKind(NodeKind.Function);
		rfirst.SetText(name);
		ArrayList tmpx = new ArrayList();
		FormulaNode2 rtmp = null;
		for (int i = argumentCount; i > 0; i--)
		{
			rtmp = (FormulaNode2)stack[stack.Count - i];
			rtmp.SetParent(rfirst);
			tmpx.Add(rtmp);
		}
		rfirst.SetChildren(tmpx);
		for (int i = 0; i < argumentCount; i++)
		{
			stack.RemoveAt(stack.Count - 1);
		}
		stack.Add(rfirst);
		return rfirst;
	}
	
	private FormulaNode2 ReadFunction(byte[] data, int offset, ArrayList stack, Cell3 cell)
	{
		FormulaNode2 rfirst = new FormulaNode2(workbook);
		// The 16-bit id follows the token byte. Listed ids have fixed argument counts of 0 to 4
		// and empty names.
		ushort functionId = System.BitConverter.ToUInt16(data, offset + 1);
		BinaryConstants info;
		switch (functionId)
		{
			case 10:
			case 19:
			case 63:
			case 74:
			case 221:
				return CreateFunctionNode("", 0, stack, cell);
			case 2:
			case 3:
			case 15:
			case 16:
			case 17:
			case 18:
			case 20:
			case 21:
			case 22:
			case 23:
			case 24:
			case 25:
			case 26:
			case 32:
			case 33:
			case 38:
			case 67:
			case 68:
			case 69:
			case 71:
			case 72:
			case 73:
			case 76:
			case 77:
			case 83:
			case 86:
			case 98:
			case 99:
			case 105:
			case 111:
			case 113:
			case 118:
			case 126:
			case 127:
			case 128:
			case 129:
			case 140:
			case 141:
			case 190:
			case 229:
			case 230:
			case 231:
			case 232:
			case 233:
			case 234:
			case 279:
			case 294:
			case 296:
			case 342:
			case 343:
			case 347:
				return CreateFunctionNode("", 1, stack, cell);
			case 27:
			case 30:
			case 39:
			case 48:
			case 97:
			case 117:
			case 212:
			case 213:
			case 252:
			case 274:
			case 275:
			case 285:
			case 288:
			case 307:
			case 312:
			case 313:
			case 325:
			case 326:
			case 328:
			case 332:
			case 337:
			case 346:
				return CreateFunctionNode("", 2, stack, cell);
			case 31:
			case 65:
			case 66:
			case 142:
			case 280:
			case 281:
			case 282:
			case 287:
			case 295:
			case 300:
			case 301:
			case 309:
			case 351:
				return CreateFunctionNode("", 3, stack, cell);
			case 119:
			case 143:
			case 273:
			case 286:
			case 293:
				return CreateFunctionNode("", 4, stack, cell);
		}
		// Any other id takes its name and argument count from BinaryConstants; an unknown id
		// throws with the id as its message.
		info = BinaryConstants.FindFunction(functionId);
		if (info == null)
		{
			throw new RecordException(ErrorCode.InvalidRecord, "" + functionId.ToString());
		}
		return CreateFunctionNode(info.Name, (int)info.ArgumentCount, stack, cell);
	}

	/// <summary>
	/// Pops two entries as children, like AttachOperands, but marks the node as a function.
	/// </summary>
	private void AttachArguments(FormulaNode2 node, ArrayList stack)
	{
		node.SetKind(NodeKind.Function);
		FormulaNode2 tmp = (FormulaNode2)stack[stack.Count - 2];
		tmp.SetParent(node);
		tmp = (FormulaNode2)stack[stack.Count - 1];
		tmp.SetParent(node);
		ArrayList tmpx = new ArrayList();
		tmpx.Add(stack[stack.Count - 2]);
		tmpx.Add(stack[stack.Count - 1]);
		stack.RemoveAt(stack.Count - 1);
		stack.RemoveAt(stack.Count - 1);
		node.SetChildren(tmpx);
	}

	/// <summary>
	/// The second entry from the top becomes the first child and the top becomes the second. For
	/// example, [x,y] yields children x,y and an empty stack.
	/// </summary>
	private void AttachOperands(FormulaNode2 node, ArrayList stack)
	{
		node.SetKind(NodeKind.Operator);
		FormulaNode2 rtmp = null;
		ArrayList tmpx = new ArrayList();
		
		rtmp = (FormulaNode2)stack[stack.Count - 2];
		rtmp.SetParent(node);
		tmpx.Add(rtmp);
		rtmp = (FormulaNode2)stack[stack.Count - 1];
		rtmp.SetParent(node);
		tmpx.Add(rtmp);
		stack.RemoveAt(stack.Count - 1);
		stack.RemoveAt(stack.Count - 1);
		node.SetChildren(tmpx);
	}

	/// <summary>
	/// Header: the column byte and the 16-bit row count are each stored minus one, so 0 and 0 mean
	/// a 1×1 array. The single child is the jagged object array, filled row by row. arrayOffset
	/// ends after the last value.
	/// </summary>
	private void ReadArray(FormulaNode2 node, byte[] data, int offset, ref int arrayOffset)
	{
		int columns = data[arrayOffset] + 1;
		int rows = System.BitConverter.ToUInt16(data, arrayOffset + 1) + 1;
		object[][] obj;
		int sippletMark;
		string text;

		node.SetChildren(new System.Collections.ArrayList());
		obj = new object[rows][];
		node.GetChildren().Add(obj);
		arrayOffset = arrayOffset + 3;

		for (int j = 0; j < rows; j++)
		{
			obj[j] = new object[columns];
			for (int i = 0; i < columns; i++)
			{
				byte x = data[arrayOffset];
				switch (x)
				{
					// Eight bytes skipped after the type byte; the entry stays null.
					case 0x00:
						arrayOffset = arrayOffset + 9;
						break;
					case 0x01:
						arrayOffset = arrayOffset + 1;
						obj[j][i] = System.BitConverter.ToDouble(data, arrayOffset);
						arrayOffset = arrayOffset + 8;
						break;
					case 0x02:
						arrayOffset = arrayOffset + 1;
						// 16-bit character count, then a flag byte: nonzero means UTF-16 with two
						// bytes per character, zero means one byte per character. For example,
						// count 3 with a zero flag reads 3 ASCII bytes and advances 7 in all,
						// counting the type byte.
						sippletMark = System.BitConverter.ToUInt16(data, arrayOffset);
						if (sippletMark == 0)
						{
							arrayOffset = arrayOffset + 3;
						}
						else if (data[arrayOffset + 2] != 0)
						{
							text = Encoding.Unicode.GetString(data, arrayOffset + 3, sippletMark * 2);
							arrayOffset = arrayOffset + (3 + sippletMark * 2);
							obj[j][i] = text;
						}
						else
						{
							text = Encoding.ASCII.GetString(data, arrayOffset + 3, sippletMark);
							arrayOffset = arrayOffset + (3 + sippletMark);
							obj[j][i] = text;
						}
						break;
					case 0x04:
						// Boolean is true only when the byte is exactly 1; the value occupies 9
						// bytes like the other fixed types.
						obj[j][i] = data[arrayOffset + 1] == 1;
						arrayOffset = arrayOffset + 9;
						break;
					case 0x10:
						obj[j][i] = ErrorConverter.FromCode(data[arrayOffset + 1]);
						arrayOffset = arrayOffset + 9;
						break;
				}
			}
		}
	}

	/// <summary>
	/// Copies exactly size raw bytes from offset into a new node and sets no kind or text. A copy
	/// past the array's end makes Array.Copy throw.
	/// </summary>
	private FormulaNode2 CopyToken(byte[] data, int offset, int size)
	{
		FormulaNode2 rfirst = new FormulaNode2(workbook);
		rfirst.SetBytes(new byte[size]);
		Array.Copy(data, offset, rfirst.GetBytes(), 0, size);
		return rfirst;
	}
}
