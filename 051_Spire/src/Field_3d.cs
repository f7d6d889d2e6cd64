using System;
using System.Text.RegularExpressions;
using Spire.DataExport.Common;
using Spire.DataExport.XLS;
using Spire.DataExport.XLS.Formula;

/// <summary>
/// Formula token that references a cell area on another worksheet.
/// </summary>
internal class SheetRefToken : NameToken
{
    private static RegexOptions m_patternOptions;
    public static readonly Regex SheetReferencePattern;
    private ushort m_index;
    private string m_stringSheetName;
    private WorkSheet m_sheet;//current sheet

    /// <summary>
    /// Get extern sheet index.
    /// </summary>
    internal ushort SheetIndex
    {
        get
        {
            return m_index;
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public SheetRefToken(WorkSheet sheet, FormulaTokenCode code): base(code, 11)
    {
        m_sheet = sheet;
    }

    /// <summary>
    /// Check whether the input token code represents a 3D area reference
    /// </summary>
    /// <param name="tokenCode"></param>
    /// <returns></returns>
    public static bool IsArea3d(byte tokenCode)
    {
        FormulaTokenCode code = (FormulaTokenCode)tokenCode;
        if (code == FormulaTokenCode.Area3d1) return true;
        if (code == FormulaTokenCode.Area3d2) return true;
        return code == FormulaTokenCode.Area3d3;
    }

    #region ReferenceFormula
    public override void SetArguments(object[] tokens)
    {
        ParseAreaRef(tokens[0] as string);
    }
    #endregion ReferenceFormula


    #region CLASS IMPORT
    public override void ReadFrom(byte[] array, int offset)
    {
        m_index = BitConverter.ToUInt16(array, offset);
        m_column0 = BitConverter.ToUInt16(array, offset  +2);
        m_column1 = BitConverter.ToUInt16(array, offset + 4);
        m_row0 = array[offset + 6];
        m_row1 = array[offset+7];
        m_column_is_relative0 = array[offset + 8];
        m_column_is_relative1 = array[offset + 9];
    }

    /// <summary>
    /// Serialize the token into bytes
    /// </summary>
    /// <returns></returns>
    public override byte[] ToBytes()
    {
        byte[] sub = base.Save();  
         
        byte[] ret = new byte[base.GetSize()];
        ret[0] = sub[0];
        Array.Copy(sub, 1, ret, 3, 8);

        if (m_stringSheetName != null)
        {
            this.ParseSheetName(m_stringSheetName);
        }

        BitConverter.GetBytes(m_index).CopyTo(ret, 1);
        return ret;
    }

    public override string ToFormulaText()
    {
        int num = 10;
        return m_stringSheetName + FormatsExport.b(@"u奰䟶禈〪㈬倮䘰唲䜴蔶谸", num) + base.ToString();
    }
    #endregion


    /// <summary>
    /// Parse the A1 style reference
    /// </summary>
    /// <param name="value"></param>
    private void ParseAreaRef(string value)
    {
        Match m = SheetReferencePattern.Match(value);

        //Get sheet name.
        m_stringSheetName = m.Groups[FormatsExport.b(@"ⴐ", 4)].Value;
        //Get row and column.
        string row0 = m.Groups[FormatsExport.b(@"г", 4)].Value;
        string column0 = m.Groups[FormatsExport.b(@"", 4)].Value;
        string row1 = m.Groups[FormatsExport.b(@"̩", 4)].Value;
        string column1 = m.Groups[FormatsExport.b(@"", 4)].Value;
       
        this.ParseRef(column0, column1, row0, row1);
        this.ParseSheetName(m_stringSheetName);

    }

    /// <summary>
    /// parse m_index according to sheetName.
    /// </summary>
    /// <param name="sheetName"></param>
    private void ParseSheetName(String sheetName)
    {
        if (m_sheet != null)
        {
            int i = 0;
            foreach (WorkSheet sheet in m_sheet.App.Sheets)
            {
                if (sheet.SheetName.Equals(sheetName))
                {
                    m_index = (ushort)i;
                    m_sheet.App.HasEXTERNSHEET = true; 
                    break;
                }
                i++;
            }
        }
    }

    static SheetRefToken()
    {
        m_patternOptions = RegexOptions.Compiled;
        SheetReferencePattern = new Regex(FormatsExport.b("", 16), m_patternOptions);
    }

}

/// <summary>
/// Sheet reference token that is not bound to a worksheet.
/// </summary>
internal class SheetNameToken : SheetRefToken
{
    public SheetNameToken(FormulaTokenCode code): base(null, code)
		{
		}

    public override string GetFormulaString()
    {
        return FormatsExport.b(@"Ⰴ", 5);
    }
}

internal class UShortPairToken : UShortPair
{
    public UShortPairToken(ushort first, ushort second): base(first, second)
		{
		}
}
