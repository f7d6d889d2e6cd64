/*
 * Maps each save type to a single writer instance, built once through reflection and shared by
 * every later lookup. The static constructor registers the Excel writer before any call can reach
 * the dictionary.
 */
using System;
using System.Collections.Generic;

internal sealed class WriterRegistry
{
    private static Dictionary<int, SaveWriterBase> writers;
    static WriterRegistry()
    {
        WriterRegistry.writers = new Dictionary<int, SaveWriterBase>();
        WriterRegistry.RegisterWriter(MellaRio.XmlSaveType.MSExcel, typeof(MsExcelWriter));
    }
    private WriterRegistry()
    {
    }
    public static void RegisterWriter(MellaRio.XmlSaveType saveType, Type writerType)
    {
        if (writerType == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14));
        }
        // The type needs a parameterless constructor and must derive from SaveWriterBase, or the
        // creation or the cast throws. Registering the same save type twice throws from
        // Dictionary.Add.
        SaveWriterBase value = (SaveWriterBase)Activator.CreateInstance(writerType);
        WriterRegistry.writers.Add((int)saveType, value);
    }
    public static SaveWriterBase GetWriter(MellaRio.XmlSaveType saveType)
    {
        // The same instance is returned on every call, and a save type that was never registered
        // throws KeyNotFoundException.
        return WriterRegistry.writers[(int)saveType];
    }
}
