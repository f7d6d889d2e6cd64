/*
 * Encodes one parsed formula node into bytes, stores them on the node through Payload, and returns
 * the operand kinds to use when encoding the node's arguments. It branches on the node's kind.
 * Arrays are flattened row by row into a byte block that is appended to the shared parts list, and
 * count grows by that block's size. Identifiers are matched against a twelve-entry table and get
 * small fixed payloads, or fall back to WriteCellValue. User functions get a four-byte header that
 * carries their argument count. Any other name is looked up in a 263-entry table, checked for
 * argument count, and handed to EncodeRefOneByteOperand, EncodeRefTwoByteOperand or
 * WriteArrayHeader. Both tables are built on first use, stored in static LookupTables fields and
 * reused by later calls; a listed name with an unaccepted argument count throws CriteriaException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordEncoder
{
	#region Methods
	/// <summary>
	/// The return value tells the caller how to encode this node's children; some branches return a
	/// shared RecordDefinition array and others build a fresh one-element array that echoes
	/// operandKind. The operandKind argument also picks the leading byte in the array and
	/// user-function branches. The mode argument is never read here and is only passed on to the
	/// operand helpers.
	/// </summary>
	private OperandKind[] EncodeRecord(DocumentNode node, OperandKind operandKind, GridlineMode mode)
	{
		// One key value is passed to every RecordTableEnumerator.b call that builds a table key or
		// a default argument name, so all keys in both tables come from the same key.
		int textKey = 17;
		// The name is read once and reused. Checking it for null before the kind switch means
		// every branch below can use it. This matters for the ToUpper call and for
		// Dictionary.TryGetValue, which throws ArgumentNullException when given a null key.
		string name = node.Name();
		if (name == null)
		{
			// A nameless node gets a fixed ByteConstants payload whatever its kind, and its
			// children are given UnsetKinds.
			node.Payload(ByteConstants.Tag22);
			return RecordDefinition.UnsetKinds;
		}

		switch (node.Kind())
		{
			// The array payload itself is a fixed fifteen-byte record. The cell data goes into a
			// separate buffer that is appended to parts, so this branch changes both the node and
			// the encoder's shared parts and count state.
			case OperandKind2.Array:
			{
				// An array node must have at least one child: a null or empty child list throws
				// before any state changes. Only the first child is looked at after that.
				if (node.Children() == null || node.Children().Count == 0)
					throw new CriteriaException(StatusCode.FunctionNotSupported, ErrorMessage);
				// The first child is read as an untyped object because it is expected to hold a
				// jagged array of cell nodes rather than a single node.
				object first = node.Children()[0];
				// A null first child still yields a complete array record: a fifteen-byte payload
				// led by 96 and an eight-byte block of zeros. Read with the header layout used
				// below, that block gives zero columns and zero rows. count grows by 8 to match
				// the appended block.
				if (first == null)
				{
					node.Payload(new byte[15]);
					node.Payload()[0] = 96;
					count += 8;
					parts.Add(new byte[8]);
					return RecordDefinition.ListKinds;
				}
				// The "as" cast yields null when the first child is not a DocumentNode[][]. In
				// that case the method returns ListKinds without setting a payload or touching
				// parts, so the node keeps whatever payload it already had.
				DocumentNode[][] rows = first as DocumentNode[][];
				if (rows == null)
					return RecordDefinition.ListKinds;
				// The fifteen-byte payload is zero except for its first byte, which is set next
				// from operandKind.
				node.Payload(new byte[15]);
				// Only OperandKind.Value selects 64. Reference, Array or any other kind selects
				// 96, the same byte the null-first-child branch uses.
				if (operandKind == OperandKind.Value)
					node.Payload()[0] = 64;
				else
					node.Payload()[0] = 96;
				// Cell payloads are collected first and copied later because the buffer size is
				// only known after every cell has been encoded. The ArrayList keeps them in
				// row-major order.
				ArrayList encodedValues = new ArrayList();
				// The size starts at 8 to reserve the two four-byte counts written at the front of
				// the buffer.
				int totalSize = 8;
				for (int row = 0; row < rows.Length; row++)
				{
					// Each row is walked to its own length, while the header written below records
					// only the first row's length as the column count.
					for (int column = 0; column < rows[row].Length; column++)
					{
						DocumentNode item = rows[row][column];
						// EncodeValue must run before the payload is read, because it sets the
						// cell node's Payload; reading first would collect a stale or null array.
						EncodeValue(item);
						encodedValues.Add(item.Payload());
						// Worked size: a 2-row, 3-column array whose six cells each encode to 9
						// bytes gives totalSize = 8 + 6 × 9 = 62.
						totalSize += item.Payload().Length;
					}
				}
				// The buffer is added to parts before it is filled. That is fine because the list
				// holds the same array reference that the copies below write into.
				byte[] buffer = new byte[totalSize];
				parts.Add(buffer);
				// count grows by the full buffer size, header included, so it stays equal to the
				// total bytes appended to parts by this branch and the null-first-child branch.
				count += totalSize;
				// BitConverter.GetBytes writes an Int32 in the machine's byte order, four bytes
				// each. The first row's length goes to bytes 0–3 and the row count to bytes 4–7.
				// With the 2 × 3 example, bytes 0–3 hold 3 and bytes 4–7 hold 2. rows[0] is
				// indexed here, so the outer array must be non-empty.
				Array.Copy(BitConverter.GetBytes(rows[0].Length), 0, buffer, 0, 4);
				Array.Copy(BitConverter.GetBytes(rows.Length), 0, buffer, 4, 4);
				// Copying starts right after the eight-byte header. In the 2 × 3 example, cells
				// land at offsets 8, 17, 26, 35, 44 and 53, which ends exactly at 62.
				int offset = 8;
				for (int index = 0; index < encodedValues.Count; index++)
				{
					// The cast back to byte[] holds because only Payload() arrays were added to
					// the list.
					byte[] bytes = (byte[])encodedValues[index];
					Array.Copy(bytes, 0, buffer, offset, bytes.Length);
					offset += bytes.Length;
				}
				// A successful array encoding returns the same kinds as the two early exits above,
				// so callers cannot tell from the return value which of the three paths was taken.
				return RecordDefinition.ListKinds;
			}

			// Identifiers are matched without regard to case. Known names get fixed short
			// payloads, and unknown names are written by WriteCellValue.
			case OperandKind2.Identifier:
			{
				// ToUpper uses the current culture. The table keys must therefore be upper-case
				// forms for a match to happen; the function-name lookup below does no such
				// conversion.
				string upperName = name.ToUpper();
				// The table is built only while the static field is null and then reused. Every
				// later call, on any instance, shares the same dictionary.
				if (LookupTables.LookupTable030 == null)
				{
					// The capacity equals the twelve entries added below, with values 0 through
					// 11. Each value is a case number in the switch that follows.
					Dictionary<string, int> constantIndices = new Dictionary<string, int>(12);
					// Only the first key is a literal; the other eleven come from
					// RecordTableEnumerator.b with the shared textKey.
					constantIndices.Add("", 0);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 1);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 2);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 3);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 4);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 5);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 6);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 7);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 8);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 9);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 10);
					constantIndices.Add(RecordTableEnumerator.b("", textKey), 11);
					// The dictionary is published to the static field only after it is fully
					// filled, so a reader that sees a non-null table sees all twelve entries.
					LookupTables.LookupTable030 = constantIndices;
				}
				int constantIndex;
				// A name missing from the table skips the switch and goes to the WriteCellValue
				// fallback at the end of this case.
				if (LookupTables.LookupTable030.TryGetValue(upperName, out constantIndex))
				{
					switch (constantIndex)
					{
						// Indices 0 and 1 give the same three-byte payload led by 23. Bytes 1 and
						// 2 stay zero from array creation.
						case 0:
						case 1:
							node.Payload(new byte[3]);
							node.Payload()[0] = 23;
							return RecordDefinition.ScalarKinds;
						// Indices 2 through 8 share a two-byte form led by 28. Only the second
						// byte differs: 0, 7, 15, 23, 29, 36 and 42 in index order. For example, a
						// name mapped to index 5 gets the payload {28, 23}.
						case 2:
							node.Payload(new byte[2]);
							node.Payload()[0] = 28;
							node.Payload()[1] = 0;
							return RecordDefinition.ScalarKinds;
						case 3:
							node.Payload(new byte[2]);
							node.Payload()[0] = 28;
							node.Payload()[1] = 7;
							return RecordDefinition.ScalarKinds;
						case 4:
							node.Payload(new byte[2]);
							node.Payload()[0] = 28;
							node.Payload()[1] = 15;
							return RecordDefinition.ScalarKinds;
						case 5:
							node.Payload(new byte[2]);
							node.Payload()[0] = 28;
							node.Payload()[1] = 23;
							return RecordDefinition.ScalarKinds;
						case 6:
							node.Payload(new byte[2]);
							node.Payload()[0] = 28;
							node.Payload()[1] = 29;
							return RecordDefinition.ScalarKinds;
						case 7:
							node.Payload(new byte[2]);
							node.Payload()[0] = 28;
							node.Payload()[1] = 36;
							return RecordDefinition.ScalarKinds;
						// Index 8 ends the run of 28-led payloads, all of which return
						// ScalarKinds.
						case 8:
							node.Payload(new byte[2]);
							node.Payload()[0] = 28;
							node.Payload()[1] = 42;
							return RecordDefinition.ScalarKinds;
						// Indices 9 and 10 use a lead byte of 29 with a second byte of 0 or 1.
						// Unlike the 28-led group, they return UnsetKinds.
						case 9:
							node.Payload(new byte[2]);
							node.Payload()[0] = 29;
							return RecordDefinition.UnsetKinds;
						case 10:
							node.Payload(new byte[2]);
							node.Payload()[0] = 29;
							node.Payload()[1] = 1;
							return RecordDefinition.UnsetKinds;
						// Index 11 is the only identifier with a one-byte payload, and the only
						// one that returns a fresh array holding the caller's own operandKind. The
						// kind requested for this node is passed straight on to its argument.
						case 11:
							node.Payload(new byte[1]);
							node.Payload()[0] = 21;
							OperandKind[] kinds = new OperandKind[1];
							kinds[0] = operandKind;
							return kinds;
					}
				}
				// Unmatched identifiers are handed to WriteCellValue with the requested kind, and
				// return UnsetKinds. The function-name fallback at the end of the method returns
				// ScalarKinds instead.
				WriteCellValue(node, operandKind);
				return RecordDefinition.UnsetKinds;
			}

			// A user function is written as a fixed four-byte header; its arguments are not looked
			// at beyond being counted.
			case OperandKind2.UserFunction:
			{
				// A null child list counts as zero arguments here. This differs from the
				// function-table branch, which uses -1 for null.
				int argumentTotal = node.Children() == null ? 0 : node.Children().Count;
				// The limit keeps argumentTotal + 1 within a byte. At 254 arguments the stored
				// count is 255; at 255 arguments the call throws instead of wrapping to 0.
				if (argumentTotal > 254)
					throw new CriteriaException(StatusCode.FunctionNotSupported, ErrorMessage);
				// Bytes 0–2 are set below and byte 3 stays zero.
				node.Payload(new byte[4]);
				// The three kinds map to 34, 66 and 98. Any other OperandKind matches no case and
				// leaves byte 0 at zero.
				switch (operandKind)
				{
					case OperandKind.Reference:
						node.Payload()[0] = 34;
						break;
					case OperandKind.Value:
						node.Payload()[0] = 66;
						break;
					case OperandKind.Array:
						node.Payload()[0] = 98;
						break;
				}
				// The stored count is one more than the argument count. For example, a call with
				// two arguments stores 3.
				node.Payload()[1] = (byte)(argumentTotal + 1);
				// Byte 2 is always 255 for user functions, whatever the kind or count.
				node.Payload()[2] = 255;
				return RecordDefinition.UnsetKinds;
			}

			// Any other node kind is treated as a possible built-in function. A name found in the
			// table must pass its argument-count rule or the call throws; an unknown name falls
			// through to the operator or cell-value handling at the end.
			default:
			{
				// The second table follows the same build-once pattern as the identifier table and
				// is shared through a static field.
				if (LookupTables.LookupTable031 == null)
				{
					// The capacity equals the 263 entries added below. Values run 0 through 262
					// with no gaps, and each is a case number in the switch further down.
					Dictionary<string, int> functionIndices = new Dictionary<string, int>(263);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 0);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 1);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 2);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 3);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 4);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 5);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 6);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 7);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 8);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 9);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 10);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 11);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 12);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 13);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 14);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 15);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 16);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 17);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 18);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 19);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 20);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 21);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 22);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 23);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 24);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 25);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 26);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 27);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 28);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 29);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 30);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 31);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 32);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 33);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 34);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 35);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 36);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 37);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 38);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 39);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 40);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 41);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 42);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 43);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 44);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 45);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 46);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 47);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 48);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 49);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 50);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 51);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 52);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 53);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 54);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 55);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 56);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 57);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 58);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 59);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 60);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 61);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 62);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 63);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 64);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 65);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 66);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 67);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 68);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 69);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 70);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 71);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 72);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 73);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 74);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 75);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 76);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 77);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 78);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 79);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 80);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 81);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 82);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 83);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 84);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 85);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 86);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 87);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 88);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 89);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 90);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 91);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 92);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 93);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 94);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 95);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 96);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 97);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 98);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 99);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 100);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 101);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 102);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 103);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 104);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 105);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 106);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 107);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 108);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 109);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 110);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 111);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 112);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 113);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 114);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 115);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 116);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 117);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 118);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 119);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 120);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 121);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 122);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 123);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 124);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 125);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 126);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 127);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 128);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 129);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 130);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 131);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 132);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 133);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 134);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 135);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 136);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 137);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 138);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 139);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 140);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 141);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 142);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 143);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 144);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 145);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 146);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 147);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 148);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 149);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 150);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 151);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 152);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 153);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 154);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 155);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 156);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 157);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 158);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 159);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 160);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 161);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 162);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 163);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 164);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 165);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 166);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 167);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 168);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 169);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 170);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 171);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 172);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 173);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 174);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 175);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 176);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 177);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 178);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 179);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 180);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 181);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 182);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 183);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 184);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 185);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 186);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 187);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 188);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 189);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 190);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 191);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 192);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 193);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 194);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 195);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 196);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 197);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 198);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 199);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 200);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 201);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 202);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 203);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 204);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 205);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 206);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 207);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 208);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 209);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 210);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 211);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 212);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 213);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 214);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 215);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 216);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 217);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 218);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 219);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 220);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 221);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 222);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 223);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 224);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 225);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 226);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 227);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 228);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 229);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 230);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 231);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 232);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 233);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 234);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 235);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 236);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 237);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 238);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 239);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 240);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 241);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 242);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 243);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 244);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 245);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 246);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 247);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 248);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 249);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 250);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 251);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 252);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 253);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 254);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 255);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 256);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 257);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 258);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 259);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 260);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 261);
					functionIndices.Add(RecordTableEnumerator.b("", textKey), 262);
					// The field is assigned only after all entries are present, so a non-null
					// table is always complete.
					LookupTables.LookupTable031 = functionIndices;
				}

				int functionIndex;
				// The lookup uses the name exactly as given, not upper-cased. The extra range test
				// admits only values the switch has cases for, which the table as built already
				// guarantees.
				if (LookupTables.LookupTable031.TryGetValue(name, out functionIndex) && functionIndex >= 0 && functionIndex <= 262)
				{
					// A null child list is recorded as -1 so that it can be told apart from an
					// empty list (0). This lets rules such as "<= 0", ">= 0" or "== -1" accept or
					// reject the two cases separately.
					int argumentCount = node.Children() == null ? -1 : node.Children().Count;
					// Every case either sets the payload and returns, or breaks. A break always
					// reaches the CriteriaException after the switch, so a wrong argument count
					// for a known name never falls through to the fallbacks below.
					switch (functionIndex)
					{
						// Index 0 accepts exactly two arguments. A null child list (-1) or any
						// other count breaks and throws.
						case 0:
							if (argumentCount == 2)
							{
								node.Payload(ByteConstants.Tag15);
								return RecordDefinition.UnsetKinds;
							}
							break;
						// Indices 1 and 2 accept one or two arguments and pick one of two
						// ByteConstants payloads by arity. For index 1, one argument gives Tag18
						// and two give Tag3.
						case 1:
							if (argumentCount == 1 || argumentCount == 2)
							{
								if (argumentCount == 1)
									node.Payload(ByteConstants.Tag18);
								else
									node.Payload(ByteConstants.Tag3);
								return RecordDefinition.ScalarKinds;
							}
							break;
						case 2:
							if (argumentCount == 1 || argumentCount == 2)
							{
								if (argumentCount == 1)
									node.Payload(ByteConstants.Tag19);
								else
									node.Payload(ByteConstants.Tag4);
								return RecordDefinition.ScalarKinds;
							}
							break;
						// Indices 3 through 6 each need exactly two arguments and map to Tag5
						// through Tag8 in order, all returning ScalarKinds.
						case 3:
							if (argumentCount == 2)
							{
								node.Payload(ByteConstants.Tag5);
								return RecordDefinition.ScalarKinds;
							}
							break;
						case 4:
							if (argumentCount == 2)
							{
								node.Payload(ByteConstants.Tag6);
								return RecordDefinition.ScalarKinds;
							}
							break;
						case 5:
							if (argumentCount == 2)
							{
								node.Payload(ByteConstants.Tag7);
								return RecordDefinition.ScalarKinds;
							}
							break;
						case 6:
							if (argumentCount == 2)
							{
								node.Payload(ByteConstants.Tag8);
								return RecordDefinition.ScalarKinds;
							}
							break;
						// Index 7 has no arity check: any count, including a null child list, gets
						// Tag16 and UnsetKinds.
						case 7:
							node.Payload(ByteConstants.Tag16);
							return RecordDefinition.UnsetKinds;
						// Index 8 needs exactly two arguments and, like index 7, returns
						// UnsetKinds rather than ScalarKinds.
						case 8:
							if (argumentCount == 2)
							{
								node.Payload(ByteConstants.Tag17);
								return RecordDefinition.UnsetKinds;
							}
							break;
						// Index 9 sets its payload without checking the argument count.
						case 9:
							node.Payload(ByteConstants.Tag20);
							return RecordDefinition.ScalarKinds;
						// Index 10 echoes the caller's operandKind to its arguments, like
						// identifier index 11. It builds a new array each time rather than sharing
						// one.
						case 10:
						{
							node.Payload(ByteConstants.Tag21);
							OperandKind[] kinds = new OperandKind[1];
							kinds[0] = operandKind;
							return kinds;
						}
						// Indices 11 through 16 take fixed payloads with no arity check. The tag
						// order is not the index order: index 12 uses Tag11 and index 13 uses
						// Tag10.
						case 11:
							node.Payload(ByteConstants.Tag9);
							return RecordDefinition.ScalarKinds;
						case 12:
							node.Payload(ByteConstants.Tag11);
							return RecordDefinition.ScalarKinds;
						case 13:
							node.Payload(ByteConstants.Tag10);
							return RecordDefinition.ScalarKinds;
						case 14:
							node.Payload(ByteConstants.Tag12);
							return RecordDefinition.ScalarKinds;
						case 15:
							node.Payload(ByteConstants.Tag13);
							return RecordDefinition.ScalarKinds;
						case 16:
							node.Payload(ByteConstants.Tag14);
							return RecordDefinition.ScalarKinds;
						// From here on, most cases pass a numeric identifier to
						// EncodeRefOneByteOperand when the count is fixed, or to
						// EncodeRefTwoByteOperand when the count varies. For example, a name
						// mapped to index 17 with one argument is encoded with 24; with two
						// arguments it breaks and throws.
						case 17:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 24, operandKind, mode);
							break;
						case 18:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 99, operandKind, mode);
							break;
						case 19:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 233, operandKind, mode);
							break;
						case 20:
							// Index 20 goes to the two-byte helper with no arity check, so null
							// and empty child lists are both accepted.
							return EncodeRefTwoByteOperand(node, 219, operandKind, mode);
						case 21:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 214, operandKind, mode);
							break;
						case 22:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 98, operandKind, mode);
							break;
						case 23:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 232, operandKind, mode);
							break;
						case 24:
							// "> 0" rejects both an empty list (0) and a null list (-1), so at
							// least one argument is required.
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 36, operandKind, mode);
							break;
						// Indices 25 and 26 both pass 18 but through different helpers, so the
						// same number is encoded through two different paths depending on the
						// matched name.
						case 25:
							if (argumentCount == 1)
								return EncodeRefTwoByteOperand(node, 18, operandKind, mode);
							break;
						case 26:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 18, operandKind, mode);
							break;
						case 27:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 97, operandKind, mode);
							break;
						case 28:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 234, operandKind, mode);
							break;
						case 29:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 269, operandKind, mode);
							break;
						case 30:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 5, operandKind, mode);
							break;
						case 31:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 361, operandKind, mode);
							break;
						case 32:
							// Indices 32 and 33 accept three to five arguments. Two or six
							// arguments throw.
							if (argumentCount >= 3 && argumentCount <= 5)
								return EncodeRefTwoByteOperand(node, 270, operandKind, mode);
							break;
						case 33:
							if (argumentCount >= 3 && argumentCount <= 5)
								return EncodeRefTwoByteOperand(node, 272, operandKind, mode);
							break;
						case 34:
							// Index 34 passes 273 to the one-byte helper, and the count must be
							// exactly four.
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 273, operandKind, mode);
							break;
						case 35:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 125, operandKind, mode);
							break;
						case 36:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 288, operandKind, mode);
							break;
						case 37:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 111, operandKind, mode);
							break;
						case 38:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 274, operandKind, mode);
							break;
						case 39:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 275, operandKind, mode);
							break;
						case 40:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 306, operandKind, mode);
							break;
						case 41:
							// ">= 1" behaves like "> 0": the null (-1) and empty (0) cases both
							// throw.
							if (argumentCount >= 1)
								return EncodeRefTwoByteOperand(node, 100, operandKind, mode);
							break;
						case 42:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 162, operandKind, mode);
							break;
						case 43:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 121, operandKind, mode);
							break;
						case 44:
							// "<= 1" accepts a null list, an empty list or a single argument, and
							// rejects two or more.
							if (argumentCount <= 1)
								return EncodeRefTwoByteOperand(node, 9, operandKind, mode);
							break;
						case 45:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 77, operandKind, mode);
							break;
						case 46:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 276, operandKind, mode);
							break;
						case 47:
							if (argumentCount >= 1)
								return EncodeRefTwoByteOperand(node, 336, operandKind, mode);
							break;
						case 48:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 277, operandKind, mode);
							break;
						case 49:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 307, operandKind, mode);
							break;
						case 50:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 16, operandKind, mode);
							break;
						case 51:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 230, operandKind, mode);
							break;
						case 52:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 0, operandKind, mode);
							break;
						case 53:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 169, operandKind, mode);
							break;
						case 54:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 347, operandKind, mode);
							break;
						case 55:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 346, operandKind, mode);
							break;
						case 56:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 308, operandKind, mode);
							break;
						case 57:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 278, operandKind, mode);
							break;
						case 58:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 65, operandKind, mode);
							break;
						case 59:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 351, operandKind, mode);
							break;
						case 60:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 352, operandKind, mode);
							break;
						case 61:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 140, operandKind, mode);
							break;
						case 62:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 42, operandKind, mode);
							break;
						case 63:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 220, operandKind, mode);
							break;
						case 64:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 40, operandKind, mode);
							break;
						case 65:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 199, operandKind, mode);
							break;
						case 66:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 67, operandKind, mode);
							break;
						case 67:
							// Indices 67 and 68 accept four or five arguments.
							if (argumentCount == 4 || argumentCount == 5)
								return EncodeRefTwoByteOperand(node, 247, operandKind, mode);
							break;
						case 68:
							if (argumentCount == 4 || argumentCount == 5)
								return EncodeRefTwoByteOperand(node, 144, operandKind, mode);
							break;
						case 69:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 235, operandKind, mode);
							break;
						case 70:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 343, operandKind, mode);
							break;
						case 71:
							// ">= 0" accepts an empty list but rejects a null one, because null is
							// counted as -1.
							if (argumentCount >= 0)
								return EncodeRefTwoByteOperand(node, 318, operandKind, mode);
							break;
						case 72:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 44, operandKind, mode);
							break;
						case 73:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 43, operandKind, mode);
							break;
						case 74:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 204, operandKind, mode);
							break;
						case 75:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 189, operandKind, mode);
							break;
						case 76:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 45, operandKind, mode);
							break;
						case 77:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 195, operandKind, mode);
							break;
						case 78:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 41, operandKind, mode);
							break;
						case 79:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 47, operandKind, mode);
							break;
						case 80:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 196, operandKind, mode);
							break;
						case 81:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 261, operandKind, mode);
							break;
						case 82:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 279, operandKind, mode);
							break;
						case 83:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 117, operandKind, mode);
							break;
						case 84:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 21, operandKind, mode);
							break;
						case 85:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 280, operandKind, mode);
							break;
						case 86:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 184, operandKind, mode);
							break;
						case 87:
							// "<= 0" accepts only a null or an empty child list; any real argument
							// throws.
							if (argumentCount <= 0)
								return EncodeRefOneByteOperand(node, 35, operandKind, mode);
							break;
						case 88:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 281, operandKind, mode);
							break;
						case 89:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 282, operandKind, mode);
							break;
						case 90:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 124, operandKind, mode);
							break;
						case 91:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 205, operandKind, mode);
							break;
						case 92:
							// Index 92 accepts one to three arguments.
							if (argumentCount >= 1 && argumentCount <= 3)
								return EncodeRefTwoByteOperand(node, 14, operandKind, mode);
							break;
						case 93:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 285, operandKind, mode);
							break;
						case 94:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 309, operandKind, mode);
							break;
						case 95:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 252, operandKind, mode);
							break;
						case 96:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 310, operandKind, mode);
							break;
						case 97:
							if (argumentCount >= 3 && argumentCount <= 5)
								return EncodeRefTwoByteOperand(node, 57, operandKind, mode);
							break;
						case 98:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 286, operandKind, mode);
							break;
						case 99:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 287, operandKind, mode);
							break;
						case 100:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 271, operandKind, mode);
							break;
						case 101:
							if (argumentCount >= 0)
								return EncodeRefTwoByteOperand(node, 319, operandKind, mode);
							break;
						case 102:
							// Index 102 needs at least two arguments and has no upper bound here.
							if (argumentCount >= 2)
								return EncodeRefTwoByteOperand(node, 358, operandKind, mode);
							break;
						case 103:
							if (argumentCount >= 0)
								return EncodeRefTwoByteOperand(node, 320, operandKind, mode);
							break;
						case 104:
							if (argumentCount >= 3 && argumentCount <= 4)
								return EncodeRefTwoByteOperand(node, 101, operandKind, mode);
							break;
						case 105:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 71, operandKind, mode);
							break;
						case 106:
							if (argumentCount == 2 || argumentCount == 1)
								return EncodeRefTwoByteOperand(node, 359, operandKind, mode);
							break;
						case 107:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 289, operandKind, mode);
							break;
						case 108:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 1, operandKind, mode);
							break;
						case 109:
							if (argumentCount >= 2 && argumentCount <= 4)
								return EncodeRefTwoByteOperand(node, 29, operandKind, mode);
							break;
						case 110:
							if (argumentCount == 1 || argumentCount == 2)
							{
								// The helper runs first and isDeferred is set only after it
								// returns. If the helper throws, the flag stays unchanged. Only
								// indices 110 and 170 set this shared flag, and nothing in this
								// method clears it.
								OperandKind[] deferredKinds = EncodeRefTwoByteOperand(node, 148, operandKind, mode);
								isDeferred = true;
								return deferredKinds;
							}
							break;
						case 111:
							if (argumentCount == 1)
								return EncodeRefTwoByteOperand(node, 244, operandKind, mode);
							break;
						case 112:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 25, operandKind, mode);
							break;
						case 113:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 311, operandKind, mode);
							break;
						case 114:
							// Index 114 accepts four to six arguments.
							if (argumentCount >= 4 && argumentCount <= 6)
								return EncodeRefTwoByteOperand(node, 167, operandKind, mode);
							break;
						case 115:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 62, operandKind, mode);
							break;
						case 116:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 129, operandKind, mode);
							break;
						case 117:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 126, operandKind, mode);
							break;
						case 118:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 198, operandKind, mode);
							break;
						case 119:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 3, operandKind, mode);
							break;
						case 120:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 2, operandKind, mode);
							break;
						case 121:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 190, operandKind, mode);
							break;
						case 122:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 128, operandKind, mode);
							break;
						case 123:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 350, operandKind, mode);
							break;
						case 124:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 105, operandKind, mode);
							break;
						case 125:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 127, operandKind, mode);
							break;
						case 126:
							if (argumentCount >= 0)
								return EncodeRefTwoByteOperand(node, 322, operandKind, mode);
							break;
						case 127:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 325, operandKind, mode);
							break;
						case 128:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 115, operandKind, mode);
							break;
						case 129:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 208, operandKind, mode);
							break;
						case 130:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 32, operandKind, mode);
							break;
						case 131:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 211, operandKind, mode);
							break;
						case 132:
							// Index 132 accepts one to four arguments.
							if (argumentCount >= 1 && argumentCount <= 4)
								return EncodeRefTwoByteOperand(node, 49, operandKind, mode);
							break;
						case 133:
							// Index 133 reaches the one-byte helper with no arity check.
							return EncodeRefOneByteOperand(node, 22, operandKind, mode);
						case 134:
							if (argumentCount >= 1 && argumentCount <= 2)
								return EncodeRefTwoByteOperand(node, 109, operandKind, mode);
							break;
						case 135:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 23, operandKind, mode);
							break;
						case 136:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 290, operandKind, mode);
							break;
						case 137:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 291, operandKind, mode);
							break;
						case 138:
							if (argumentCount >= 1 && argumentCount <= 4)
								return EncodeRefTwoByteOperand(node, 51, operandKind, mode);
							break;
						case 139:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 292, operandKind, mode);
							break;
						case 140:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 28, operandKind, mode);
							break;
						case 141:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 112, operandKind, mode);
							break;
						case 142:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 64, operandKind, mode);
							break;
						case 143:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 7, operandKind, mode);
							break;
						case 144:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 362, operandKind, mode);
							break;
						case 145:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 227, operandKind, mode);
							break;
						case 146:
							// Indices 146 and 147 use the two-byte helper even though their count
							// is fixed at one.
							if (argumentCount == 1)
								return EncodeRefTwoByteOperand(node, 163, operandKind, mode);
							break;
						case 147:
							if (argumentCount == 1)
								return EncodeRefTwoByteOperand(node, 164, operandKind, mode);
							break;
						case 148:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 31, operandKind, mode);
							break;
						case 149:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 210, operandKind, mode);
							break;
						case 150:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 6, operandKind, mode);
							break;
						case 151:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 363, operandKind, mode);
							break;
						case 152:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 72, operandKind, mode);
							break;
						case 153:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 61, operandKind, mode);
							break;
						case 154:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 165, operandKind, mode);
							break;
						case 155:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 39, operandKind, mode);
							break;
						case 156:
							if (argumentCount >= 0)
								return EncodeRefTwoByteOperand(node, 330, operandKind, mode);
							break;
						case 157:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 68, operandKind, mode);
							break;
						case 158:
							// Indices 158 and 159, like 133, skip the arity check and go straight
							// to the one-byte helper.
							return EncodeRefOneByteOperand(node, 131, operandKind, mode);
						case 159:
							return EncodeRefOneByteOperand(node, 10, operandKind, mode);
						case 160:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 293, operandKind, mode);
							break;
						case 161:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 294, operandKind, mode);
							break;
						case 162:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 295, operandKind, mode);
							break;
						case 163:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 296, operandKind, mode);
							break;
						case 164:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 38, operandKind, mode);
							break;
						case 165:
							if (argumentCount <= 0)
								return EncodeRefOneByteOperand(node, 74, operandKind, mode);
							break;
						case 166:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 353, operandKind, mode);
							break;
						case 167:
							if (argumentCount >= 3 && argumentCount <= 5)
								return EncodeRefTwoByteOperand(node, 58, operandKind, mode);
							break;
						case 168:
							if (argumentCount >= 2)
								return EncodeRefTwoByteOperand(node, 11, operandKind, mode);
							break;
						case 169:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 298, operandKind, mode);
							break;
						case 170:
							if (argumentCount >= 3 && argumentCount <= 5)
							{
								OperandKind[] deferredKinds = EncodeRefTwoByteOperand(node, 78, operandKind, mode);
								// Same ordering as index 110: the deferred flag is raised only
								// after a successful helper call, here for three to five
								// arguments.
								isDeferred = true;
								return deferredKinds;
							}
							break;
						case 171:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 37, operandKind, mode);
							break;
						case 172:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 312, operandKind, mode);
							break;
						case 173:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 328, operandKind, mode);
							break;
						case 174:
							// Index 174 is one of the few one-byte cases that allows a range, two
							// or three arguments.
							if (argumentCount >= 2 && argumentCount <= 3)
								return EncodeRefOneByteOperand(node, 329, operandKind, mode);
							break;
						case 175:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 299, operandKind, mode);
							break;
						case 176:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 360, operandKind, mode);
							break;
						case 177:
							if (argumentCount <= 0)
								return EncodeRefOneByteOperand(node, 19, operandKind, mode);
							break;
						case 178:
							if (argumentCount >= 3 && argumentCount <= 5)
								return EncodeRefTwoByteOperand(node, 59, operandKind, mode);
							break;
						case 179:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 300, operandKind, mode);
							break;
						case 180:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 337, operandKind, mode);
							break;
						case 181:
							if (argumentCount >= 4 && argumentCount <= 6)
								return EncodeRefTwoByteOperand(node, 168, operandKind, mode);
							break;
						case 182:
							if (argumentCount >= 3 && argumentCount <= 4)
								return EncodeRefTwoByteOperand(node, 317, operandKind, mode);
							break;
						case 183:
							if (argumentCount >= 1)
								return EncodeRefTwoByteOperand(node, 183, operandKind, mode);
							break;
						case 184:
							// Index 184 accepts a null child list or exactly one argument. An
							// explicitly empty list (0) is rejected.
							if (argumentCount == -1 || argumentCount == 1)
								return EncodeRefOneByteOperand(node, 114, operandKind, mode);
							break;
						case 185:
							if (argumentCount >= 3 && argumentCount <= 5)
								return EncodeRefTwoByteOperand(node, 56, operandKind, mode);
							break;
						case 186:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 327, operandKind, mode);
							break;
						case 187:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 342, operandKind, mode);
							break;
						case 188:
							if (argumentCount <= 0)
								return EncodeRefOneByteOperand(node, 63, operandKind, mode);
							break;
						case 189:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 216, operandKind, mode);
							break;
						case 190:
							// Index 190 accepts three to six arguments.
							if (argumentCount >= 3 && argumentCount <= 6)
								return EncodeRefTwoByteOperand(node, 60, operandKind, mode);
							break;
						case 191:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 119, operandKind, mode);
							break;
						case 192:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 207, operandKind, mode);
							break;
						case 193:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 30, operandKind, mode);
							break;
						case 194:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 116, operandKind, mode);
							break;
						case 195:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 209, operandKind, mode);
							break;
						case 196:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 354, operandKind, mode);
							break;
						case 197:
							// Indices 197 through 199 reject a null child list at once. A single
							// argument is padded with a default identifier child so that the
							// helper always sees two.
							if (argumentCount < 0)
								break;
							if (argumentCount == 1)
							{
								// The default argument is a new Identifier node named with the
								// shared textKey. AddChild changes the caller's tree, so the
								// padding stays after encoding.
								DocumentNode defaultArgument = new DocumentNode();
								defaultArgument.Name(RecordTableEnumerator.b("", textKey));
								defaultArgument.Kind(OperandKind2.Identifier);
								node.AddChild(defaultArgument);
							}
							// The count is read again instead of using argumentCount, because
							// AddChild may have changed it. For example, one argument becomes two
							// and passes; zero arguments stay at zero and throw; three arguments
							// throw.
							if (node.Children().Count == 2)
								return EncodeRefOneByteOperand(node, 27, operandKind, mode);
							break;
						case 198:
							if (argumentCount < 0)
								break;
							if (argumentCount == 1)
							{
								DocumentNode defaultArgument = new DocumentNode();
								defaultArgument.Name(RecordTableEnumerator.b("", textKey));
								defaultArgument.Kind(OperandKind2.Identifier);
								node.AddChild(defaultArgument);
							}
							if (node.Children().Count == 2)
								return EncodeRefOneByteOperand(node, 213, operandKind, mode);
							break;
						case 199:
							if (argumentCount < 0)
								break;
							if (argumentCount == 1)
							{
								DocumentNode defaultArgument = new DocumentNode();
								defaultArgument.Name(RecordTableEnumerator.b("", textKey));
								defaultArgument.Kind(OperandKind2.Identifier);
								node.AddChild(defaultArgument);
							}
							if (node.Children().Count == 2)
								return EncodeRefOneByteOperand(node, 212, operandKind, mode);
							break;
						case 200:
							// Index 200 passes 8 to the two-byte helper for null, empty or
							// single-argument lists.
							if (argumentCount <= 1)
								return EncodeRefTwoByteOperand(node, 8, operandKind, mode);
							break;
						case 201:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 76, operandKind, mode);
							break;
						case 202:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 313, operandKind, mode);
							break;
						case 203:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 82, operandKind, mode);
							break;
						case 204:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 206, operandKind, mode);
							break;
						case 205:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 73, operandKind, mode);
							break;
						case 206:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 26, operandKind, mode);
							break;
						case 207:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 15, operandKind, mode);
							break;
						case 208:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 229, operandKind, mode);
							break;
						case 209:
							// Index 209 accepts any count from zero up, but not a null list.
							if (argumentCount >= 0)
								return EncodeRefTwoByteOperand(node, 323, operandKind, mode);
							break;
						case 210:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 142, operandKind, mode);
							break;
						case 211:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 326, operandKind, mode);
							break;
						case 212:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 20, operandKind, mode);
							break;
						case 213:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 297, operandKind, mode);
							break;
						// Indices 214, 215 and 216 share one rule and the identifier 12. Indices
						// 218 through 220 likewise share 193, so several table names encode the
						// same way.
						case 214:
						case 215:
						case 216:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 12, operandKind, mode);
							break;
						case 217:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 366, operandKind, mode);
							break;
						case 218:
						case 219:
						case 220:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 193, operandKind, mode);
							break;
						case 221:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 364, operandKind, mode);
							break;
						case 222:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 314, operandKind, mode);
							break;
						case 223:
							if (argumentCount == 3 || argumentCount == 4)
								return EncodeRefTwoByteOperand(node, 120, operandKind, mode);
							break;
						case 224:
							if (argumentCount >= 2)
								return EncodeRefTwoByteOperand(node, 344, operandKind, mode);
							break;
						case 225:
							// Index 225 alone goes to WriteArrayHeader instead of an operand
							// helper, and requires at least one argument.
							if (argumentCount > 0)
								return WriteArrayHeader(node, operandKind);
							break;
						case 226:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 228, operandKind, mode);
							break;
						case 227:
							if (argumentCount == 2 || argumentCount == 3)
								return EncodeRefTwoByteOperand(node, 345, operandKind, mode);
							break;
						case 228:
							// "<= 30" caps the count at thirty but also accepts null (-1) and
							// empty (0) lists.
							if (argumentCount <= 30)
								return EncodeRefTwoByteOperand(node, 321, operandKind, mode);
							break;
						case 229:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 304, operandKind, mode);
							break;
						case 230:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 305, operandKind, mode);
							break;
						case 231:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 303, operandKind, mode);
							break;
						case 232:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 143, operandKind, mode);
							break;
						case 233:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 130, operandKind, mode);
							break;
						case 234:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 17, operandKind, mode);
							break;
						case 235:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 231, operandKind, mode);
							break;
						case 236:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 301, operandKind, mode);
							break;
						case 237:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 48, operandKind, mode);
							break;
						case 238:
							if (argumentCount == 3)
								return EncodeRefOneByteOperand(node, 66, operandKind, mode);
							break;
						case 239:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 141, operandKind, mode);
							break;
						case 240:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 332, operandKind, mode);
							break;
						case 241:
							// Index 241 accepts only a null or empty child list.
							if (argumentCount <= 0)
								return EncodeRefOneByteOperand(node, 221, operandKind, mode);
							break;
						case 242:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 83, operandKind, mode);
							break;
						case 243:
							if (argumentCount >= 1 && argumentCount <= 4)
								return EncodeRefTwoByteOperand(node, 50, operandKind, mode);
							break;
						case 244:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 118, operandKind, mode);
							break;
						case 245:
							if (argumentCount == 2)
								return EncodeRefOneByteOperand(node, 331, operandKind, mode);
							break;
						case 246:
							if (argumentCount <= 0)
								return EncodeRefOneByteOperand(node, 34, operandKind, mode);
							break;
						case 247:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 197, operandKind, mode);
							break;
						case 248:
							if (argumentCount == 4)
								return EncodeRefOneByteOperand(node, 316, operandKind, mode);
							break;
						case 249:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 86, operandKind, mode);
							break;
						case 250:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 113, operandKind, mode);
							break;
						case 251:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 33, operandKind, mode);
							break;
						case 252:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 46, operandKind, mode);
							break;
						case 253:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 367, operandKind, mode);
							break;
						case 254:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 194, operandKind, mode);
							break;
						case 255:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 365, operandKind, mode);
							break;
						case 256:
							if (argumentCount > 0)
								return EncodeRefTwoByteOperand(node, 222, operandKind, mode);
							break;
						case 257:
							if (argumentCount >= 3 && argumentCount <= 4)
								return EncodeRefTwoByteOperand(node, 102, operandKind, mode);
							break;
						case 258:
							if (argumentCount == 1 || argumentCount == 2)
								return EncodeRefTwoByteOperand(node, 70, operandKind, mode);
							break;
						case 259:
							// Index 259 uses the two-byte helper but requires exactly four
							// arguments.
							if (argumentCount == 4)
								return EncodeRefTwoByteOperand(node, 302, operandKind, mode);
							break;
						case 260:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 215, operandKind, mode);
							break;
						case 261:
							if (argumentCount == 1)
								return EncodeRefOneByteOperand(node, 69, operandKind, mode);
							break;
						case 262:
							// Index 262 accepts two or three arguments.
							if (argumentCount >= 2 && argumentCount <= 3)
								return EncodeRefTwoByteOperand(node, 324, operandKind, mode);
							break;
					}
					// Only names found in the table reach this line, and only after their case
					// rejected the argument count. Every such break throws the same status and
					// message.
					throw new CriteriaException(StatusCode.FunctionNotSupported, ErrorMessage);
				}

				// A name not in the table that belongs to an operator node is passed to
				// BuildOperandTypes, which decides the payload and the argument kinds.
				if (node.Kind() == OperandKind2.Operator || node.Kind() == OperandKind2.UserFunction)
					return BuildOperandTypes(node, operandKind, mode);
				// Any other unlisted name is written as a cell value and returns ScalarKinds. The
				// unmatched-identifier path returns UnsetKinds instead.
				WriteCellValue(node, operandKind);
				return RecordDefinition.ScalarKinds;
			}
		}
	}
	#endregion
}
