/*
 * Handles a fixed-argument function call in a formula. InfillPTG reads the 16-bit function id and
 * looks up its argument count in FormulaUtil's tables, and ToByteArray writes the 3-byte token
 * back. ParseOperands splits a parenthesised argument list from formula text, and Calculate
 * rebuilds the call text from an operand stack. The argument count from construction or InfillPTG
 * governs both the operand check in ParseOperands and how many operands Calculate pops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[FormulaTokenAttribute(FormulaToken.tFunction3)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunction2)]
[FormulaTokenAttribute(FormulaToken.tFunction1)]
internal partial class FunctionToken : FormulaTokenBase
{
	public FunctionToken()
	{
		m_function = ExcelFunction.NONE;
		TokenCode = FormulaToken.tFunction2;
	}

	public FunctionToken(DataProvider provider, int offset, ExcelVersion version)
		: base(provider, offset, version)
	{
		m_function = ExcelFunction.NONE;
	}

	public FunctionToken(ExcelFunction function)
	{
		m_function = ExcelFunction.NONE;
		m_function = function;
		TokenCode = FormulaToken.tFunction2;
		int count;
		// If the function has no entry in the table, m_paramCount keeps whatever value it already
		// had.
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out count))
		{
			m_paramCount = (byte)count;
		}
	}

	public FunctionToken(string functionName)
		: this(FormulaUtil.FunctionAliasToId[functionName])
	{
	}

	[SpecialName]
	public ExcelFunction GetFunction()
	{
		return m_function;
	}

	[SpecialName]
	public void SetFunction(ExcelFunction value)
	{
		m_function = value;
	}

	[SpecialName]
	public byte GetParamCount()
	{
		return m_paramCount;
	}

	[SpecialName]
	public void SetParamCount(byte value)
	{
		m_paramCount = value;
	}

	[SpecialName]
	public override TOperation GetOperationType()
	{
		return TOperation.TYPE_FUNCTION;
	}

	[SpecialName]
	protected override FormulaTokenAttribute[] GetTokenAttributes()
	{
		return null;
	}

	protected string[] ParseOperands(string formula, ref int index, bool checkCount, FormulaUtil formulaUtil)
	{
		List<string> operands = new List<string>();
		int count = 0;
		// Drops the character at index and the last character of the text. For "(A1,B2)" with
		// index 0, Substring(1, 5) leaves "A1,B2".
		formula = formula.Substring(index + 1, formula.Length - index - 2);
		// Starting at -1 lets the first lookup begin before character 0. Each pass then moves
		// index past the operand and one separator, so the loop ends once index reaches
		// formula.Length.
		index = -1;
		if (formula.Length > 0)
		{
			while (index < formula.Length)
			{
				string operand = formulaUtil.GetFunctionOperand(formula, index);
				operands.Add(operand);
				index = index + (operand.Length + 1);
				count++;
			}
		}
		// The count check applies only when checkCount is set, and any mismatch with m_paramCount
		// rejects the call text.
		if (checkCount && count != m_paramCount)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 3));
		}
		return operands.ToArray();
	}

	public static FormulaToken FromIndex(int index)
	{
		return Ptg.IndexToCode(FormulaToken.tFunction1, index);
	}

	public override int GetSize(ExcelVersion version)
	{
		// One token-code byte plus the two-byte function id written by ToByteArray.
		return 3;
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
	{
		string name;
		// Functions without an alias fall back to the enum member name.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(m_function, out name))
		{
			name = m_function.ToString();
		}
		// When the call is being serialised, reference functions get an extra prefix in front of
		// the name.
		if (isForSerialization && FormulaUtil.IsReferenceFunction(m_function))
		{
			name = RecordTableEnumerator.b("", 5) + name;
		}
		return name;
	}

	public override void Calculate(FormulaUtil formulaUtil, Stack<object> operands, bool isForSerialization)
	{
		// The stack must hold at least one operand per argument.
		if (operands.Count < m_paramCount)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 0));
		}
		string name = ToString(formulaUtil, 0, 0, false, null, isForSerialization);
		FormulaUtil.PushOperandToStack(operands, name);
		name = (string)operands.Pop();
		// The stack top is the last argument, so each further pop is prepended. With B2 on top of
		// A1 and two arguments, this gives "A1" + separator + "B2".
		string arguments = m_paramCount > 0 ? operands.Pop().ToString() : string.Empty;
		string separator = formulaUtil.OperandsSeparator;
		for (int i = 1; i < m_paramCount; i++)
		{
			arguments = operands.Pop().ToString() + separator + arguments;
		}
		string result = name + RecordTableEnumerator.b("", 0) + arguments + RecordTableEnumerator.b("", 0);
		FormulaUtil.PushOperandToStack(operands, result);
	}

	public override string[] ParseOperands(string formula, ref int index, FormulaUtil formulaUtil)
	{
		return ParseOperands(formula, ref index, true, formulaUtil);
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = base.ToByteArray(version);
		array[0] = (byte)TokenCode;
		// Bytes 1 and 2 hold the function id in BitConverter's machine byte order, after the token
		// code in byte 0.
		BitConverter.GetBytes((ushort)m_function).CopyTo(array, 1);
		return array;
	}

	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		m_function = (ExcelFunction)provider.ReadUInt16(offset);
		string alias;
		// An id with no alias is rejected before the argument count is looked up.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(m_function, out alias))
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		int count;
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(m_function, out count))
		{
			m_paramCount = (byte)count;
		}
		// Moves the caller's offset past the two id bytes only.
		offset = offset + 2;
	}
}
