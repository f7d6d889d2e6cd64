/*
 * Writes a cell's kind, value and options into a fixed 28-byte record with code 4171. WriteTokens
 * reads everything from the given CellRecord and overwrites parts of the same buffer in place on
 * each call.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class FormulaTokenRecord : PacketBase
	{
		internal FormulaTokenRecord()
		{
			SetCode((short)4171);
			SetLength(28);
			Data = new byte[28];
		}

		internal void WriteTokens(CellRecord cell)
		{
			Data[1] = 1;
			CellKind7 kind = cell.GetKind();
			// Byte 1 stays 1 except for errors and booleans, and a Boolean leaves byte 0 as it
			// was.
			switch (kind)
			{
			case CellKind7.Text:
				Data[0] = 1;
				break;
			case CellKind7.Formula:
				Data[0] = 3;
				break;
			case CellKind7.Blank:
				Data[0] = 2;
				break;
			case CellKind7.Error:
				Data[0] = 4;
				Data[1] = (byte)cell.GetErrorValue();
				break;
			case CellKind7.Boolean:
				Data[1] = (byte)cell.GetBoolValue();
				break;
			}
			Array.Copy(BitConverter.GetBytes((double)cell.GetValue()), 0, Data, 2, 8);
			// Without extra data, the value's bytes 2–9 are overwritten with fixed filler, except
			// byte 6.
			if (!cell.HasExtraData())
			{
				for (int i = 2; i < 6; i++)
				{
					Data[i] = byte.MaxValue;
				}
				Data[7] = 1;
				Data[8] = byte.MaxValue;
				Data[9] = byte.MaxValue;
			}
			if (cell.GetOptionA())
			{
				Data[11] = 1;
			}
			if (cell.GetOptionB())
			{
				Data[10] = 1;
			}
			Array.Copy(BitConverter.GetBytes((double)cell.GetSecondValue()), 0, Data, 12, 8);
			Array.Copy(BitConverter.GetBytes((double)cell.GetThirdValue()), 0, Data, 20, 8);
		}
	}
}
