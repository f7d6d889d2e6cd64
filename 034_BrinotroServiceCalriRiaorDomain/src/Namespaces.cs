// Namespaces that the usings name and that hold nothing the files use, and the published contract of the Word daily gas metering report.
namespace Brinotro.Service.CalriRiaor.Domain.FileStreams { }
namespace Brinotro.Service.CalriRiaor.Domain.Reports { }
namespace Brinotro.Service.CalriRiaor.Domain.Utilities { }
namespace Brinotro.Service.CalriRiaor.Domain.ProductionAccountLines { }

namespace Brinotro.Service.CalriRiaor.Domain.Services.Contracts.DailyGasMeteringReport
{
    /// <summary>The message published for a daily gas metering report: the parsed report itself.</summary>
    public class DailyGasMeteringReport : global::Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport.DailyGasMeteringReport
    {
    }
}
