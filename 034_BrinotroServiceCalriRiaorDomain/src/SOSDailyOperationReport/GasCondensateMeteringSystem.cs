/*
 * Groups gas and condensate metering into one object whose two parts are created up front, so
 * neither is null unless replaced. GasMetering holds three stream status texts that share the
 * integers 0, 2, 0 and differ only in header text.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;

public class GasCondensateMeteringSystem
{
    public GasMetering GasMetering { get; set; } = new GasMetering();

    public CondensateMetering CondensateMetering { get; set; } = new CondensateMetering();
}

public class GasMetering
{
    [Column("Stream 1", 0, 2, 0, StringComparingMode.Contains)]
    public string? Stream1_Status { get; set; } = null!;
    [Column("Stream 2", 0, 2, 0, StringComparingMode.Contains)]
    public string? Stream2_Status { get; set; } = null!;
    [Column("Stream 3", 0, 2, 0, StringComparingMode.Contains)]
    public string? Stream3_Status { get; set; } = null!;
}
