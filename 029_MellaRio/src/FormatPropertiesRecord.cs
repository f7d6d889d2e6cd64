/*
 * Writes a record of type 0x2D into a 68-byte buffer: the fill pattern code first, then as many
 * colors as the pattern uses.
 */
using System;
using System.Text;

internal class FormatPropertiesRecord : RecordBase2
{
    protected EvaluationContext context;

    #region 构造函数

    /// <summary>
    /// 构造函数
    /// </summary>
    internal FormatPropertiesRecord(EvaluationContext context)
    {
        iws = 0x2D;
        this.context = context;
    }

    #endregion

    #region 方法
    
    internal void WriteProperties(CellStyle3 style)
    {
        iwr = new byte[68];
        Array.Copy(BitConverter.GetBytes(ValueConverter2.ToCode(ValueConverter4.adsi(style.aqff.rkz))), 0, iwr, 0, 4);
        // None keeps only the pattern code, Solid adds one color at offset 4, and any other
        // pattern also writes a second color at offset 12.
        if (ValueConverter4.adsi(style.aqff.rkz) == FillPattern4.None)
        {
            return;
        }
        iwt(iwr, 4, style.aqff.rla, 64, context);
        if (ValueConverter4.adsi(style.aqff.rkz) == FillPattern4.Solid)
        {
            return;
        }
        iwt(iwr, 12, style.aqff.rlb, 64, context);
    }

    #endregion
}
