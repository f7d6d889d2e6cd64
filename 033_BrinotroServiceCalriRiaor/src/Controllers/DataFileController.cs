/*
 * Serves the generic OData endpoints for DataFile entities keyed by long, which come from the base
 * class. It adds one PATCH action that passes a key to IDataFileService.ResetToPendingAsync and
 * returns the file that comes back.
 */
using Brinotro.Core.Domain.OData.Services;
using Brinotro.Core.ServiceCore.Controllers;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Query;
using System.ComponentModel.DataAnnotations;

namespace Brinotro.Service.CalriRiaor.Controllers;
public class DataFileController : ODataGenericControllerBase<DataFile, long>
{
    public DataFileController(IGenericService<DataFile> genericService, ILogger<DataFileController> logger) : base(genericService, logger)
    {
    }

    [HttpPatch("ResetToPending")]
    [ProducesResponseType(typeof(DataFile), StatusCodes.Status200OK)]
    [EnableQuery]
    public async Task<IActionResult> ResetToPendingAsync([FromODataUri,Required] long key,
        [FromServices] IDataFileService fileService,
        [FromHeader(Name = "Prefer")] string prefer = "return=representation")
    {
        var file = await fileService.ResetToPendingAsync(key);
        // Writes the Prefer header, which defaults to return=representation, back onto the request
        // so that the OData Updated result sends the entity body instead of 204 No Content.
        Request.Headers["Prefer"] = prefer;
        return Updated(file);
    }
}
