/*
 * Declares the editor's state and its defaults, takes the starting enabled flag from the
 * workbook's pum object when there is one, and reads the current font without building it.
 */
using System.Security;

internal partial class CellEditor
{
    private ChartElementFormat owner;
    private FontInfo2 font;
    private CellStyle3 style;
    private int angle;
    private string formatString;
    private int formatIndex;
    private LockMode protection;
    /// <summary>
    /// -1 means no workbook font index is selected.
    /// </summary>
    private int fontIndex = -1;
    private bool isEnabled = true;
    private bool angleIsAuto = true;
    private bool formatIsAuto = true;
    private int scale = 100;

    internal CellEditor(ChartElementFormat A_0)
    {
        owner = A_0;
        if (A_0.Workbook().pum() != null)
        {
            isEnabled = A_0.Workbook().pum().GetIsEnabled();
        }
    }
    internal FontInfo2 GetSelected()
    {
        // Unlike BuildRecords, this never builds the owned font, and it returns null when there is
        // neither a font nor an index.
        if (font == null && fontIndex != -1)
        {
            return owner.Workbook().Workbook.GetFont(fontIndex);
        }
        return font;
    }
}
