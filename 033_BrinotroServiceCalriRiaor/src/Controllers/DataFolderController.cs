/*
 * Serves the generic OData endpoints for DataFolder entities keyed by long, passing DataFolder
 * again as the third type argument. Its behavior comes entirely from the base class.
 */
using Brinotro.Core.Domain.OData.Services;
using Brinotro.Core.ServiceCore.Controllers;
using Brinotro.Service.CalriRiaor.Domain.DataFolders;
using Microsoft.AspNetCore.Mvc;

namespace Brinotro.Service.CalriRiaor.Controllers;
public class DataFolderController : ODataGenericControllerBase<DataFolder, long, DataFolder>
{
    public DataFolderController(IGenericService<DataFolder> genericService, ILogger<DataFolderController> logger) : base(genericService, logger)
    {
    }
}
