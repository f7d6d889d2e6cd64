/*
 * Groups a list of well tests with a file path and a date, both kept as text.
 */
namespace Brinotro.Service.CalriRiaor.Domain.RawWellTestReport;


public class RawWellTestReport
{
    public ICollection<RawWellTestData> RawWellTests { get; set; } = new List<RawWellTestData>();

    public string? FilePath { get; set; }

    public string? Date { get; set; }
}
