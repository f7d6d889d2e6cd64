using MellaRio.Core.Parser.Biff_Records.Formula;

#region PtgNumber Record
/// <summary>
/// PTG representing a number
/// </summary>
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tNumber)]
internal class NumberPtg : Ptg
{

    #region Fields

    private double number; //Number

    #endregion

    #region	Constructors

    /// <summary>
    /// Construstor
    /// </summary>

    public NumberPtg()
        : base()
    {
    }

    /// <summary>
    /// Construstor
    /// </summary>
    /// <param name="number"></param>
    public NumberPtg(double number)
    {
        this.TokenCode = FormulaToken.tNumber;
        this.Value = number;
    }

    /// <summary>
    /// Construstor
    /// </summary>
    /// <param name="numberString"></param>
    public NumberPtg(string numberString)
        : this(numberString, null)
    {
    }

    /// <summary>
    /// Construstor
    /// </summary>
    /// <param name="numberString"></param>
    /// <param name="format"></param>
    public NumberPtg(string numberString, System.Globalization.NumberFormatInfo format)
        : base()
    {
        double number = (format == null) ? System.Double.Parse(numberString) : System.Double.Parse(numberString, format);
        this.TokenCode = FormulaToken.tNumber;
        this.Value = number;
    }

    /// <summary>
    /// Construstor
    /// </summary>
    /// <param name="excelDataProvider"></param>
    /// <param name="dataOffset"></param>
    /// <param name="version"></param>
    public NumberPtg(MellaRio.Core.Parser.Biff_Records.DataProvider excelDataProvider, int dataOffset, MellaRio.ExcelVersion version) :
        base(excelDataProvider, dataOffset, version)
    {
    }

    #endregion// end of constructors

    #region Properties

    /// <summary>
    /// Gets or sets the value of the PTG
    /// </summary>
    public double Value
    {
        get { return this.number; }
        set { this.number = value; }
    }// end of property Value
    #endregion// end of properties

    #region Methods

    /// <summary>
    /// Returns size for a current Ptg(Plus 1 byte for TokenCode)
    /// </summary>
    /// <param name="version"></param>
    /// <returns>retValue</returns>
    public override int GetSize(MellaRio.ExcelVersion version)
    {
        return 1 + 8;
    }

    /// <summary>
    /// Retrieves string containing result of executing PTG
    /// </summary>
    /// <returns></returns>
    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil workbook, int iReferenceRow, int iReferenceColumn,
                                    bool isR1C1Format, System.Globalization.NumberFormatInfo numberFormat,
                                    bool isOdfFormat)
    {
        if (numberFormat == null)
            return number.ToString();
        else
            return number.ToString(numberFormat);
    }

    /// <summary>
    /// Retrieves string containing result of executing PTG
    /// </summary>
    /// <param name="iReferenceRow"></param>
    /// <param name="iReferenceColumn"></param>
    /// <param name="numberFormat"></param>
    /// <returns></returns>
    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil workbook, int iReferenceRow, int iReferenceColumn,
                                    bool isR1C1Format, System.Globalization.NumberFormatInfo numberFormat)
    {
        return ToString(workbook, iReferenceRow, iReferenceColumn, isR1C1Format, numberFormat, false);
    }

    /// <summary>
    /// Converts PTG to an array bytes
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);

        System.BitConverter.GetBytes(this.number).CopyTo(retValue, 1);

        return retValue;
    }

    /// <summary>
    /// Fill the PTG by the array parser information
    /// </summary>
    /// <param name="excelDataProvider"></param>
    /// <param name="offset"></param>
    /// <param name="version"></param>
    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider excelDataProvider, ref int offset, MellaRio.ExcelVersion version)
    {
        this.number = excelDataProvider.ReadDouble(offset);
        offset += 8;
    }


    #endregion// end of methods
}
#endregion// end of class
