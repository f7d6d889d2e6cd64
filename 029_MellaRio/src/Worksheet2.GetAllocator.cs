// Rest of Worksheet2 (src/Worksheet2.cs), written from its callers: the names the other renderings of the callers give
// to the sheet's cells (Allocator), its record list, its name and its workbook context.
using System;

internal partial class Worksheet2
{
    internal Allocator jvi()
    {
        return context;
    }

    internal Allocator GetAllocator()
    {
        return context;
    }

    internal RecordList8 jwh()
    {
        return GetRecordList();
    }

    internal string jvp()
    {
        return name;
    }

    internal WorkbookContext GetWorkbook()
    {
        return workbook;
    }
}
