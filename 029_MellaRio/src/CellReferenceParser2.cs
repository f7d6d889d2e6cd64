/*
 * Turns a formula node tree into a byte array in two passes: SerializeNode walks the tree to get
 * the total size, then WriteNode fills a buffer of that size in postfix order, children before
 * their own payload. Serialize runs both passes and can add a two-byte length prefix and a
 * four-byte header. Bytes held in chunks, with their total length in extraLength, are appended
 * after the tree. A flags byte holds the locked and merged bits, and Initialize or the constructor
 * sets up a fresh chunk list.
 */
using System;
using System.Collections;

internal partial class CellReferenceParser2
{
	public EvaluationContext2 Header
	{
		get
		{
			return WorkbookContext;
		}
		set
		{
			WorkbookContext = value;
		}
	}

	public int FirstIndex
	{
		get
		{
			return firstColumn;
		}
		set
		{
			firstColumn = value;
		}
	}

	public int LastIndex
	{
		get
		{
			return firstRow;
		}
		set
		{
			firstRow = value;
		}
	}

	/// <summary>
	/// Only the low byte of options is kept in flags; extraLength and chunks are reset so no chunks
	/// from earlier use are appended.
	/// </summary>
	internal void Initialize(EvaluationContext2 context, int column, int row, int options)
	{
		WorkbookContext = context;
		firstColumn = column;
		firstRow = row;
		flags = (byte)options;
		extraLength = 0;
		chunks = new ArrayList();
	}

	internal bool IsLocked()
	{
	    return (flags & 1) != 0;
	}

	internal void IsLocked(bool value)
	{
		if (value)
		{
			flags |= 1;
			return;
		}
		// 254 clears bit 0 and leaves every other flag bit as it is.
		flags &= 254;
	}

	internal bool IsMerged
	{
		get
		{
			return (flags & 16) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 16;
				return;
			}
			// 239 clears bit 4 (value 16), the merged bit.
			flags &= 239;
		}
	}

	internal CellReferenceParser2(Workbook2 nameLookup)
	{
		NameLookup = nameLookup;
		extraLength = 0;
		chunks = new ArrayList();
	}

	internal byte[] Serialize(SpreadsheetNode node, ValueKind2 valueKind, ParseFlags parseFlags, bool withLength)
	{
		// The size pass must run before WriteNode because the buffer is allocated from its result.
		int size = SerializeNode(node, valueKind, parseFlags, false);
		if (needsHeader)
		{
			size += 4;
		}
		byte[] buffer = new byte[size + (withLength ? 2 : 0)];
		int offset = 0;
		if (withLength)
		{
			// The prefix counts the header and node bytes but not itself; only the first two bytes
			// of the int are copied, which on little-endian machines are its low 16 bits.
			Array.Copy(BitConverter.GetBytes(size), 0, buffer, 0, 2);
			offset = 2;
		}
		if (needsHeader)
		{
			// The header is 25, 1 and two bytes left zero by the new array; clearing needsHeader
			// means the next call writes no header unless it is set again.
			buffer[offset++] = 25;
			buffer[offset++] = 1;
			offset += 2;
			needsHeader = false;
		}
		WriteNode(node, buffer, offset);
		if (extraLength == 0)
		{
			return buffer;
		}
		// extraLength must equal the total length of all chunks, since the result is sized from it
		// before they are copied.
		byte[] result = new byte[buffer.Length + extraLength];
		Array.Copy(buffer, 0, result, 0, buffer.Length);
		int position = buffer.Length;
		for (int i = 0; i < chunks.Count; i++)
		{
			byte[] chunk = (byte[])chunks[i];
			Array.Copy(chunk, 0, result, position, chunk.Length);
			position += chunk.Length;
		}
		chunks = null;
		extraLength = 0;
		return result;
	}

	private int SerializeNode(SpreadsheetNode node, ValueKind2 valueKind, ParseFlags parseFlags, bool isArray)
	{
		int childrenSize = 0;
		ValueKind2[] childKinds = CompileTokens(node, valueKind, parseFlags);
		// In array context, a node whose own expected kind is not Array gets 32 added to its first
		// payload byte for the listed token values, e.g. 65 becomes 97.
		if (valueKind != ValueKind2.Array && isArray)
		{
			byte token = node.Payload()[0];
			switch (token)
			{
			case 65:
			case 66:
			case 67:
			case 68:
			case 69:
			case 70:
			case 71:
			case 72:
			case 73:
			case 90:
			case 91:
			case 92:
			case 93:
				node.Payload()[0] += 32;
				break;
			}
		}
		if (node.NodeKind != NodeKind3.Operand && node.Children() != null && node.Children().Count > 0)
		{
			for (int i = 0; i < node.Children().Count; i++)
			{
				SpreadsheetNode child = (SpreadsheetNode)node.Children()[i];
				ValueKind2 childKind;
				// Kinds are matched to children by position: with no kinds every child is
				// Reference, and past the end the last kind repeats, so kinds [A, B] for four
				// children give A, B, B, B.
				if (childKinds == null || childKinds.Length == 0)
				{
					childKind = ValueKind2.Reference;
				}
				else if (i < childKinds.Length)
				{
					childKind = childKinds[i];
				}
				else
				{
					childKind = childKinds[childKinds.Length - 1];
				}
				// Array context passes down once set; otherwise Cell formulas enter it only for
				// Array children, Name and Validation for Array or Reference children, and other
				// flags never.
				bool childIsArray = isArray;
				if (!childIsArray)
				{
					switch (parseFlags)
					{
					case ParseFlags.Cell:
						childIsArray = childKind == ValueKind2.Array;
						break;
					case ParseFlags.Name:
					case ParseFlags.Validation:
						childIsArray = childKind == ValueKind2.Array || childKind == ValueKind2.Reference;
						break;
					}
				}
				childrenSize += SerializeNode(child, childKind, parseFlags, childIsArray);
			}
		}
		int size = childrenSize + node.Payload().Length;
		switch (node.NodeKind())
		{
		case NodeKind3.Function:
			if (node.Label() != null && node.Label() == "quarter")
			{
				// This matches the four-byte control token WriteNode writes after each child of a
				// "quarter" function, e.g. 12 extra bytes for three children.
				size += node.Children().Count * 4;
			}
			break;
		case NodeKind3.UserFunction:
			// These are the four trailing bytes WriteNode writes after the children of a user
			// function.
			size += 4;
			break;
		case NodeKind3.Union:
			// One separator byte, 16, goes between each pair of union children.
			size += node.Children().Count - 1;
			break;
		}
		return size;
	}

	internal int WriteNode(SpreadsheetNode node, byte[] buffer, int offset)
	{
		NodeKind3 kind = node.NodeKind;
		// Operands are written as their payload alone and their children are ignored, as in the
		// size pass.
		if (kind == NodeKind3.Operand)
		{
			Array.Copy(node.Payload(), 0, buffer, offset, node.Payload().Length);
			offset += node.Payload().Length;
			return offset;
		}
		switch (kind)
		{
		case NodeKind3.Function:
			if (node.Children() != null && node.Children().Count > 0)
			{
				if (node.Label() != null && node.Label() == "quarter")
				{
					// jumpStart is the offset just past the latest control token, so jumpStart - 2
					// is that token's two-byte slot for the distance.
					int jumpStart = 0;
					for (int i = 0; i < node.Children().Count; i++)
					{
						offset = WriteNode((SpreadsheetNode)node.Children()[i], buffer, offset);
						switch (i)
						{
						case 0:
							buffer[offset] = 25;
							buffer[offset + 1] = 2;
							offset += 4;
							jumpStart = offset;
							break;
						case 1:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							if (node.Children().Count <= 2)
							{
								buffer[offset + 2] = 3;
								buffer[offset + 3] = 0;
								offset += 4;
								// With two children the first slot gets the second child's length
								// plus 4; e.g. a 5-byte child after the token gives 9.
								Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
							}
							else
							{
								offset += 4;
								Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
								jumpStart = offset;
							}
							break;
						case 2:
							buffer[offset] = 25;
							buffer[offset + 1] = 8;
							buffer[offset + 2] = 3;
							buffer[offset + 3] = 0;
							offset += 4;
							// The slot of the token written after the second child gets the third
							// child's length plus its 4-byte token plus 3.
							Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart + 3)), 0, buffer, jumpStart - 2, 2);
							break;
						}
					}
				}
				else
				{
					for (int i = 0; i < node.Children().Count; i++)
					{
						offset = WriteNode((SpreadsheetNode)node.Children()[i], buffer, offset);
					}
				}
			}
			Array.Copy(node.Payload(), 0, buffer, offset, node.Payload().Length);
			offset += node.Payload().Length;
			return offset;
		case NodeKind3.UserFunction:
			Array.Copy(node.Payload(), 0, buffer, offset, node.Payload().Length);
			offset += node.Payload().Length;
			if (node.Children() != null && node.Children().Count > 0)
			{
				for (int i = 0; i < node.Children().Count; i++)
				{
					offset = WriteNode((SpreadsheetNode)node.Children()[i], buffer, offset);
				}
			}
			// The closing token is 98 when the payload starts with 99, otherwise 66, followed by
			// the child count plus one and 255; the fourth byte is not written.
			if (node.Payload()[0] != 99)
			{
				buffer[offset] = 66;
			}
			else
			{
				buffer[offset] = 98;
			}
			if (node.Children() != null)
			{
				buffer[offset + 1] = (byte)(node.Children().Count + 1);
			}
			else
			{
				buffer[offset + 1] = 1;
			}
			buffer[offset + 2] = 255;
			offset += 4;
			return offset;
		case NodeKind3.Union:
			if (node.Children() != null && node.Children().Count > 0)
			{
				for (int i = 0; i < node.Children().Count; i++)
				{
					offset = WriteNode((SpreadsheetNode)node.Children()[i], buffer, offset);
					if (i != 0)
					{
						buffer[offset++] = 16;
					}
				}
			}
			// The closing 21 comes after all children and separators.
			buffer[offset++] = 21;
			return offset;
		default:
			if (node.Children() != null && node.Children().Count > 0)
			{
				for (int i = 0; i < node.Children().Count; i++)
				{
					offset = WriteNode((SpreadsheetNode)node.Children()[i], buffer, offset);
				}
			}
			Array.Copy(node.Payload(), 0, buffer, offset, node.Payload().Length);
			offset += node.Payload().Length;
			return offset;
		}
	}

	private static char[] charBuffer;

	private static string errorMessage;

	/// <summary>
	/// Total length of the byte arrays in chunks, appended after the tree by Serialize.
	/// </summary>
	private int extraLength;

	private ArrayList chunks;

	private EvaluationContext2 WorkbookContext;

	private int firstColumn;

	private int firstRow;

	private Workbook2 NameLookup;

	/// <summary>
	/// Bit 0 is the locked flag and bit 4 the merged flag.
	/// </summary>
	private byte flags;

	/// <summary>
	/// When set, Serialize reserves and writes a four-byte header once, then clears it.
	/// </summary>
	private bool needsHeader;
}
