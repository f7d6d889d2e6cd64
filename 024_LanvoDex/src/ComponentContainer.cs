/// <summary>
/// Holds five chart components for shared access. Primary, Secondary and Options are plain slots
/// that stay null until set. Lookup and Cache build their ChartLines and ChartWorkbook on first
/// read and return that same instance on later reads.
/// </summary>
internal class ComponentContainer
{
    private ChartLines lines;
    private ChartWorkbook workbook;
    private DataLabelLayout primary;
    private NumberFormat2 secondary;
    private ChartDataSource options;

    internal DataLabelLayout Primary
    {
        get
        {
            return primary;
        }
        set
        {
            // Any value is stored as given, including null, and it replaces the earlier one.
            primary = value;
        }
    }

    internal NumberFormat2 Secondary
    {
        get
        {
            return secondary;
        }
        set
        {
            secondary = value;
        }
    }

    internal ChartLines Lookup
    {
        get
        {
            // Nothing can assign this field from outside, so it is created here once and then
            // kept.
            if (lines == null)
            {
                lines = new ChartLines();
            }

            return lines;
        }
    }

    internal ChartDataSource Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    internal ChartWorkbook Cache
    {
        get
        {
            if (workbook == null)
            {
                workbook = new ChartWorkbook();
            }
            return workbook;
        }
    }
}
