/*
 * Calculation modes, where Manual is 0 and also the default value.
 */
namespace MellaRio
{
    public enum ExcelCalculationMode
    {
        Manual,
        Auto,
        AutoNoTable
    }
}
