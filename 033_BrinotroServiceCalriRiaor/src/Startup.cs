/*
 * Sets up the CalriRiaor web service: it binds option classes to configuration sections and
 * registers the database context, report search and extraction services, file readers, HTTP
 * clients and a message-queue RPC server. It then builds an HTTP pipeline with OpenAPI, OData,
 * controllers and health endpoints. ConfigureServices binds the options first, then creates the
 * health check builder and hands it to RegisterServices, which passes it on to the database
 * provider setup so SQL Server and PostgreSQL add a database check. The connection string and
 * provider both come from the connection strings section, and the database name can carry an
 * environment-name suffix.
 */
using Brinotro.Core.Domain.Extensions;
using Brinotro.Core.Domain.Identities;
using Brinotro.Core.Domain.OData.Extensions;
using Brinotro.Core.Domain.UnitOfWorks;
using Brinotro.Core.Infrastructure.MessageQueue.Extensions;
using Brinotro.Core.Infrastructure.MessageQueue.MessageQueues;
using Brinotro.Core.Infrastructure.RemoteProcedureCalls;
using Brinotro.Core.ServiceCore.Extensions;
using Brinotro.Core.ServiceCore.Filters;
using Brinotro.Core.ServiceCore.HealthChecks;
using Brinotro.Core.ServiceCore.Middlewares;
using Brinotro.Service.CalriRiaor.Configurations;
using Brinotro.Service.CalriRiaor.Domain.AvailabilityAndReliabilityReport;
using Brinotro.Service.CalriRiaor.Domain.CombinedDailyReport;
using Brinotro.Service.CalriRiaor.Domain.CondensateStreamReport;
using Brinotro.Service.CalriRiaor.Domain.DailyGasChromatographyAnalysis;
using Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport;
using Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;
using Brinotro.Service.CalriRiaor.Domain.DailyOilMetering;
using Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport;
using Brinotro.Service.CalriRiaor.Domain.DailyReportSummary;
using Brinotro.Service.CalriRiaor.Domain.CalriRiaors;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.DefermentDetailReports;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport;
using Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;
using Brinotro.Service.CalriRiaor.Domain.FPSOProductionDBReport;
using Brinotro.Service.CalriRiaor.Domain.HIPLabReports;
using Brinotro.Service.CalriRiaor.Domain.InstrumentDailyReport;
using Brinotro.Service.CalriRiaor.Domain.LogFiles;
using Brinotro.Service.CalriRiaor.Domain.MusterListAndERTReport;
using Brinotro.Service.CalriRiaor.Domain.PDFs;
using Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;
using Brinotro.Service.CalriRiaor.Domain.PIMSAndMETReport;
using Brinotro.Service.CalriRiaor.Domain.ProcessDailyReport;
using Brinotro.Service.CalriRiaor.Domain.QAQCDailyProductionReport;
using Brinotro.Service.CalriRiaor.Domain.RawWellTestReport;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.SK10DailyProductionOperationsReport;
using Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;
using Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;
using Brinotro.Service.CalriRiaor.Domain.VendorReport;
using Brinotro.Service.CalriRiaor.Domain.Visions;
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using Brinotro.Service.CalriRiaor.Domain.WellTestReport;
using Brinotro.Service.CalriRiaor.Domain.Words;
using Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Brinotro.Service.CalriRiaor.Extensions;
using Brinotro.Service.CalriRiaor.Infrastructure.Excels;
using Brinotro.Service.CalriRiaor.Infrastructure.PDFs;
using Brinotro.Service.CalriRiaor.Infrastructure.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Infrastructure.Visions;
using Brinotro.Service.CalriRiaor.Infrastructure.Words;
using Brinotro.Service.CalriRiaor.Infrastructure.Workspaces;
using HealthChecks.NpgSql;
using HealthChecks.SqlServer;
using Microsoft.AspNetCore.Diagnostics.HealthChecks;
using Microsoft.AspNetCore.OData;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using NSwag.AspNetCore;
using Npgsql;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Brinotro.Service.CalriRiaor
{
    /// <summary>
    /// Startup class built from a primary constructor; the host supplies the configuration and
    /// environment, and the two properties below keep them for the registration helpers.
    /// </summary>
    public class Startup(IConfiguration configuration, IWebHostEnvironment environment)
    {
        /// <summary>
        /// Group 1 captures the literal "Database=" key and group 2 its value up to the next
        /// semicolon or the end. RegisterServices uses both groups to append an environment suffix;
        /// the match is case-sensitive, so a "database=" key is left unchanged.
        /// </summary>
        private string ConnectionStringDatabaseRegex = @"(Database=)([^;]+)";

        /// <summary>
        /// Source for every Configure&lt;T&gt; binding, the connection strings and the health check
        /// timeout.
        /// </summary>
        public IConfiguration Configuration { get; } = configuration;
        /// <summary>
        /// EnvironmentName is used as the database-name suffix; Configure receives its own
        /// environment parameter for the development check.
        /// </summary>
        public IWebHostEnvironment Environment { get; } = environment;

        /// <summary>
        /// Called by the host before the container is built; all registrations must be made here.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
            // Options binding comes first. Later steps read their own values by binding objects
            // directly, so they do not depend on this order.
            RegisterConfigurations(services);
            // RegisterHealthChecks is evaluated as the argument, so the health check builder
            // exists before RegisterServices runs and can be passed to the database setup.
            RegisterServices(services, RegisterHealthChecks(services));

            // Every controller action runs through BrinotroExceptionFilter, and invalid model
            // state is answered by the filter's InvalidModelState factory instead of the default
            // 400 body. Enums travel as names, not numbers, in JSON. OData routes sit under the
            // "api" prefix with select, filter, orderby, expand and count enabled, and $top is
            // capped at 1000.
            services.AddControllers(options => options.Filters.Add<BrinotroExceptionFilter>())
                .ConfigureApiBehaviorOptions(options => options.InvalidModelStateResponseFactory = BrinotroExceptionFilter.InvalidModelState)
                .AddJsonOptions(options => options.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter()))
                .AddOData(options => options.AddRouteComponents("api", GetEdmModel()).Select().Filter().OrderBy().Expand().Count().SetMaxTop(1000));
            // Each OData entity set route also stands as a plain route; the document lists the plain one.
            services.AddOpenApiDocument(settings => settings.OperationProcessors.Insert(0, new NSwag.Generation.Processors.OperationProcessor(context =>
                context is not NSwag.Generation.AspNetCore.AspNetCoreOperationProcessorContext aspNetCoreContext
                || !aspNetCoreContext.ApiDescription.ActionDescriptor.EndpointMetadata.OfType<Microsoft.AspNetCore.OData.Routing.IODataRoutingMetadata>().Any())));
        }

        /// <summary>
        /// Runs once when the host builds the request pipeline, after the container exists, so each
        /// parameter is resolved from services registered in ConfigureServices.
        /// </summary>
        public void Configure (
            IApplicationBuilder builder,
            IWebHostEnvironment env,
            ILogger<Startup> logger,
            CalriRiaorDbContext CalriRiaorDbContext,
            Brinotro.Core.Domain.ServicePipelines.IServicePipeline servicePipeline)
        {
            // Every HTTP pipeline step below applies only under the "/CalriRiaor-api" path
            // prefix. The RPC server is attached to the root builder after this branch, so it is
            // outside the prefix.
            builder.Map("/CalriRiaor-api", app =>
            {
                // The Map delegate runs once while the branch is being built, so this line logs
                // one entry at startup, not one per request. Version is null when there is no
                // entry assembly.
                logger.LogInformation("Application={Application} started. Version={Version} Environment={Environment}", env.ApplicationName, System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version, env.EnvironmentName);

                // Runs before forwarded headers and routing, so every request in the branch passes
                // through it; its settings come from the RequestHostSettingConfigurations section.
                app.UseRequestHostSetting();

                // Comes ahead of the documentation and routing steps so they see the forwarded
                // scheme and host values.
                app.UseForwardedHeaders();
                // The detailed exception page is only added in the Development environment; in
                // other environments errors go only through the exception filter.
                if (env.IsDevelopment())
                {
                    // Shows stack traces and request details, which is why it is limited to
                    // Development.
                    app.UseDeveloperExceptionPage();
                }
                // Serves the NSwag-generated document. OData-routed actions are dropped from it by
                // the processor registered in ConfigureServices.
                app.UseOpenApi();
                // "method" groups operations in the Swagger UI by HTTP verb.
                app.UseSwaggerUi(config => config.OperationsSorter = "method");
                // ReDoc is a second viewer over the same generated document.
                app.UseReDoc(config =>
                {
                    // Inside the branch this resolves to /CalriRiaor-api/redoc.
                    config.Path = "/redoc";
                    // Must match the path that UseOpenApi serves, or ReDoc gets no document to
                    // show.
                    config.DocumentPath = "/swagger/v1/swagger.json";
                });
                // Routing must come before UseEndpoints so the endpoint is chosen before it runs.
                app.UseRouting();
                // Controllers and the three health endpoints share one endpoint table inside the
                // branch.
                app.UseEndpoints(endpoints =>
                {
                    // Maps both plain and OData controller routes; OData ones carry the "api"
                    // prefix from the EDM registration.
                    endpoints.MapControllers();

                    // Runs every registered check: the "OK checking" check plus the database check
                    // for SQL Server or PostgreSQL. The UI writer returns a JSON report per check.
                    endpoints.MapHealthChecks("/health", new HealthCheckOptions
                    {
                        Predicate = _ => true,
                        ResponseWriter = HealthChecks.UI.Client.UIResponseWriter.WriteHealthCheckUIResponse
                    });

                    // Only checks tagged "ready" run here, which are the OK check and the SQL
                    // Server or PostgreSQL database check; MySQL and InMemory have no database
                    // check, so only the OK check runs.
                    endpoints.MapHealthChecks("/health/ready", new HealthCheckOptions
                    {
                        Predicate = (check) => check.Tags.Contains("ready"),
                        ResponseWriter = HealthChecks.UI.Client.UIResponseWriter.WriteHealthCheckUIResponse
                    });

                    // Only the OK check carries the "ok" tag, so this endpoint never touches the
                    // database.
                    endpoints.MapHealthChecks("/health/ok", new HealthCheckOptions
                    {
                        Predicate = (check) => check.Tags.Contains("ok"),
                        ResponseWriter = HealthChecks.UI.Client.UIResponseWriter.WriteHealthCheckUIResponse
                    });
                });
            });

            // RPC handling is wired to the message queue named "calririaor-api", which is
            // registered in RegisterServices.
            builder.UseRPCServer(servicePipeline);
        }

        /// <summary>
        /// Builds the model behind the "api" route. Only these three types are exposed as OData
        /// entity sets, and the set names become URL segments such as api/DataFile.
        /// </summary>
        private static IEdmModel GetEdmModel()
        {
            // The convention builder infers keys and properties from the CLR types.
            var builder = new ODataConventionModelBuilder();
            // Set names are case-sensitive in OData routes and must match the controller names the
            // OData routing conventions expect.
            builder.EntitySet<Domain.DataFiles.DataFile>("DataFile");
            builder.EntitySet<Domain.DataFolders.DataFolder>("DataFolder");
            builder.EntitySet<Domain.Directories.SourceFileDirectory>("SourceFileDirectory");

            // Called once from ConfigureServices; the resulting model is held by the OData route
            // component.
            return builder.GetEdmModel();
        }

        /// <summary>
        /// Picks the EF Core provider from the provider string, compared case-insensitively, so
        /// "postgresql" and "PostgreSQL" both match. It also adds a "Database connection" health
        /// check for SQL Server and PostgreSQL. An unmatched provider leaves options without a
        /// database provider, and EF Core then throws when the context is used.
        /// </summary>
        private DbContextOptionsBuilder ConfigureSqlProvider(IServiceProvider serviceProvider, string sourceName, string provider, string connectionString, DbContextOptionsBuilder options, IHealthChecksBuilder healthChecksBuilder)
        {
            // Binds a new object on each call, so a configuration reload is picked up here, unlike
            // in RegisterHealthChecks.
            var healthCheckConfigurations = Configuration.BindObject(new HealthChecksConfigurations());
            // TimeoutInSeconds is whole seconds; for example 5 gives a 00:00:05 timeout for the
            // database query.
            var timeout = TimeSpan.FromSeconds(healthCheckConfigurations.TimeoutInSeconds);

            // For SQL Server the context and the health check both use the same connection string.
            if (provider.Equals("MSSQL", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // Uses the connection string with the environment suffix already applied by
                // RegisterServices.
                options.UseSqlServer(connectionString);

                // The check runs "SELECT 1;" and reports Unhealthy on failure. Its "ready" tag
                // puts it on /health/ready; the "live" tag is not read by any endpoint mapped
                // here.
                healthChecksBuilder.AddSqlServer(
                    connectionString: connectionString,
                    healthQuery: "SELECT 1;",
                    name: "Database connection",
                    failureStatus: HealthStatus.Unhealthy,
                    tags: ["ready", "live"],
                    timeout: timeout);
            }
            else if (provider.Equals("MYSQL", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // MySQL has no health check branch here, so only the OK check covers it.
                options.UseMySQL(connectionString);
            }
            else if (provider.Equals("InMemory", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // For InMemory the connection string is used as the in-memory database name;
                // contexts that share that name share data within the process.
                options.UseInMemoryDatabase(connectionString);
            }
            else if (provider.Equals("PostgreSQL", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // The context gets the data source registered under the key given in sourceName,
                // so sourceName must equal the key used in RegisterServices ("Main"). That data
                // source exists only when the provider is PostgreSQL, which this branch
                // guarantees.
                options.UseNpgsql(serviceProvider.GetRequiredKeyedService<System.Data.Common.DbDataSource>(sourceName));

                // The PostgreSQL check opens its own connection from the raw connection string,
                // not through the keyed data source, so data-source settings such as dynamic JSON
                // do not apply to it.
                healthChecksBuilder.AddNpgSql(
                    connectionString: connectionString,
                    healthQuery: "SELECT 1;",
                    name: "Database connection",
                    failureStatus: HealthStatus.Unhealthy,
                    tags: ["ready", "live"],
                    timeout: timeout);
            }
            // Returns the same builder so the caller can chain UseQueryTrackingBehavior onto it.
            return options;
        }

        /// <summary>
        /// Binds each option class to the section with its own name; a missing section leaves that
        /// class at its defaults and is not an error.
        /// </summary>
        private IServiceCollection RegisterConfigurations(IServiceCollection services)
        {
            // Each section name is written as a literal, so renaming a section in configuration
            // requires changing the matching line here.
            services
                .Configure<RequestHostSettingConfigurations>(Configuration.GetSection("RequestHostSettingConfigurations"))
                .Configure<SearchFileBackgroundServiceConfigurations>(Configuration.GetSection("SearchFileBackgroundServiceConfigurations"))
                .Configure<ProcessDataFileBackgroundServiceConfigurations>(Configuration.GetSection("ProcessDataFileBackgroundServiceConfigurations"))
                .Configure<CombinedDailyReportConfigurations>(Configuration.GetSection("CombinedDailyReportConfigurations"))
                .Configure<DailyOperationalSummaryReportConfigurations>(Configuration.GetSection("DailyOperationalSummaryReportConfigurations"))
                .Configure<RabbitMQMessageQueueClientConfigurations>(Configuration.GetSection("RabbitMQMessageQueueClientConfigurations"))
                .Configure<SOSDailyOperationReportConfigurations>(Configuration.GetSection("SOSDailyOperationReportConfigurations"))
                .Configure<FPSOHelangDailyReportConfigurations>(Configuration.GetSection("FPSOHelangDailyReportConfigurations"))
                .Configure<FPSOLabDailyReportConfigurations>(Configuration.GetSection("FPSOLabDailyReportConfigurations"))
                .Configure<ProcessDailyReportConfigurations>(Configuration.GetSection("ProcessDailyReportConfigurations"))
                .Configure<InstrumentDailyReportConfigurations>(Configuration.GetSection("InstrumentDailyReportConfigurations"))
                .Configure<ExchangeConfigurations>(Configuration.GetSection("ExchangeConfigurations"))
                .Configure<PIMSAndMETReportConfigurations>(Configuration.GetSection("PIMSAndMETReportConfigurations"))
                .Configure<DailyGasProductionDeliveryScheduleConfigurations>(Configuration.GetSection("DailyGasProductionDeliveryScheduleConfigurations"))
                .Configure<PEMonthlyReportConfigurations>(Configuration.GetSection("PEMonthlyReportConfigurations"))
                .Configure<VendorReportConfigurations>(Configuration.GetSection("VendorReportConfigurations"))
                .Configure<DefermentDetailReportConfigurations>(Configuration.GetSection("DefermentDetailReportConfigurations"))
                .Configure<WellTestReportConfigurations>(Configuration.GetSection("WellTestReportConfigurations"))
                .Configure<FPSOProductionDBReportConfigurations>(Configuration.GetSection("FPSOProductionDBReportConfigurations"))
                .Configure<CondensateStreamReportConfigurations>(Configuration.GetSection("CondensateStreamReportConfigurations"))
                .Configure<DailyGasMeteringReportConfigurations>(Configuration.GetSection("DailyGasMeteringReportConfigurations"))
                .Configure<AvailabilityAndReliabilityReportConfigurations>(Configuration.GetSection("AvailabilityAndReliabilityReportConfigurations"))
                .Configure<QAQCDailyProductionReportConfigurations>(Configuration.GetSection("QAQCDailyProductionReportConfigurations"))
                .Configure<MusterListAndERTReportConfigurations>(Configuration.GetSection("MusterListAndERTReportConfigurations"))
                .Configure<SK10DailyProductionOperationsReportConfigurations>(Configuration.GetSection("SK10DailyProductionOperationsReportConfigurations"))
                .Configure<VendorDailyProgressReportConfigurations>(Configuration.GetSection("VendorDailyProgressReportConfigurations"))
                .Configure<ReportTraceConfigurations>(Configuration.GetSection("ReportTraceConfigurations"))
                .Configure<LogFileConfigurations>(Configuration.GetSection("LogFileConfigurations"))
                .Configure<RawWellTestReportConfigurations>(Configuration.GetSection("RawWellTestReportConfigurations"))
                .Configure<VisionConfigurations>(Configuration.GetSection("VisionConfigurations"))
                .Configure<DailyReportSummaryReportConfigurations>(Configuration.GetSection("DailyReportSummaryReportConfigurations"))
                .Configure<DailyOilMeteringReportConfigurations>(Configuration.GetSection("DailyOilMeteringReportConfigurations"))
                .Configure<DailyGasChromatographyAnalysisReportConfigurations>(Configuration.GetSection("DailyGasChromatographyAnalysisReportConfigurations"))
                .Configure<EnvironmentConfigurations>(Configuration.GetSection("EnvironmentConfigurations"))
                .Configure<HIPLabReportConfigurations>(Configuration.GetSection("HIPLabReportConfigurations"))
                .Configure<WorkspaceAPIConfigurations>(Configuration.GetSection("WorkspaceAPIConfigurations"));

            // Returned for chaining; the registrations have already been added to the shared
            // collection.
            return services;
        }

        /// <summary>
        /// Registers the database context, unit of work, report services, readers, messaging and
        /// HTTP clients. The health check builder passed in is captured by the DbContext options
        /// lambda.
        /// </summary>
        private IServiceCollection RegisterServices(IServiceCollection services, IHealthChecksBuilder healthChecksBuilder)
        {
            // Binds the environment options directly because they are needed now, before the
            // container is built.
            var environmentConfigurations = Configuration.BindObject(new EnvironmentConfigurations());
            // If the "Database" entry is missing this is null, and Regex.Replace throws
            // ArgumentNullException when the suffix option is on.
            var connectionString = Configuration.GetConnectionString("Database")!;
            // The suffix option lets one configuration point each environment at its own database.
            if (environmentConfigurations.IsAddEnvironmentPostFix)
            {
                // Example: "Host=h;Database=calri;User=u" in environment "Staging" becomes
                // "Host=h;Database=calri-Staging;User=u". Every "Database=" occurrence gets the
                // suffix; with none present the string is unchanged.
                connectionString = Regex.Replace(connectionString, ConnectionStringDatabaseRegex, m => m.Groups[1].Value + m.Groups[2].Value + "-" + Environment.EnvironmentName);
            }
            // A missing "Provider" entry makes this null, and the comparison below then throws
            // NullReferenceException at startup.
            var provider = Configuration.GetConnectionString("Provider")!;
            // The keyed data source is only needed by the PostgreSQL branch of
            // ConfigureSqlProvider, so it is registered only for that provider.
            if (provider.Equals("PostgreSQL", StringComparison.InvariantCultureIgnoreCase))
            {
                // Connections are transient and the data source is a singleton, keyed "Main" to
                // match the sourceName passed to ConfigureSqlProvider below.
                services.AddNpgsqlDataSource(connectionString, pgBuilder => {
                    // Names the data source; this name is separate from the "Main" DI key passed
                    // to the registration.
                    pgBuilder.Name = "Main";
                    // Lets Npgsql map arbitrary CLR types to json and jsonb columns.
                    pgBuilder.EnableDynamicJson();
                }, ServiceLifetime.Transient, ServiceLifetime.Singleton, "Main");
            }

            // The options lambda runs when the DbContext options are resolved. Because the options
            // lifetime is also Scoped, it runs once per scope that resolves the context. TrackAll
            // sets change tracking as the default for queries.
            services
                .AddDbContext<CalriRiaorDbContext>(
                                (serviceProvider, options) => ConfigureSqlProvider(serviceProvider, "Main", provider, connectionString, options, healthChecksBuilder)
                                                            .UseQueryTrackingBehavior(QueryTrackingBehavior.TrackAll),
                                  ServiceLifetime.Scoped,
                                  ServiceLifetime.Scoped)

                .AddScoped<Domain.UnitOfWorks.IUnitOfWork, UnitOfWork>()
                .AddScoped<Brinotro.Core.Domain.UnitOfWorks.IUnitOfWork, UnitOfWork>()
                .AddScoped<IDataFileService, DataFileService>()

                //Register Data Extraction services
                .AddCalriRiaionService<Domain.SOSDailyOperationReport.SearchFileService, Domain.SOSDailyOperationReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.FPSOHelangDailyReport.SearchFileService, Domain.FPSOHelangDailyReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.FPSOLabDailyReport.SearchFileService, Domain.FPSOLabDailyReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.ProcessDailyReport.SearchFileService, Domain.ProcessDailyReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.InstrumentDailyReport.SearchFileService, Domain.InstrumentDailyReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.PIMSAndMETReport.SearchFileService, Domain.PIMSAndMETReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.PEMonthlyReport.SearchFileService, Domain.PEMonthlyReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.DailyGasProductionDeliverySchedules.SearchFileService, Domain.DailyGasProductionDeliverySchedules.ReportExtractionService>()
                .AddCalriRiaionService<Domain.VendorReport.SearchFileService, Domain.VendorReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.DefermentDetailReports.SearchFileService, Domain.DefermentDetailReports.ReportExtractionService>()
                .AddCalriRiaionService<Domain.WellTestReport.SearchFileService, Domain.WellTestReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.FPSOProductionDBReport.SearchFileService, Domain.FPSOProductionDBReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.CondensateStreamReport.SearchFileService, Domain.CondensateStreamReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.DailyGasMeteringReport.SearchFileService, Domain.DailyGasMeteringReport.ReportExtractionServiceExcel>()
                .AddCalriRiaionService<Domain.AvailabilityAndReliabilityReport.SearchFileService, Domain.AvailabilityAndReliabilityReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.QAQCDailyProductionReport.SearchFileService, Domain.QAQCDailyProductionReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.MusterListAndERTReport.SearchFileService, Domain.MusterListAndERTReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.VendorDailyProgressReports.SearchFileService, Domain.VendorDailyProgressReports.ReportExtractionService>()
                .AddCalriRiaionService<Domain.LogFiles.SearchFileService, Domain.LogFiles.ReportExtractionService>()
                .AddCalriRiaionService<Domain.RawWellTestReport.SearchFileService, Domain.RawWellTestReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.DailyReportSummary.SearchFileService, Domain.DailyReportSummary.ReportExtractionServiceGoogle>()
                .AddCalriRiaionService<Domain.DailyOilMetering.SearchFileService, Domain.DailyOilMetering.ReportExtractionServiceExcel>()
                .AddCalriRiaionService<Domain.DailyGasChromatographyAnalysis.SearchFileService, Domain.DailyGasChromatographyAnalysis.ReportExtractionService>()
                .AddCalriRiaionService<Domain.HIPLabReports.SearchFileService, Domain.HIPLabReports.ReportExtractionServiceGoogle>()
                .AddCalriRiaionService<Domain.CombinedDailyReport.SearchFileService, Domain.CombinedDailyReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.DailyOperationalSummaryReport.SearchFileService, Domain.DailyOperationalSummaryReport.ReportExtractionService>()
                .AddCalriRiaionService<Domain.SK10DailyProductionOperationsReport.SearchFileService, Domain.SK10DailyProductionOperationsReport.ReportExtractionService>()
                .AddScoped<IReportTraceService, ReportTraceService>()
                .AddGenericService()
                .AddODataGenericService()
                .AddScoped<IExcelReader, ExcelReader>()
                .AddKeyedScoped<IExcelReader, ExcelReaderClosedXML>("ClosedXML")
                .AddScoped<IExcelReportHelper, ExcelReportHelper>()
                .AddScoped<IPDFReader, PDFReader>()
                .AddScoped<IWordReader, WordReader>()

                //Register message queue client
                .AddRabbitMQClient()
                .AddHttpContextAccessor()
                .AddRPCServer(configure => configure.WithQueueName("calririaor-api"))

                //Register http client
                .AddScoped<IVisionService, VisionService>()
                .AddHttpClient<IVisionAPIClient, Infrastructure.Visions.VisionAPIClient>().AddHttpMessageHandler<UserIdentityHttpHandler>()
                .Services.AddScoped<IWorkspaceService, WorkspaceService>()

                .AddHttpClient<IWorkspaceAPIClient, Infrastructure.Workspaces.WorkspaceAPIClient>().AddHttpMessageHandler<UserIdentityHttpHandler>()
                .Services.AddScoped<RPCHttpClientHandler>()
                .AddScoped<UserIdentityHttpHandler>()
                .AddSingleton<IVisionHelper, VisionHelper>()
                .AddSingleton<IPDFHelper, PDFHelper>()
                ;

            // Makes legacy code-page encodings available process-wide; .NET only ships a few
            // encodings by default, and the rest throw when requested by name or number.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // The same collection that ConfigureServices keeps adding controller and OpenAPI
            // registrations to.
            return services;
        }

        /// <summary>
        /// Creates the health check builder and adds the always-present "OK checking" check. The
        /// database check is added later through the builder returned here.
        /// </summary>
        private IHealthChecksBuilder RegisterHealthChecks(IServiceCollection services)
        {
            // Read separately from ConfigureSqlProvider's copy, but both use the same section, so
            // the two timeouts match.
            var healthCheckConfigurations = Configuration.BindObject(new HealthChecksConfigurations());
            var timeout = TimeSpan.FromSeconds(healthCheckConfigurations.TimeoutInSeconds);

            // The OK check carries the tags "ok", "ready" and "live", so it runs on all three
            // mapped health endpoints and reports Unhealthy if it fails or passes the timeout.
            return services.AddHealthChecks()
                .AddCheck<OkHealthCheck>("OK checking", HealthStatus.Unhealthy, ["ok", "ready", "live"], timeout);
        }
    }
}
