/*
 * Builds a formula cell record. The constructor lays out a 20-byte header followed by the formula
 * tokens. WriteCell must then be called to fill in the cell position, style, option flags and
 * cached result. The result goes into bytes 6–13, with byte 6 acting as a type marker for results
 * that are not numbers.
 */
using System;
using System.Collections.Generic;
using Spire.License;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class FormulaCellPacket : PacketBase
	{
		internal FormulaCellPacket(byte[] tokens)
		{
			Tag((short)6);
			// Size counts the header plus the tokens, so 11 token bytes give a 31-byte payload
			// with the tokens at offsets 20–30.
			Size((short)(20 + tokens.Length));
			Data = new byte[(int)Size()];
			Data[19] = byte.MaxValue;
			Array.Copy(tokens, 0, Data, 20, tokens.Length);
		}

		internal void WriteCell(ushort row, byte column, ushort styleIndex, object value, bool alwaysCalculate, byte options, bool date1904)
		{
			Array.Copy(BitConverter.GetBytes(row), Data, 2);
			Data[2] = column;
			Array.Copy(BitConverter.GetBytes(styleIndex), 0, Data, 4, 2);
			// Caller options are ORed in, so bits already set in byte 14 are kept, and
			// alwaysCalculate adds the bit with value 8 on top.
			Data[14] = (byte)(Data[14] | options);
			if (alwaysCalculate)
			{
				Data[14] = (byte)(Data[14] | 8);
			}
			if (value == null)
			{
				Data[6] = 3;
				Data[12] = byte.MaxValue;
				Data[13] = byte.MaxValue;
				return;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				Data[6] = 1;
				Data[8] = ((bool)value ? ((byte)1) : ((byte)0));
				Data[12] = byte.MaxValue;
				Data[13] = byte.MaxValue;
				return;
			}
			if (typeCode == TypeCode.Int32)
			{
				// Integers are widened to double, so 5 is written as the eight bytes of 5.0, the
				// same layout as the Double case.
				Array.Copy(BitConverter.GetBytes((double)(int)value), 0, Data, 6, 8);
				return;
			}
			switch (typeCode)
			{
			case TypeCode.Double:
				Array.Copy(BitConverter.GetBytes((double)value), 0, Data, 6, 8);
				return;
			case TypeCode.DateTime:
				Array.Copy(BitConverter.GetBytes(DateConverter.ToSerial((DateTime)value, date1904)), 0, Data, 6, 8);
				return;
			case TypeCode.String:
			{
				// A string defaults to marker 0. Only a string found in the shared lookup is
				// changed: to marker 2 with its code in byte 8, or to marker 3 for the last entry.
				Data[6] = 0;
				Data[12] = byte.MaxValue;
				Data[13] = byte.MaxValue;
				string text = (string)value;
				if (text == null)
				{
					return;
				}
				// The lookup is built once, on first use, and kept in a static that every packet
				// shares.
				if (FunctionTable.ErrorStringIndex == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
					dictionary.Add(RecordTableEnumerator.b("", 8), 0);
					dictionary.Add(RecordTableEnumerator.b("", 8), 1);
					dictionary.Add(RecordTableEnumerator.b("", 8), 2);
					dictionary.Add(RecordTableEnumerator.b("", 8), 3);
					dictionary.Add(RecordTableEnumerator.b("", 8), 4);
					dictionary.Add(RecordTableEnumerator.b("", 8), 5);
					dictionary.Add(RecordTableEnumerator.b("", 8), 6);
					dictionary.Add(RecordTableEnumerator.b("", 8), 7);
					FunctionTable.ErrorStringIndex = dictionary;
				}
				int index;
				if (!FunctionTable.ErrorStringIndex.TryGetValue(text, out index))
				{
					return;
				}
				switch (index)
				{
				case 0:
					Data[6] = 2;
					Data[8] = 7;
					return;
				case 1:
					Data[6] = 2;
					Data[8] = 42;
					return;
				case 2:
					Data[6] = 2;
					Data[8] = 29;
					return;
				case 3:
					Data[6] = 2;
					Data[8] = 0;
					return;
				case 4:
					Data[6] = 2;
					Data[8] = 36;
					return;
				case 5:
					Data[6] = 2;
					Data[8] = 23;
					return;
				case 6:
					Data[6] = 2;
					Data[8] = 15;
					return;
				case 7:
					Data[6] = 3;
					return;
				}
				return;
			}
			// Other types leave bytes 6–13 untouched, except AnchorTag, which is stored the same
			// way as a string result.
			default:
				if (value is AnchorTag)
				{
					Data[6] = 0;
					Data[12] = byte.MaxValue;
					Data[13] = byte.MaxValue;
				}
				return;
			}
		}
	}
}
