/*
 * Formula token for functions whose argument count is stored in the token. It uses the four-byte
 * layout of code, count byte and 16-bit id. Custom functions are handled apart: the function name
 * is itself an operand on the stack, taken after the arguments. Other functions use the
 * FunctionPtg text handling once the count check passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaToken(FormulaToken.tFunctionVar1)]
[FormulaToken(FormulaToken.tFunctionVar2)]
[FormulaToken(FormulaToken.tFunctionVar3)]
[CLSCompliant(false)]
internal class FunctionVarPtg : FunctionPtg
{

	public FunctionVarPtg(DataProvider provider, int iLen, ExcelVersion version)
		: base(provider, iLen, version)
	{ }

	public FunctionVarPtg(ExcelFunction function)
		: base(function)
	{
		this.TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarPtg(string strAlias)
		: base(strAlias)
	{
		this.TokenCode = FormulaToken.tFunctionVar2;
	}

	public FunctionVarPtg():base()
	{
		this.TokenCode = FormulaToken.tFunctionVar2;
	}

	#region Methods

	public override int GetSize(ExcelVersion version)
	{
		return base.GetSize(version) + 1;
	}


	public override string[] ParseOperands(string token, ref int iIndex, FormulaUtil forumlaUtil)
	{

		// The argument count is taken from the text instead of being checked against a table.
		string[] res = ParseOperands(token, ref iIndex, false, forumlaUtil);

		if (this.Function == ExcelFunction.CustomFunction)
		{
			// For a custom function the name counts as one more operand, so "F(a,b)" gets a count
			// of 3.
			ParamCount = (byte)(res.Length + 1);
		}
		else
		{
			ParamCount = (byte)res.Length;
		}

		return res;
	}


	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] ptgArray = base.ToByteArray(version);

		// Byte 1 is overwritten with the count and the id is written again at bytes 2-3, which
		// gives the layout code, count, id.
		ptgArray[1] = this.ParamCount;
		BitConverter.GetBytes((ushort)this.Function).CopyTo(ptgArray, 2);
		return ptgArray;
	}
	public override void ApplyToStack(FormulaUtil formulaUtil, Stack<object> stack, bool R1C1Mode)
	{
		if (stack == null)
			throw new ArgumentNullException("stack");

		if (stack.Count < ParamCount)
			throw new ArgumentException(ExcelCommonwords.InvalidFormula);

		if (Function != ExcelFunction.CustomFunction)
		{
			base.ApplyToStack(formulaUtil, stack, R1C1Mode);
			return;
		}

		string sep = formulaUtil.OperandsSeparator;

		StringBuilder builder = new StringBuilder();
		builder.Append("(");

		int iOper = 1;

		// For a custom function, ParamCount includes the name, so only ParamCount - 1 arguments
		// are popped.
		int iMax = ParamCount - 1;

		while (iOper <= iMax)
		{
			string param = (string)stack.Pop();

			// Insert at index 1, just after "(": arguments popped as "b" then "a" come out as
			// "(a,b)".
			builder.Insert(1, param);

			if (iOper != iMax)
				builder.Insert(1, sep);

			iOper++;
		}
		builder.Append(")");

		string name = (string)stack.Pop();
		// A quoted name loses the part up to the last quote before the end, and the closing quote:
		// "'Fn'" becomes "Fn".
		if (name[name.Length - 1] == '\'')
		{
			int j = name.LastIndexOf('\'', name.Length - 2);
			if (j >= 0)
				name = name.Substring(j + 1, name.Length - j - 2);
		}
		builder.Insert(0, name);

		stack.Push(builder.ToString());

	}

	public static new FormulaToken CodeFromIndex(int index)
	{
		return Ptg.IndexToCode(FormulaToken.tFunctionVar1, index);
	}

	public override void InfillPTG(DataProvider provider, ref int iPos, ExcelVersion version)
	{
		// Reads the count byte and then the id, 3 bytes in all. Unlike FunctionPtg, the id is not
		// checked against the alias table.
		ParamCount = provider.ReadByte(iPos++);
		Function = (ExcelFunction)provider.ReadUInt16(iPos);
		iPos += 2;
	}


	#endregion
}
