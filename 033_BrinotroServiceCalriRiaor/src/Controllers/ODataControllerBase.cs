using Brinotro.Core.ServiceCore.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Routing.Controllers;

namespace Brinotro.Service.CalriRiaor.Controllers;

/// <summary>
/// Shared routing and metadata for all extractor controllers. The route is api/&lt;controller name
/// without the Controller suffix&gt;, API version 1.0. Error responses are documented as
/// BrinotroProblemDetails.
/// </summary>
[ApiController]
[Produces("application/json")]
[ApiVersion("1.0")]
[Route("api/[controller]")]
[ProducesResponseType(typeof(BrinotroProblemDetails), StatusCodes.Status400BadRequest)]
[ProducesResponseType(typeof(BrinotroProblemDetails), StatusCodes.Status404NotFound)]
[ProducesResponseType(typeof(BrinotroProblemDetails), StatusCodes.Status409Conflict)]
[ProducesResponseType(typeof(BrinotroProblemDetails), StatusCodes.Status500InternalServerError)]
public abstract class ODataControllerBase : ODataController
{
}
