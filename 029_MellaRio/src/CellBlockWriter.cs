/*
 * Converts a tree of FormulaNode2 objects into one byte array in two passes. MeasureNode walks the
 * tree to find the total size, and BuildRecordBytes then allocates the buffer, adds an optional
 * 2-byte length prefix and an optional 4-byte header, and calls WriteNode to fill it. WriteNode
 * emits each node's children before the node's own bytes. Byte chunks held in chunks are appended
 * after the written tree, and extraLength holds their total size. The flags byte packs boolean
 * state, and needsHeader is cleared after a build uses it.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellBlockWriter
{
	private static char[] OperatorChars;

	private static string DefaultText;

	private int extraLength;

	private ArrayList chunks;

	private Cell3 owner;

	private int ColumnCount;

	private int ColumnOrigin;

	private Workbook2 output;

	private byte flags;

	private bool needsHeader;

	public Cell3 Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	public int RowIndex
	{
		get
		{
			return ColumnCount;
		}
		set
		{
			ColumnCount = value;
		}
	}

	public int ColumnIndex
	{
		get
		{
			return ColumnOrigin;
		}
		set
		{
			ColumnOrigin = value;
		}
	}

	internal void Initialize(Cell3 cell, int rowIndex, int columnIndex, int flagBits)
	{
		owner = cell;
		ColumnCount = rowIndex;
		ColumnOrigin = columnIndex;
		// Casting to byte keeps only the low 8 bits of flagBits.
		flags = (byte)flagBits;
		extraLength = 0;
		chunks = new ArrayList();
	}

	internal bool IsPrimary()
	{
		return (flags & 1) != 0;
	}

	internal void IsPrimary(bool value)
	{
		if (value)
		{
			flags |= 1;
			return;
		}
		// The mask 254 clears only bit 0x01 and leaves other flag bits, such as 0x10, as they are.
		flags &= 254;
	}

	internal bool HasCachedResult
	{
		get
		{
			return (flags & 0x10) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 16;
				return;
			}
			// The mask 239 clears only bit 0x10.
			flags &= 239;
		}
	}

	internal CellBlockWriter(Workbook2 workbook)
	{
		output = workbook;
		extraLength = 0;
		chunks = new ArrayList();
	}

	internal byte[] BuildRecordBytes(FormulaNode2 node, OperandKind kind, ParseOptions options, bool withLength)
	{
		// MeasureNode can change the tree before it is written: it adds 32 to some nodes' first
		// token byte.
		int length = MeasureNode(node, kind, options, false);
		if (needsHeader)
		{
			length += 4;
		}
		int prefixLength = withLength ? 2 : 0;
		byte[] buffer = new byte[length + prefixLength];
		int offset = 0;
		if (withLength)
		{
			// The first two bytes of BitConverter.GetBytes(length) are copied. On a little-endian
			// machine these are the low 16 bits, so a length of 10 is written as 10, 0. The prefix
			// does not count itself.
			Array.Copy(BitConverter.GetBytes(length), 0, buffer, 0, 2);
			offset = 2;
		}
		if (needsHeader)
		{
			buffer[offset++] = 25;
			buffer[offset++] = 1;
			// The two bytes after 25, 1 are skipped, so they stay zero.
			offset += 2;
			needsHeader = false;
		}
		offset = WriteNode(node, buffer, offset);
		if (extraLength == 0)
		{
			return buffer;
		}
		byte[] result = new byte[buffer.Length + extraLength];
		Array.Copy(buffer, 0, result, 0, buffer.Length);
		int position = buffer.Length;
		for (int i = 0; i < chunks.Count; i++)
		{
			byte[] chunk = (byte[])chunks[i];
			Array.Copy(chunk, 0, result, position, chunk.Length);
			position += chunk.Length;
		}
		// Setting chunks to null means Initialize, which creates a new list, must run before
		// chunks are queued again.
		chunks = null;
		extraLength = 0;
		return result;
	}

	private int MeasureNode(FormulaNode2 node, OperandKind kind, ParseOptions options, bool convertToArray)
	{
		int childrenLength = 0;
		OperandKind[] operandKinds = GetOperandKinds(node, kind, options);
		// With conversion on, a first token byte in 65–73 or 90–93 is raised by 32. For example,
		// 65 becomes 97 and 90 becomes 122. The node's own array is changed.
		if (kind != OperandKind.Array && convertToArray)
		{
			byte token = node.pdh()[0];
			if ((token >= 65 && token <= 73) || (token >= 90 && token <= 93))
			{
				node.pdh()[0] += 32;
			}
		}
		if (node.pdk() != NodeKind.Operand && node.pdj() != null && node.pdj().Count > 0)
		{
			for (int i = 0; i < node.pdj().Count; i++)
			{
				FormulaNode2 child = (FormulaNode2)node.pdj()[i];
				OperandKind childKind;
				// With no kinds, each child is measured as Value. Children past the end of the
				// array reuse the last kind, so with two kinds, child 4 gets kinds[1].
				if (operandKinds == null || operandKinds.Length == 0)
				{
					childKind = OperandKind.Value;
				}
				else if (i < operandKinds.Length)
				{
					childKind = operandKinds[i];
				}
				else
				{
					childKind = operandKinds[operandKinds.Length - 1];
				}
				bool childConvert = convertToArray;
				// Once a parent converts, every descendant converts. Otherwise, Cell converts only
				// Array children, ArrayFormula and DefinedName also convert Value children, and
				// any other option converts none.
				if (!childConvert)
				{
					switch (options)
					{
					case ParseOptions.Cell:
						childConvert = childKind == OperandKind.Array;
						break;
					case ParseOptions.ArrayFormula:
					case ParseOptions.DefinedName:
						childConvert = childKind == OperandKind.Array || childKind == OperandKind.Value;
						break;
					}
				}
				childrenLength += MeasureNode(child, childKind, options, childConvert);
			}
		}
		int length = childrenLength + node.pdh().Length;
		switch (node.pdk())
		{
		case NodeKind.Function:
		{
			string name = node.pdg();
			if (name != null && name == RecordTableEnumerator.b("", 6))
			{
				// Reserves 4 bytes per child for marker bytes.
				length += node.pdj().Count * 4;
			}
			break;
		}
		case NodeKind.CustomFunction:
			// Matches the 4 trailing bytes that WriteNode adds after a custom function's
			// arguments.
			length += 4;
			break;
		case NodeKind.Union:
			// Matches the 16 separator byte that WriteNode writes after each union child except
			// the first.
			length += node.pdj().Count - 1;
			break;
		}
		return length;
	}

	internal int WriteNode(FormulaNode2 node, byte[] buffer, int offset)
	{
		NodeKind kind = node.pdk();
		if (kind == NodeKind.Operand)
		{
			Array.Copy(node.pdh(), 0, buffer, offset, node.pdh().Length);
			offset += node.pdh().Length;
			return offset;
		}
		switch (kind)
		{
		case NodeKind.Function:
			if (node.pdj() != null && node.pdj().Count > 0)
			{
				string name = node.pdg();
				if (name != null && name == RecordTableEnumerator.b("", 10))
				{
					int jumpStart = 0;
					for (int i = 0; i < node.pdj().Count; i++)
					{
						offset = WriteNode((FormulaNode2)node.pdj()[i], buffer, offset);
						switch (i)
						{
						case 0:
							// Writes 25, 2 and two placeholder bytes after the first child.
							// jumpStart points just past these bytes, so the placeholder is at
							// jumpStart−2.
							buffer[offset] = 25;
							buffer[offset + 1] = 2;
							offset += 4;
							jumpStart = offset;
							break;
						case 1:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							if (node.pdj().Count <= 2)
							{
								buffer[offset + 2] = 3;
								buffer[offset + 3] = 0;
								offset += 4;
								// The placeholder gets the distance from jumpStart to here. If the
								// second child takes 3 bytes, the distance is 3+4=7.
								Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
							}
							else
							{
								offset += 4;
								Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
								// Fills the first placeholder and then moves jumpStart, so the
								// third child's case patches the 25, 8 entry written here.
								jumpStart = offset;
							}
							break;
						case 2:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							buffer[offset + 2] = 3;
							buffer[offset + 3] = 0;
							offset += 4;
							// Adds 3 to the distance. With a 5-byte third child, the value is
							// 5+4+3=12. Children after the third get no marker bytes.
							Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart + 3)), 0, buffer, jumpStart - 2, 2);
							break;
						}
					}
				}
				else
				{
					for (int i = 0; i < node.pdj().Count; i++)
					{
						offset = WriteNode((FormulaNode2)node.pdj()[i], buffer, offset);
					}
				}
			}
			Array.Copy(node.pdh(), 0, buffer, offset, node.pdh().Length);
			offset += node.pdh().Length;
			return offset;
		case NodeKind.CustomFunction:
			Array.Copy(node.pdh(), 0, buffer, offset, node.pdh().Length);
			offset += node.pdh().Length;
			if (node.pdj() != null && node.pdj().Count > 0)
			{
				for (int i = 0; i < node.pdj().Count; i++)
				{
					offset = WriteNode((FormulaNode2)node.pdj()[i], buffer, offset);
				}
			}
			// The node bytes come first, then the arguments, then 4 bytes: 98 if the first token
			// byte is 99, else 66; the child count plus one (3 for two children); then 255. The
			// fourth byte is skipped.
			buffer[offset] = (byte)((node.pdh()[0] != 99) ? 66 : 98);
			buffer[offset + 1] = (byte)((node.pdj() != null) ? (node.pdj().Count + 1) : 1);
			buffer[offset + 2] = 255;
			offset += 4;
			return offset;
		case NodeKind.Union:
			if (node.pdj() != null && node.pdj().Count > 0)
			{
				for (int i = 0; i < node.pdj().Count; i++)
				{
					offset = WriteNode((FormulaNode2)node.pdj()[i], buffer, offset);
					if (i != 0)
					{
						// For three children, the output is c0 c1 16 c2 16 followed by the closing
						// 21.
						buffer[offset++] = 16;
					}
				}
			}
			buffer[offset++] = 21;
			return offset;
		default:
			// Other kinds are written in postfix order: children first, then the node's own bytes.
			if (node.pdj() != null && node.pdj().Count > 0)
			{
				for (int i = 0; i < node.pdj().Count; i++)
				{
					offset = WriteNode((FormulaNode2)node.pdj()[i], buffer, offset);
				}
			}
			Array.Copy(node.pdh(), 0, buffer, offset, node.pdh().Length);
			offset += node.pdh().Length;
			return offset;
		}
	}
}
