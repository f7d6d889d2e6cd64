/*
 * One sale row of five string values, each with an empty header label. The third argument steps
 * from 0 to 4 in declaration order, while the second and fourth arguments stay 0.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOProductionDBReport;

public class FPSOProductionDBSale
{
    [Column("", 0, 0, 0, StringComparingMode.Contains)]
    public string Date { get; set; }
    [Column("", 0, 1, 0, StringComparingMode.Contains)]
    public string GasStream_gC1C4MMscf { get; set; }
    [Column("", 0, 2, 0, StringComparingMode.Contains)]
    public string GasStream_gC1C4MMBtu { get; set; }
    [Column("", 0, 3, 0, StringComparingMode.Contains)]
    public string GasStream_gGHVBtuscf { get; set; }
    [Column("", 0, 4, 0, StringComparingMode.Contains)]
    public string GasStream_gC5plusstb { get; set; }


}
