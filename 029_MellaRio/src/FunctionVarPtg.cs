/*
 * Handles variable-argument function tokens, which store a one-byte argument count ahead of the
 * function id and so extend FunctionPtg's layout by one byte. ParseOperands sets the count from
 * the parsed arguments, ToByteArray and InfillPTG write and read it, and Calculate uses it to take
 * items from the stack. Only custom functions are evaluated here, and all others go to
 * FunctionPtg.
 */
using System;

using System.Collections.Generic;
using System.Text;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;


[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
[CLSCompliant(false)]
internal class FunctionVarPtg : FunctionPtg
{
	public FunctionVarPtg(DataProvider A_0, int A_1, ExcelVersion A_2) : base(A_0, A_1, A_2)
	{
	}

	public FunctionVarPtg(ExcelFunction A_0) : base(A_0)
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarPtg(string A_0) : base(A_0)
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarPtg()
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}

	public override int GetSize(ExcelVersion A_0)
	{
		// The extra byte holds the argument count.
		return base.GetSize(A_0) + 1;
	}

	public override string[] ParseOperands(string A_0, ref int A_1, FormulaUtil A_2)
	{
		string[] array = ParseArgumentList(A_0, ref A_1, false, A_2);
		if (Function() == ExcelFunction.CustomFunction)
		{
			// A custom function counts its name as an operand, so two parsed arguments give a
			// count of 3.
			SetParamCount((byte)(array.Length + 1));
		}
		else
		{
			SetParamCount((byte)array.Length);
		}
		return array;
	}

	public override byte[] ToByteArray(ExcelVersion A_0)
	{
		byte[] array = base.ToByteArray(A_0);
		// Overwrites bytes 1 to 3 of the base output with the count and then the function id.
		array[1] = ParamCount();
		BitConverter.GetBytes((ushort)Function()).CopyTo(array, 2);
		return array;
	}

	public override void Calculate(FormulaUtil A_0, Stack<object> A_1, bool A_2)
	{
		string text = null;
		StringBuilder stringBuilder = null;
		int num = 0;
		int num2 = 0;
		string text2 = null;
		object obj = null;
		string text3 = null;
		if (A_1 == null)
		{
			throw new ArgumentNullException("space_3IOUh35");
		}
		// The stack must hold at least as many items as the declared count.
		if (A_1.Count < ParamCount())
		{
			throw new ArgumentException("space_HjR8f1");
		}
		if (Function() != ExcelFunction.CustomFunction)
		{
			base.Calculate(A_0, A_1, A_2);
			return;
		}
		text = A_0.OperandsSeparator;
		stringBuilder = new StringBuilder();
		stringBuilder.Append("space_TgyjOw");
		num = 1;
		// Pops ParamCount-1 arguments, leaving the next item for the function name.
		num2 = ParamCount() - 1;
		while (num <= num2)
		{
			text2 = string.Empty;
			obj = A_1.Pop();
			// Non-string items are discarded until a string turns up or the stack empties, and an
			// empty stack leaves an empty argument.
			while (!(obj is string) && A_1.Count > 0)
			{
				obj = A_1.Pop();
			}
			if (obj is string)
			{
				text2 = (string)obj;
			}
			// Each argument goes after the first character of the opening literal, so popping in
			// reverse restores the written order; arguments a and b come out as a, separator, b.
			stringBuilder.Insert(1, text2);
			if (num != num2)
			{
				stringBuilder.Insert(1, text);
			}
			num++;
		}
		stringBuilder.Append("space_TgyjOw");
		text3 = (string)A_1.Pop();
		int num6 = text3.Length;
		// A name wrapped in single quotes is unwrapped: 'My Func' (length 9) finds the opening
		// quote at 0 and keeps the 7 characters between.
		if (text3[num6 - 1] == '\'')
		{
			int num7 = text3.LastIndexOf('\'', num6 - 2);
			if (num7 >= 0)
			{
				text3 = text3.Substring(num7 + 1, num6 - num7 - 2);
			}
		}
		stringBuilder.Insert(0, text3);
		text2 = stringBuilder.ToString();
		A_1.Push(text2);
	}

	public static FormulaToken FromIndex(int A_0)
	{
		return Ptg.IndexToCode(FormulaToken.tFunctionVar1, A_0);
	}

	public override void InfillPTG(DataProvider A_0, ref int A_1, ExcelVersion A_2)
	{
		// Reads one count byte and then the two-byte function id, leaving A_1 just past these
		// three bytes.
		SetParamCount(A_0.ReadByte(A_1++));
		SetFunction((ExcelFunction)A_0.ReadUInt16(A_1));
		A_1 += 2;
	}
}
