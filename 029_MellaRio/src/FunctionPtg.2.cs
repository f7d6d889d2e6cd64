/*
 * Formula token for a built-in function with a fixed argument count. The function id comes from
 * the token bytes or an alias, and the argument count comes from the FormulaUtil table for that
 * id. In binary form it is three bytes, the token code and the 16-bit id, with no count. When a
 * formula is turned back into text, ApplyToStack pops the needed operands and pushes "NAME(args)".
 * ParseOperands splits the argument text of a formula string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaToken(FormulaToken.tFunction1)]
[FormulaToken(FormulaToken.tFunction2)]
[FormulaToken(FormulaToken.tFunction3)]
[CLSCompliant(false)]
internal class FunctionPtg : FormulaOperatorPtg
{

	public FunctionPtg()
	{
		functionId = ExcelFunction.NONE;
		TokenCode = FormulaToken.tFunction2;
	}
	public FunctionPtg(DataProvider provider, int iLen, ExcelVersion version)
		: base(provider, iLen, version)
	{
		functionId = ExcelFunction.NONE;
	}

	public FunctionPtg(ExcelFunction function)
	{

		functionId = ExcelFunction.NONE;

		functionId = function;
		this.TokenCode = FormulaToken.tFunction2;

		int paramsCount;
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out paramsCount))
		{
			// The count is not stored in the token bytes, so this table lookup is the only source;
			// ids missing from the table keep a count of 0.
			paramCount = (byte)(paramsCount);
		}

	}

	public FunctionPtg(string strAlias)
		: this(FormulaUtil.FunctionAliasToId[strAlias])
	{
	}

	#region Properties

	public ExcelFunction Function
	{
		get { return functionId; }
		set { functionId = value; }
	}

	public byte ParamCount
	{
		get { return paramCount; }
		set { paramCount = value; }
	}

	public override TOperation GetOperationType
	{
		get { return TOperation.TYPE_FUNCTION; }
	}

	protected override FormulaTokenAttribute[] Attributes
	{
		get { return null; }
	}

	#endregion

	#region Private members

	/// <summary>
	/// With isList true, the number of operands must equal the table count, so a wrong argument
	/// count in the text is rejected.
	/// </summary>
	protected string[] ParseOperands(string token, ref int iIndex, bool isList, FormulaUtil forumlaUtil)
	{
		// ex) SUM(A1, B1)
		//     SUM(A1:B2)
		//     SUM(form1![A$1], form1![$A1])
		//     SUM({A1, B1})   -> ArrayToken
		//     SUM(scope1!DEF1,scope2!ABC1) -> scope

		List<string> list = new List<string>();
		int operandCount = 0;
		// iIndex points at the opening parenthesis; the parentheses are cut off: "SUM(A1,B1)" with
		// iIndex 3 becomes "A1,B1".
		token = token.Substring(iIndex + 1, token.Length - iIndex - 2);
		iIndex = -1;
		while (token.Length > 0 && iIndex < token.Length)
		{
			string sParam = forumlaUtil.GetFunctionOperand(token, iIndex);

			list.Add(sParam);
			// Moves past the operand and one separator: after "A1", iIndex goes from -1 to 1, the
			// comma before "B1".
			iIndex += (sParam.Length + 1);
			operandCount++;
		}

		if (isList && operandCount != paramCount)
		{
			throw new ArgumentException(ExcelCommonwords.InvalidFormula);
		}

		return list.ToArray();
	}

	public static FormulaToken CodeFromIndex(int index)
	{

		return Ptg.IndexToCode(FormulaToken.tFunction1, index);
	}

	#endregion

	#region Methods

	public override int GetSize(ExcelVersion version)
	{
		return 1 + 2;
	}

	public override string ToString(FormulaUtil formulaUtil, int iSheet, int iRow, bool xlsxFormat, NumberFormatInfo numberFormat, bool R1C1Mode)
	{
		string name;
		// Ids with no alias fall back to the enum member name of the XLSXFunction cast.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(functionId, out name))
		{
			name = ((XLSXFunction)functionId).ToString();
		}

		// In R1C1Mode, functions that FormulaUtil.IsExcelFunction accepts get the "_xlfn." prefix.
		if (R1C1Mode && FormulaUtil.IsExcelFunction(functionId))
		{
			name = "_xlfn." + name;
		}

		return name;
	}

	/// <summary>
	/// Converts to expression list
	/// </summary>
	public override void ApplyToStack(FormulaUtil formulaUtil, Stack<object> stack, bool R1C1Mode)
	{
		string operands = String.Empty;

		if (stack.Count < paramCount)
			throw new ArgumentOutOfRangeException(ExcelCommonwords.IndexOutOfRange);

		string name = ToString(formulaUtil, 0, 0, false, null, R1C1Mode);
		// The name goes through PushOperandToStack and straight back off, so it gets whatever
		// handling that helper gives operands.
		FormulaUtil.PushOperandToStack(stack, name);
		name = (string)stack.Pop();

		if (paramCount > 0)
		{
			string sep = stack.Pop().ToString(),
				sSep = formulaUtil.OperandsSeparator;
			// Operands pop last-first and each is put in front: with "B1" on top and "A1" below,
			// two arguments give "A1" + separator + "B1".
			for (int i = 1; i < paramCount; i++)
			{
				sep = stack.Pop().ToString() + sSep + sep;
			}
			operands = sep;
		}


		string sResult = name + "(" + operands + ")";

		FormulaUtil.PushOperandToStack(stack, sResult);
	}

	public override string[] ParseOperands(string token, ref int iIndex, FormulaUtil forumlaUtil)
	{
		return ParseOperands(token, ref iIndex, true, forumlaUtil);
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{

		byte[] ptgArray = base.ToByteArray(version);
		ptgArray[0] = (byte)TokenCode;


		// Bytes 1-2 hold the id; the argument count is not written, and InfillPTG gets it back
		// from the table.
		BitConverter.GetBytes((ushort)functionId).CopyTo(ptgArray, 1);
		//can not set function param count

		return ptgArray;
	}

	public override void InfillPTG(DataProvider provider, ref int iPos, ExcelVersion version)
	{
		functionId = (ExcelFunction)provider.ReadUInt16(iPos);

		string alias;
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(functionId, out alias))
		{
			// An id with no alias stops parsing here, before the count lookup.
			throw new ArgumentNullException("functionId");
		}

		int count;
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(functionId, out count))
		{

			paramCount = (byte)count;
		}

		// Only the 2-byte id is consumed; the token code byte is read by the caller.
		iPos += 2;
	}

	#endregion

	#region Variables

	private ExcelFunction functionId = ExcelFunction.NONE;
	private byte paramCount;


	#endregion

}
