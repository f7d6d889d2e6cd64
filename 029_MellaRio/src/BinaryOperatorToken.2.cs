using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet;

//
//Concrete Token that represents Binary Operand.
//
[FormulaTokenAttribute(FormulaToken.tSub, "-")]
[FormulaTokenAttribute(FormulaToken.tGreater, ">")]
[FormulaTokenAttribute(FormulaToken.tNotEqual, "<>")]
[FormulaTokenAttribute(FormulaToken.tEqual, "=")]
[FormulaTokenAttribute(FormulaToken.tConcat, "&")]
[FormulaTokenAttribute(FormulaToken.tLessEqual, "<=")]
[FormulaTokenAttribute(FormulaToken.tAdd, "+")]
[FormulaTokenAttribute(FormulaToken.tDiv, "/")]
[FormulaTokenAttribute(FormulaToken.tMul, "*")]
[FormulaTokenAttribute(FormulaToken.tPower, "^")]
[FormulaTokenAttribute(FormulaToken.tLessThan, "<")]
[FormulaTokenAttribute(FormulaToken.tGreaterEqual, ">=")]
[FormulaTokenAttribute(FormulaToken.tCellRangeIntersection, " ")]
[FormulaTokenAttribute(FormulaToken.tCellRange, ":")]
internal partial class BinaryOperatorToken : FormulaOperatorPtg
{
    
    //
    // Initializes the map and the map2 by the specified pairs.
    //
    static BinaryOperatorToken()
    {
        Int32 length, i;
        FormulaTokenAttribute attribute;
        FormulaToken code;
        String value;
        Int32 key = 12;
        m_map = new Dictionary<String, FormulaToken>(16);
        m_map2 = new Dictionary<FormulaToken, String>(16);
        FormulaTokenAttribute[] pairs = new FormulaTokenAttribute[]
        {
            new FormulaTokenAttribute(FormulaToken.tAdd, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tDiv, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tMul, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tSub, ExcelStyle.CellsColor.GetString("\x1f4e\x1f40\x1f42", key)),
            new FormulaTokenAttribute(FormulaToken.tPower, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tConcat, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tLessThan, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tLessEqual, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tEqual, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tNotEqual, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tGreater, ExcelStyle.CellsColor.GetString("\x1f4e\x1f40\x1f44", key)),
            new FormulaTokenAttribute(FormulaToken.tGreaterEqual, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tCellRangeIntersection, ExcelStyle.CellsColor.GetString("", key)),
            new FormulaTokenAttribute(FormulaToken.tCellRange, ExcelStyle.CellsColor.GetString("", key))
        };
        m_pairs = pairs;
        
        length = m_pairs.Length;
        for (i = 0; i < length; i++)
        {
            attribute = m_pairs[i];
            code = attribute.GetTokenCode();
            value = attribute.GetStringValue();
            m_map.Add(value, code);
            m_map2.Add(code, value);
        }
    }
    
    //
    // Returns a FormulaToken by the specified string.
    //
    public static FormulaToken ParseToken(string value)
    {
        Int32 key = 16;
        if (value == null)
        {
            throw new ArgumentNullException(ExcelStyle.CellsColor.GetString("\x1f5a\x1f43", key));
        }
        if (value.Length == 0)
        {
            throw new ArgumentException(ExcelStyle.CellsColor.GetString("", key));
        }
        return m_map[value];
    }
    
    //
    // Returns a value of the specified FormulaToken.
    //
    public static String GetTokenText(FormulaToken token)
    {
        return m_map2[token];
    }
    
    //
    // Initializes a default instance of the class.
    //
    public BinaryOperatorToken()
    {
        return ;
    }
    
    //
    // Initializes a new instance of the class using the specified token value.
    //
    public BinaryOperatorToken(string value)
    {
        Int32 key = 18;
        if (value == null)
        {
            throw new ArgumentNullException(ExcelStyle.CellsColor.GetString("\x1f5a\x1f43", key));
        }
        //String empty check
        if (value.Length == 0)
        {
            throw new ArgumentException(ExcelStyle.CellsColor.GetString("", key));
        }
        //If the given token has a Binary-operation code.
        if (!m_map.ContainsKey(value))
        {
            throw new ArgumentException(ExcelStyle.CellsColor.GetString("", key), ExcelStyle.CellsColor.GetString("", key));
        }
        SetText(value);
        TokenCode = ParseToken(value);
    }
    
    //
    // Initializes a new instance of the class using the specified token type.
    //
    public BinaryOperatorToken(FormulaToken token)
    {
        Int32 key = 3;
        //If the given token has a Binary-operation code.
        if (!m_map2.ContainsKey(token))
        {
            throw new ArgumentException(ExcelStyle.CellsColor.GetString("\x1f42\x1f4cパ\x1f43", key), ExcelStyle.CellsColor.GetString("\x1f42\x1f4cパ\x1f43", key));
        }
        SetText(GetTokenText(token));
        TokenCode = token;
    }
    
    //
    // Creates a BinaryOperatorToken based on raw data and version.
    //
    // The raw data of the record.
    // The start point of the record.
    // The excel version.
    public BinaryOperatorToken(DataProvider raw, Int32 offsetInRecord, ExcelVersion version)
        : base(raw, offsetInRecord, version)
    {
        return ;
    }
    
    public override int GetTokenLength()
    {
        return 2;
    }
    
    public override TOperation GetOperationType()
    {
        return TOperation.TYPE_BINARY;
    }
    
    //
    // Returns an array of pairs.
    //
    protected override FormulaTokenAttribute[] GetOperatorTable()
    {
        return m_pairs;
    }
    
    //
    // Puts the string of the binary operation with its operands into the stack.
    //
    public override void ApplyToStack(FormulaUtil util, Stack<Object> stack, Boolean rightToLeft)
    {
        FormulaUtil.PushOperandToStack(stack, ToString(util));
        String operation = (String)stack.Pop();
        String right = (String)stack.Pop();
        String left = (String)stack.Pop();
        stack.Push(String.Concat(left, operation, right));
    }
    
    //
    // Returns a string array with the right operand of the binary operation.
    //
    public override string[] ParseOperands(string formula, ref int i, FormulaUtil util)
    {
        i = i + GetText().Length;
        String operand = util.GetRightBinaryOperand(formula, i, ToString());
        i = i + operand.Length;
        return new String[] { operand };
    }
    
    public override int GetSize(ExcelVersion version)
    {
        return 1;
    }
}
