// Brinotro.Core.ServiceCore: the web part of the program's own framework (problem details, OData generic
// controllers, error filter, health check, request host middleware), written from its callers.
using Brinotro.Core.Domain.Exceptions;
using Brinotro.Core.Domain.OData.Services;
using Brinotro.Core.ServiceCore.Middlewares;
using Brinotro.Core.ServiceCore.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.OData.Deltas;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Options;

namespace Brinotro.Core.ServiceCore.Models
{
    /// <summary>Problem details with the service's error code.</summary>
    public class BrinotroProblemDetails : ProblemDetails
    {
        public string? ErrorCode { get; set; }

        public IDictionary<string, string[]>? Errors { get; set; }
    }
}

namespace Brinotro.Core.ServiceCore.Filters
{
    /// <summary>Answers a BrinotroException with its status code as BrinotroProblemDetails.</summary>
    public class BrinotroExceptionFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            if (context.Exception is BrinotroException exception)
            {
                context.Result = new ObjectResult(new BrinotroProblemDetails
                {
                    Status = exception.StatusCode,
                    Title = exception.Message,
                    ErrorCode = exception.ErrorCode.ToString(),
                    Instance = context.HttpContext.Request.Path
                })
                { StatusCode = exception.StatusCode };
                context.ExceptionHandled = true;
            }
        }

        /// <summary>Answers an invalid request (such as a key of the wrong type) with 400 BrinotroProblemDetails.</summary>
        public static IActionResult InvalidModelState(ActionContext context)
            => new BadRequestObjectResult(new BrinotroProblemDetails
            {
                Status = StatusCodes.Status400BadRequest,
                Title = "Status400BadRequest",
                Instance = context.HttpContext.Request.Path,
                Errors = context.ModelState.Where(entry => entry.Value!.Errors.Count > 0)
                    .ToDictionary(entry => entry.Key, entry => entry.Value!.Errors.Select(error => error.ErrorMessage).ToArray())
            });
    }
}

namespace Brinotro.Core.ServiceCore.Controllers
{
    /// <summary>
    /// OData CRUD over the generic service of T: api/[controller] and api/[controller]({key}). The
    /// OData conventions route these actions too; the plain routes (Order 1) give way to them.
    /// </summary>
    [ApiController]
    [Produces("application/json")]
    [Route("api/[controller]")]
    [ProducesResponseType(typeof(BrinotroProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(BrinotroProblemDetails), StatusCodes.Status404NotFound)]
    public abstract class ODataGenericControllerBase<T, TKey> : ODataController where T : class
    {
        protected readonly IGenericService<T> _genericService;
        protected readonly ILogger _logger;

        protected ODataGenericControllerBase(IGenericService<T> genericService, ILogger logger)
        {
            _genericService = genericService;
            _logger = logger;
        }

        [HttpGet(Order = 1)]
        [EnableQuery]
        public IActionResult Get() => Ok(_genericService.Get());

        [HttpGet("~/api/[controller]({key})", Order = 1)]
        [EnableQuery]
        public async Task<IActionResult> Get(TKey key) => Ok(await FindAsync(key));

        [HttpPost(Order = 1)]
        public async Task<IActionResult> Post([FromBody] T entity) => Created(await _genericService.InsertAsync(entity));

        [HttpPatch("~/api/[controller]({key})", Order = 1)]
        public async Task<IActionResult> Patch(TKey key, [FromBody] Delta<T> delta)
        {
            var entity = await FindAsync(key);
            delta.Patch(entity);
            return Updated(await _genericService.UpdateAsync(entity));
        }

        [HttpDelete("~/api/[controller]({key})", Order = 1)]
        public async Task<IActionResult> Delete(TKey key)
        {
            await _genericService.DeleteAsync(key!);
            return NoContent();
        }

        private async Task<T> FindAsync(TKey key)
            => await _genericService.GetByIdAsync(key!) ?? throw new BrinotroException("Status404NotFound", StatusCodes.Status404NotFound, default);
    }

    /// <summary>The generic controller for an entity read and written as its own model.</summary>
    public abstract class ODataGenericControllerBase<T, TKey, TModel> : ODataGenericControllerBase<T, TKey> where T : class where TModel : T
    {
        protected ODataGenericControllerBase(IGenericService<T> genericService, ILogger logger) : base(genericService, logger)
        {
        }
    }
}

namespace Brinotro.Core.ServiceCore.HealthChecks
{
    public class HealthChecksConfigurations
    {
        public int TimeoutInSeconds { get; set; } = 5;
    }

    /// <summary>Healthy while the service answers.</summary>
    public class OkHealthCheck : IHealthCheck
    {
        public Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
            => Task.FromResult(HealthCheckResult.Healthy("OK"));
    }
}

namespace Brinotro.Core.ServiceCore.Middlewares
{
    /// <summary>Scheme and host the service answers as behind a proxy; empty keeps the request's own.</summary>
    public class RequestHostSettingConfigurations
    {
        public string? Scheme { get; set; }

        public string? Host { get; set; }
    }

    public class RequestHostSettingMiddleware
    {
        private readonly RequestDelegate _next;

        public RequestHostSettingMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public Task InvokeAsync(HttpContext context, IOptions<RequestHostSettingConfigurations> configurations)
        {
            if (!string.IsNullOrEmpty(configurations.Value.Scheme))
            {
                context.Request.Scheme = configurations.Value.Scheme;
            }
            if (!string.IsNullOrEmpty(configurations.Value.Host))
            {
                context.Request.Host = new HostString(configurations.Value.Host);
            }
            return _next(context);
        }
    }
}

namespace Brinotro.Core.ServiceCore.Extensions
{
    public static class ApplicationBuilderExtensions
    {
        public static IApplicationBuilder UseRequestHostSetting(this IApplicationBuilder app)
            => app.UseMiddleware<RequestHostSettingMiddleware>();
    }
}
