/*
 * Represents a boolean constant inside a formula: it holds one bool, renders it as text and
 * converts it to and from a two-byte form. The base ToByteArray supplies the token code byte, and
 * the value fills the second byte.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tBoolean)]
internal class BooleanPtg : Ptg
{
	private bool value;

	public BooleanPtg()
	{
	}
	public BooleanPtg(bool value)
	{
		base.TokenCode = FormulaToken.tBoolean;
		this.Value = value;
	}
	public BooleanPtg(string value) : this(bool.Parse(value))
	{
	}
	public BooleanPtg(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version)
	{
	}
	public bool Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}
	public override int GetSize(ExcelVersion version)
	{
		// One byte for the token code plus one byte for the value.
		return 2;
	}
	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
	{
		// Renders as "True" or "False", whatever the row, column or format arguments.
		return this.value.ToString();
	}
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = base.ToByteArray(version);
		// BitConverter.GetBytes(bool) yields a single byte (1 or 0), placed right after the token
		// code at index 1.
		BitConverter.GetBytes(this.value).CopyTo(array, 1);
		return array;
	}
	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		// Reads the value byte at the given offset and moves the shared offset one byte past it
		// for the next token.
		this.value = provider.ReadBoolean(offset++);
	}
}
