/*
 * Holds one well test as text: well name, start and end date and time as unparsed strings, its
 * result rows, and an optional confidence.
 */
namespace Brinotro.Service.CalriRiaor.Domain.RawWellTestReport;

public class RawWellTestData
{
    public ICollection<RawWellTestDataResult> RawWellTestResults { get; set; } = new List<RawWellTestDataResult>();

    public string? WellName { get; set; }

    public string? TestStartDate { get; set; }

    public string? TestStartTime { get; set; }

    public string? TestEndDate { get; set; }

    public string? TestEndTime { get; set; }

    public double? Confidence { get; set; }
}
