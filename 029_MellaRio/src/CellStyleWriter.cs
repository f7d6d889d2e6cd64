/*
 * Looks up a stream by name through source.avxs().pzp, tries a second time if the first returns
 * null, and throws FormulaException3 with StreamNotFound if both lookups fail.
 */
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellStyleWriter
{ 
    #region 构造函数
    
    public CellStyleWriter()
    {
    }

    #endregion

    internal void WriteStyle(SerialStream source)
    {
        int index = 0;
        MemoryStream stream = source.avxs().pzp(CellsColor.b("", index));
        if (stream == null)
        {
            stream = source.avxs().pzp(CellsColor.b("", index));
        }
        if (stream == null)
        {
            throw new FormulaException3(ErrorCode.StreamNotFound, CellsColor.b("", index));
        }
    }
}
