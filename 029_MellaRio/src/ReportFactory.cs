/// <summary>
/// Chooses the CellBuilder for a workbook: a CachedSource when workbook.fev().ahhv() returns true,
/// otherwise a DirectSource. Both overloads pass the same arguments and the optional name through.
/// </summary>
internal class ReportFactory
{
    internal static CellBuilder Create(Workbook2 workbook, WorkbookContext context)
    {
        if (workbook.fev().ahhv())
        {
            return new CachedSource(workbook, context);
        }

        return new DirectSource(workbook, context);
    }

    internal static CellBuilder Create(Workbook2 workbook, WorkbookContext context, string name)
    {
        if (workbook.fev().ahhv())
        {
            return new CachedSource(workbook, context, name);
        }

        return new DirectSource(workbook, context, name);
    }
}
