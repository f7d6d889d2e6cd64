using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet;

//
//Concrete Token that represents Union Operand.
//
[FormulaTokenAttribute(FormulaToken.tCellRangeList, ",")]
internal class UnionOperatorToken : BinaryOperatorToken
{
    //
    //Initializes a default instance of the class.
    //
    public UnionOperatorToken()
    {
        return ;
    }
    
    //
    //Initializes a new instance of the class using the specified token value.
    //
    public UnionOperatorToken(string value)
    {
        Int32 key = 13;
        if (value == null)
        {
            throw new ArgumentNullException(ExcelStyle.CellsColor.GetString("\x1f4d\x1f43", key));
        }
        //String empty check
        if (value.Length == 0)
        {
            throw new ArgumentException(ExcelStyle.CellsColor.GetString("\x1f4d\x1f43", key));
        }
        SetText(value);
        TokenCode = FormulaToken.tCellRangeList;
    }
    
    //
    //Creates a UnionOperatorToken based on raw data and version.
    //
    //The raw data of the record.
    //The start point of the record.
    //The excel version.
    public UnionOperatorToken(DataProvider raw, Int32 offsetInRecord, ExcelVersion version)
        : base(raw, offsetInRecord, version)
    {
        return ;
    }
    
    //
    //Overrides the ToString() to return the string that represents the union operands.
    //
    public override string ToString(FormulaUtil util, Int32 formulaIndex, Int32 ifmRecord, Boolean absoluteRowColFlags)
    {
        return ToFormulaString(util);
    }
}
