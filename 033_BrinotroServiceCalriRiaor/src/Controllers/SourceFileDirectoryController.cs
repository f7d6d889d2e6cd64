using Brinotro.Core.Domain.OData.Services;
using Brinotro.Core.ServiceCore.Controllers;
using Brinotro.Service.CalriRiaor.Domain.Directories;

namespace Brinotro.Service.CalriRiaor.Controllers
{
    /// <summary>
    /// Source folder CRUD comes entirely from the generic OData base, keyed by a long id.
    /// </summary>
    public class SourceFileDirectoryController : ODataGenericControllerBase<SourceFileDirectory, long>
    {
        public SourceFileDirectoryController(IGenericService<SourceFileDirectory> genericService, ILogger<SourceFileDirectoryController> logger)
        : base(genericService, logger)
        {

        }
    }
}
