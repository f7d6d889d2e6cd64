/*
 * Turns a tree of formula nodes into one byte array. Serialize first calls ComputeSize, which
 * walks the tree to size the buffer; nodes with no payload get one from EncodeRecord on the way.
 * WriteTo then emits the bytes, mostly children before their parent's payload. Two pieces of
 * instance state shape the output: isDeferred adds a 4-byte header once, and count with parts adds
 * a trailing block that is emptied after it is written. EncodeValue builds payloads for constant
 * text, numbers and error literals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class RecordEncoder
{
	private static char[] formulaOperators;

	private static string ErrorMessage;

	private int count;

	private ArrayList parts;

	private Cell Context;

	private int ExtraFlagsA;

	private int ExtraFlagsB;

	private WorkbookContext context;

	private byte flags;

	private bool isDeferred;

	public Cell Cell
	{
		get
		{
			return Context;
		}
		set
		{
			Context = value;
		}
	}

	public int Index
	{
		get
		{
			return ExtraFlagsA;
		}
		set
		{
			ExtraFlagsA = value;
		}
	}

	public int Size
	{
		get
		{
			return ExtraFlagsB;
		}
		set
		{
			ExtraFlagsB = value;
		}
	}

	/// <summary>
	/// Re-arms a reused encoder. flagValue is cut to its low byte, and the trailing parts list is
	/// recreated empty.
	/// </summary>
	internal void Initialize(Cell cell, int index, int size, int flagValue)
	{
		Context = cell;
		ExtraFlagsA = index;
		ExtraFlagsB = size;
		flags = (byte)flagValue;
		count = 0;
		parts = new ArrayList();
	}

	/// <summary>
	/// Bit 0 of flags; the overload below sets or clears it, and 254 masks out only that bit.
	/// </summary>
	internal bool IsFlagged()
	{
		return (flags & 0x1) != 0;
	}

	internal void IsFlagged(bool value)
	{
		if (value)
		{
			flags |= 1;
			return;
		}
		flags &= 254;
	}

	/// <summary>
	/// Bit 4 (0x10) of flags; 239 clears only that bit and leaves bit 0 as it is.
	/// </summary>
	internal bool IsExtended
	{
		get
		{
			return (flags & 0x10) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 0x10;
				return;
			}
			flags &= 239;
		}
	}

	internal RecordEncoder(WorkbookContext workbookContext)
	{
		context = workbookContext;
		count = 0;
		parts = new ArrayList();
	}

	internal byte[] Serialize(DocumentNode node, OperandKind operandKind, GridlineMode mode, bool includeExtra)
	{
		// Sizing runs before writing: WriteTo only copies payloads into a buffer that must already
		// be large enough.
		int size = ComputeSize(node, operandKind, mode, false);
		if (isDeferred)
		{
			size += 4;
		}
		// includeExtra reserves a 4-byte size prefix, a 4-byte count field and count bytes for
		// parts. The parts' total length must fit in count. Example: size 10 and count 0 give an
		// 18-byte buffer whose last 4 bytes stay zero.
		int extraLength = includeExtra ? 8 + count : 0;
		byte[] buffer = new byte[size + extraLength];
		int position = 0;
		int extraOffset = size;
		if (includeExtra)
		{
			Array.Copy(BitConverter.GetBytes(size), 0, buffer, 0, 4);
			position = 4;
			extraOffset += 4;
		}
		// The header's last two bytes are left zero. Clearing isDeferred means only this call
		// emits it. Its 4 bytes are already in the prefix value.
		if (isDeferred)
		{
			buffer[position++] = 25;
			buffer[position++] = 1;
			position += 2;
			isDeferred = false;
		}
		position = WriteTo(node, buffer, position);
		if (includeExtra && count != 0)
		{
			Array.Copy(BitConverter.GetBytes(count), 0, buffer, extraOffset, 4);
			extraOffset += 4;
			foreach (byte[] item in parts)
			{
				Array.Copy(item, 0, buffer, extraOffset, item.Length);
				extraOffset += item.Length;
			}
			// Parts are dropped once written; after this, Initialize is what creates a fresh list.
			parts = null;
			count = 0;
		}
		return buffer;
	}

	/// <summary>
	/// Returns the bytes WriteTo will emit for node. A node that already has a payload skips
	/// EncodeRecord, and its children are sized as Value, or Array under asValue.
	/// </summary>
	private int ComputeSize(DocumentNode node, OperandKind operandKind, GridlineMode mode, bool asValue)
	{
		int size = 0;
		if (node.Payload() != null)
		{
			OperandKind childKind = OperandKind.Value;
			if (asValue)
			{
				childKind = OperandKind.Array;
			}
			for (int i = 0; i < node.Children().Count; i++)
			{
				DocumentNode child = (DocumentNode)node.Children()[i];
				size += ComputeSize(child, childKind, mode, asValue);
			}
		}
		else
		{
			OperandKind[] kinds = EncodeRecord(node, operandKind, mode);
			if (node.Kind() != OperandKind2.Operand && node.Children() != null && node.Children().Count > 0)
			{
				for (int i = 0; i < node.Children().Count; i++)
				{
					DocumentNode child = (DocumentNode)node.Children()[i];
					OperandKind childKind;
					// The child kind comes from the kinds array by position, and the last entry
					// repeats for extra children. Example: kinds {Value, Reference} with four
					// children gives Value, Reference, Reference, Reference. With no kinds,
					// Reference is used.
					if (kinds == null || kinds.Length == 0)
					{
						childKind = OperandKind.Reference;
					}
					else if (i < kinds.Length)
					{
						childKind = kinds[i];
					}
					else
					{
						childKind = kinds[kinds.Length - 1];
					}
					bool childAsValue = asValue;
					if (childAsValue)
					{
						if (childKind == OperandKind.Value)
						{
							childKind = OperandKind.Array;
						}
					}
					else
					{
						// Outside asValue, the mode decides whether a child subtree is sized as a
						// value. Other modes keep it false.
						switch (mode)
						{
						case GridlineMode.Cell:
							childAsValue = childKind == OperandKind.Array;
							break;
						case GridlineMode.Shared:
						case GridlineMode.Named:
							childAsValue = childKind == OperandKind.Array || childKind == OperandKind.Reference;
							break;
						}
					}
					size += ComputeSize(child, childKind, mode, childAsValue);
				}
			}
		}
		// These extras match bytes WriteTo adds beyond payloads: 4 per SUM child for the blocks
		// between arguments, the 4-byte add-in trailer, and one separator between union members.
		int total = size + node.Payload().Length;
		switch (node.Kind())
		{
		case OperandKind2.Function:
			if (node.Name() != null && node.Name() == "SUM")
			{
				total += node.Children().Count * 4;
			}
			break;
		case OperandKind2.AddInFunction:
			total += 4;
			break;
		case OperandKind2.Union:
			total += node.Children().Count - 1;
			break;
		}
		return total;
	}

	/// <summary>
	/// Writes node at position and returns the next free index. The default case emits children and
	/// then the payload. Operands copy only their payload.
	/// </summary>
	internal int WriteTo(DocumentNode node, byte[] buffer, int position)
	{
		OperandKind2 kind = node.Kind();
		if (kind == OperandKind2.Operand)
		{
			Array.Copy(node.Payload(), 0, buffer, position, node.Payload().Length);
			position += node.Payload().Length;
			return position;
		}
		switch (kind)
		{
		case OperandKind2.Function:
			if (node.Children() != null && node.Children().Count > 0)
			{
				if (node.Name() != null && node.Name() == "SUM")
				{
					// For SUM, a 4-byte block follows child 0 and child 1, and a patch writes the
					// distance back into the two bytes before jumpStart. Example with two 3-byte
					// children: the blocks sit at 3..6 and 10..13, jumpStart is 7, and 7 (14-7) is
					// written at 5..6. Children after index 2 get no block.
					int jumpStart = 0;
					for (int i = 0; i < node.Children().Count; i++)
					{
						position = WriteTo((DocumentNode)node.Children()[i], buffer, position);
						switch (i)
						{
						case 0:
							buffer[position] = 25;
							buffer[position + 1] = 2;
							position += 4;
							jumpStart = position;
							break;
						case 1:
							buffer[position] = 25;
							buffer[position + 1] = 8;
							if (node.Children().Count <= 2)
							{
								buffer[position + 2] = 3;
								buffer[position + 3] = 0;
								position += 4;
								Array.Copy(BitConverter.GetBytes((ushort)(position - jumpStart)), 0, buffer, jumpStart - 2, 2);
							}
							else
							{
								// With three or more children, this block's last two bytes are
								// left open for the patch after child 2.
								position += 4;
								Array.Copy(BitConverter.GetBytes((ushort)(position - jumpStart)), 0, buffer, jumpStart - 2, 2);
								jumpStart = position;
							}
							break;
						case 2:
							buffer[position] = 25;
							buffer[position + 1] = 8;
							buffer[position + 2] = 3;
							buffer[position + 3] = 0;
							position += 4;
							Array.Copy(BitConverter.GetBytes((ushort)(position - jumpStart + 3)), 0, buffer, jumpStart - 2, 2);
							break;
						}
					}
				}
				else
				{
					foreach (DocumentNode child in node.Children())
					{
						position = WriteTo(child, buffer, position);
					}
				}
			}
			Array.Copy(node.Payload(), 0, buffer, position, node.Payload().Length);
			position += node.Payload().Length;
			return position;
		case OperandKind2.AddInFunction:
			Array.Copy(node.Payload(), 0, buffer, position, node.Payload().Length);
			position += node.Payload().Length;
			if (node.Children() != null && node.Children().Count > 0)
			{
				foreach (DocumentNode child in node.Children())
				{
					position = WriteTo(child, buffer, position);
				}
			}
			// Trailer: a byte chosen by whether the payload starts with 99, then children count
			// plus one cut to a byte, then 255, then a zero byte.
			buffer[position] = (byte)((node.Payload()[0] != 99) ? 66 : 98);
			if (node.Children() != null)
			{
				buffer[position + 1] = (byte)(node.Children().Count + 1);
			}
			else
			{
				buffer[position + 1] = 1;
			}
			buffer[position + 2] = 255;
			position += 4;
			return position;
		// Separators go after every member but the first. Three children give c0 c1 16 c2 16 21.
		// The union's own payload is not copied.
		case OperandKind2.Union:
			if (node.Children() != null && node.Children().Count > 0)
			{
				for (int i = 0; i < node.Children().Count; i++)
				{
					position = WriteTo((DocumentNode)node.Children()[i], buffer, position);
					if (i != 0)
					{
						buffer[position++] = 16;
					}
				}
			}
			buffer[position++] = 21;
			return position;
		default:
			if (node.Children() != null && node.Children().Count > 0)
			{
				foreach (DocumentNode child in node.Children())
				{
					position = WriteTo(child, buffer, position);
				}
			}
			Array.Copy(node.Payload(), 0, buffer, position, node.Payload().Length);
			position += node.Payload().Length;
			return position;
		}
	}

	/// <summary>
	/// Sets node's payload from its text. Null or empty text gives [1,0,0], the same layout as a
	/// zero-length string below.
	/// </summary>
	private void EncodeValue(DocumentNode node)
	{
		string text = node.Name();
		if (text == null || text.Length == 0)
		{
			node.Payload(new byte[3]);
			node.Payload()[0] = 1;
			return;
		}
		// The first and last characters are stripped. Quoted text then skips the error and number
		// checks, so "12" in quotes stays a string.
		if (text[0] == '"')
		{
			text = text.Substring(1, text.Length - 2);
			if (text.Length == 0)
			{
				node.Payload(new byte[3]);
				node.Payload()[0] = 1;
				return;
			}
		}
		else if (CodeConverter.IsValidIdentifier(text))
		{
			node.Payload(new byte[5]);
			node.Payload()[0] = 4;
			// Built on first use and kept in the static field for later calls.
			if (LookupTables.LookupTable029 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(7);
				table.Add("#DIV/0!", 0);
				table.Add("#N/A", 1);
				table.Add("#NAME?", 2);
				table.Add("#NULL!", 3);
				table.Add("#NUM!", 4);
				table.Add("#REF!", 5);
				table.Add("#VALUE!", 6);
				LookupTables.LookupTable029 = table;
			}
			int errorIndex;
			// An unlisted error name keeps the payload [4,0,0,0,0]. Listed names set byte 1, for
			// example #DIV/0! gives 7.
			if (!LookupTables.LookupTable029.TryGetValue(text, out errorIndex))
			{
				return;
			}
			switch (errorIndex)
			{
			case 0:
				node.Payload()[1] = 7;
				break;
			case 1:
				node.Payload()[1] = 0;
				break;
			case 2:
				node.Payload()[1] = 42;
				break;
			case 3:
				node.Payload()[1] = 29;
				break;
			case 4:
				node.Payload()[1] = 36;
				break;
			case 5:
				node.Payload()[1] = 23;
				break;
			case 6:
				node.Payload()[1] = 15;
				break;
			}
			return;
		}
		else if (SpreadsheetUtilities.IsValidNumericText(text))
		{
			// Payload is marker 0 followed by the 8 bytes of the double, parsed with invariant
			// culture so "1.5" works under any locale.
			double result = double.Parse(text, CultureInfo.InvariantCulture);
			node.Payload(new byte[9]);
			node.Payload()[0] = 0;
			Array.Copy(BitConverter.GetBytes(result), 0, node.Payload(), 1, 8);
			return;
		}
		else if (text.ToUpper().Equals(""))
		{
			node.Payload(new byte[2]);
			node.Payload()[0] = 2;
			node.Payload()[1] = 1;
			return;
		}
		else if (text.ToUpper().Equals(""))
		{
			node.Payload(new byte[2]);
			node.Payload()[0] = 2;
			return;
		}
		// Layout: marker 1, two length bytes, then UTF-16 characters. Example: "ab" becomes
		// 1,2,0,'a',0,'b',0 on a little-endian machine. Only the low 16 bits of the length are
		// kept.
		node.Payload(new byte[3 + text.Length * 2]);
		node.Payload()[0] = 1;
		Array.Copy(BitConverter.GetBytes(text.Length), 0, node.Payload(), 1, 2);
		Array.Copy(Encoding.Unicode.GetBytes(text), 0, node.Payload(), 3, text.Length * 2);
	}
}
