using System;
using System.Globalization;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents area error Ptg
/// </summary>
[FormulaTokenAttribute(FormulaToken.tAreaErr1)]
[FormulaTokenAttribute(FormulaToken.tAreaErr2)]
[FormulaTokenAttribute(FormulaToken.tAreaErr3)]
[CLSCompliant(false)]
internal class AreaErrToken : AreaToken, IRangeResolver
{
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="T:AreaErrToken"/> class.
	/// </summary>
	public AreaErrToken()
	{ }


	/// <summary>
	/// Initializes a new instance of the <see cref="T:AreaErrToken"/> class.
	/// </summary>
	/// <param name="tokenStream">The token stream.</param>
	/// <param name="rowIndex">Index of the row.</param>
	/// <param name="version">The version.</param>
	public AreaErrToken(DataProvider tokenStream, int rowIndex, ExcelVersion version)
		: base(tokenStream, rowIndex, version)
	{ }


	/// <summary>
	/// Initializes a new instance of the <see cref="T:AreaErrToken"/> class.
	/// </summary>
	/// <param name="areaN">Area.</param>
	public AreaErrToken(AreaToken areaN)
		: base(areaN)
	{
		TokenCode = (FormulaToken)((int)areaN.TokenCode - 37 + 43);
	}

	public AreaErrToken(string val, IWorkbook workBook)
		: base(val, workBook)
	{
		TokenCode = FormulaToken.tAreaErr1;
	}
	#endregion

	#region IPtg Members
	/// <summary>
	/// Converts record to string.
	/// </summary>
	/// <param name="helper">Parser helper.</param>
	/// <param name="sheetRow">Sheet row.</param>
	/// <param name="sheetColumn">Sheet column.</param>
	/// <param name="bRelativeRow">if set to <c>true</c> [relative row].</param>
	/// <param name="format">The format.</param>
	/// <param name="localizeFunctions">if set to <c>true</c> [localize functions].</param>
	/// <returns></returns>
	public override string ToString(FormulaUtil helper, int sheetRow, int sheetColumn, bool bRelativeRow, NumberFormatInfo format, bool localizeFunctions)
	{
		return "#NA!";
	}

	/// <summary>
	/// Gets the class type of the current token.
	/// </summary>
	public override int GetClassType()
	{
		return GetClassType(TokenCode);
	}

	/// <summary>
	/// Copies record.
	/// </summary>
	/// <param name="rowOffset">Row offset.</param>
	/// <param name="columnOffset">Column offset.</param>
	/// <param name="iAttachedRow">Attached row index.</param>
	/// <param name="iAttachedColumn">Attached column index.</param>
	/// <param name="attachedRange">Attached range record rectangle.</param>
	/// <param name="iRangeLenght">Length of the range.</param>
	/// <param name="rgn">The RGN.</param>
	/// <param name="forceRelative">if set to <c>true</c> [force relative].</param>
	/// <param name="book">XlsWorkbook object.</param>
	/// <returns></returns>
	public override Ptg Offset(int rowOffset, int columnOffset, int iAttachedRow, int iAttachedColumn, Rectangle attachedRange, int iRangeLenght, Rectangle rgn, out bool forceRelative, XlsWorkbook book)
	{
		forceRelative = false;
		return (Ptg)Clone();
	}
	#endregion

	/// <summary>
	/// Determines type reference by token.
	/// </summary>
	/// <param name="token">The token.</param>
	public static FormulaToken GetReferenceType(int token)
	{

		switch (token)
		{
			case 1:
				return FormulaToken.tAreaErr1;

			case 2:
				return FormulaToken.tAreaErr2;

			case 3:
				return FormulaToken.tAreaErr3;

			default:
				throw new ArgumentOutOfRangeException("token");
		}
	}

	/// <summary>
	/// Gets the class type of the token.
	/// </summary>
	/// <param name="code">The code.</param>
	public static int GetClassType(FormulaToken code)
	{

		switch (code)
		{
			case FormulaToken.tAreaErr1:
				return 1;

			case FormulaToken.tAreaErr2:
				return 2;

			case FormulaToken.tAreaErr3:
				return 3;

			default:
				throw new ArgumentOutOfRangeException("code");
		}
	}

	public IXLSRange GetRange(IWorkbook workbook, IWorksheet defWorksheet)
	{
		return null;
	}
}
