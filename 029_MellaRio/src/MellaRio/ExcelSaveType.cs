/*
 * Two save targets with implicit values: SaveAsXLS is 0 and therefore the default, SaveAsTemplate
 * is 1.
 */
namespace MellaRio
{
    public enum ExcelSaveType
    {
        SaveAsXLS,
        SaveAsTemplate
    }
}
