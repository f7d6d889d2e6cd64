/*
 * Holds the source file path plus a list of sale rows, initialised empty so it is never null.
 */
namespace Brinotro.Service.CalriRiaor.Domain.FPSOProductionDBReport;

public class FPSOProductionDBReport
{
    public string FilePath { get; set; }
    public List<FPSOProductionDBSale> FPSOProductionDBSales { get; set; } = new List<FPSOProductionDBSale>();
}
