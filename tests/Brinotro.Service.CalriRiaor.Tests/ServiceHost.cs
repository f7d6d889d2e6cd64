using Brinotro.Service.CalriRiaor;
using Brinotro.Service.CalriRiaor.Domain.CalriRiaors;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using RabbitMQ.Client;

namespace Brinotro.Service.CalriRiaor.Tests;

/// <summary>
/// The service in process, with its own database, exchange and report folders, against the local
/// PostgreSQL and RabbitMQ. The background loops run only when asked for.
/// </summary>
public sealed class ServiceHost : WebApplicationFactory<Startup>
{
    private static readonly string[] Sections =
    [
        "AvailabilityAndReliabilityReport", "CombinedDailyReport", "CondensateStreamReport", "DailyGasChromatographyAnalysisReport",
        "DailyGasMeteringReport", "DailyGasProductionDeliverySchedule", "DailyOilMeteringReport", "DailyOperationalSummaryReport",
        "DailyReportSummaryReport", "DefermentDetailReport", "FPSOHelangDailyReport", "FPSOLabDailyReport", "FPSOProductionDBReport",
        "HIPLabReport", "InstrumentDailyReport", "LogFile", "MusterListAndERTReport", "PEMonthlyReport", "PIMSAndMETReport",
        "ProcessDailyReport", "QAQCDailyProductionReport", "RawWellTestReport", "SK10DailyProductionOperationsReport",
        "SOSDailyOperationReport", "VendorDailyProgressReport", "VendorReport", "WellTestReport"
    ];

    private readonly bool _withLoops;
    private readonly string _id = Guid.NewGuid().ToString("N")[..8];

    public ServiceHost(bool withLoops = false)
    {
        _withLoops = withLoops;
        Root = Directory.CreateTempSubdirectory("calririaor").FullName;
        ExchangeName = "calririaor-test-" + _id;
    }

    public string Root { get; }

    public string ExchangeName { get; }

    public List<(LogLevel Level, string Message, Exception? Exception)> Logs { get; } = [];

    public string Folder(string section) => Path.Combine(Root, section);

    /// <summary>Replaces the real message handler of the Vision and Workspace API clients (the stand-in server in process).</summary>
    public Func<HttpMessageHandler>? ApiHandler { get; init; }

    /// <summary>Replaces registrations of the service.</summary>
    public Action<IServiceCollection>? TestServices { get; init; }

    /// <summary>Further settings, "Section:Key" to value.</summary>
    public Dictionary<string, string?> Settings { get; init; } = [];

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration((_, configuration) =>
        {
            var settings = new Dictionary<string, string?>
            {
                ["ConnectionStrings:Database"] = $"Host=127.0.0.1;Port=5432;Database=calririaor_test_{_id};Username=calririaor;Password=calririaor",
                ["ExchangeConfigurations:ExchangeName"] = ExchangeName,
                ["SearchFileBackgroundServiceConfigurations:DelayInSeconds"] = "1",
                ["ProcessDataFileBackgroundServiceConfigurations:DelayInSeconds"] = "1",
                ["DailyReportSummaryReportConfigurations:UploadFolder"] = Path.Combine(Root, "Uploads"),
                ["HIPLabReportConfigurations:UploadFolder"] = Path.Combine(Root, "Uploads"),
            };
            foreach (var section in Sections)
            {
                Directory.CreateDirectory(Folder(section));
                settings[Configurations(section) + ":Folder"] = Folder(section);
            }
            configuration.AddInMemoryCollection(settings.Concat(Settings));
        });
        builder.ConfigureLogging(logging => logging.AddProvider(new ListLoggerProvider(Logs)));
        builder.ConfigureTestServices(services =>
        {
            TestServices?.Invoke(services);
            if (ApiHandler is not null)
            {
                services.AddHttpClient<IWorkspaceAPIClient, Infrastructure.Workspaces.WorkspaceAPIClient>().ConfigurePrimaryHttpMessageHandler(ApiHandler);
                services.AddHttpClient<IVisionAPIClient, Infrastructure.Visions.VisionAPIClient>().ConfigurePrimaryHttpMessageHandler(ApiHandler);
            }
            if (!_withLoops)
            {
                foreach (var loop in services.Where(d => d.ServiceType == typeof(IHostedService) && d.ImplementationType is { IsGenericType: true } type
                    && (type.GetGenericTypeDefinition() == typeof(SearchFileBackgroundService<>) || type.GetGenericTypeDefinition() == typeof(ProcessDataFileBackgroundService<>))).ToList())
                {
                    services.Remove(loop);
                }
            }
        });
    }

    private static string Configurations(string section) => section switch
    {
        "DailyGasProductionDeliverySchedule" => "DailyGasProductionDeliveryScheduleConfigurations",
        "LogFile" => "LogFileConfigurations",
        _ => section + "Configurations"
    };

    protected override IHost CreateHost(IHostBuilder builder)
    {
        var host = base.CreateHost(builder);
        using var scope = host.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<CalriRiaorDbContext>().Database.EnsureCreated();
        return host;
    }

    public async Task<T> QueryAsync<T>(Func<CalriRiaorDbContext, Task<T>> query)
    {
        using var scope = Services.CreateScope();
        return await query(scope.ServiceProvider.GetRequiredService<CalriRiaorDbContext>());
    }

    /// <summary>Waits until the file's row satisfies the condition (or fails after 3 min: OCR of a scanned sample is slow on a busy machine).</summary>
    public async Task<DataFile> WaitForFileAsync(string fileName, Func<DataFile, bool> condition)
    {
        for (var i = 0; i < 1800; i++)
        {
            var file = await QueryAsync(db => db.DataFiles.AsNoTracking().FirstOrDefaultAsync(f => f.FileName == fileName));
            if (file is not null && condition(file))
            {
                return file;
            }
            await Task.Delay(100);
        }
        var last = await QueryAsync(db => db.DataFiles.AsNoTracking().FirstOrDefaultAsync(f => f.FileName == fileName));
        throw new TimeoutException($"Data file {fileName} never reached the state: {last?.ProcessStatus} {last?.ErrorMessage} "
            + string.Join("\n", Logs.Select(log => log.Message + " " + log.Exception?.Message)));
    }

    /// <summary>A queue bound to the exchange for one routing key.</summary>
    public async Task<(IConnection Connection, IChannel Channel, string Queue)> BindQueueAsync(string routingKey)
    {
        var connection = await new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnectionAsync();
        var channel = await connection.CreateChannelAsync();
        await channel.ExchangeDeclareAsync(ExchangeName, ExchangeType.Topic, durable: true);
        var queue = (await channel.QueueDeclareAsync()).QueueName;
        await channel.QueueBindAsync(queue, ExchangeName, routingKey);
        return (connection, channel, queue);
    }

    /// <summary>An availability workbook: one month sheet, one equipment type, one equipment with four values a day.</summary>
    public static void WriteAvailabilityWorkbook(string path, int uptime)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("April 2025");
        sheet.Cell(1, 1).Value = "Availability and Reliability";
        sheet.Cell(3, 3).Value = "Day 1";
        sheet.Cell(4, 1).Value = "Pumps";
        sheet.Cell(5, 1).Value = "P-101";
        sheet.Cell(5, 2).Value = "Feed pump";
        for (var day = 0; day < 30; day++)
        {
            sheet.Cell(5, 3 + day * 4).Value = uptime;
            sheet.Cell(5, 4 + day * 4).Value = 2;
            sheet.Cell(5, 5 + day * 4).Value = 1;
            sheet.Cell(5, 6 + day * 4).Value = 24 - uptime - 3;
        }
        workbook.SaveAs(path);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && Directory.Exists(Root))
        {
            try
            {
                using var scope = Services.CreateScope();
                scope.ServiceProvider.GetRequiredService<CalriRiaorDbContext>().Database.EnsureDeleted();
                using var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnectionAsync().GetAwaiter().GetResult();
                using var channel = connection.CreateChannelAsync().GetAwaiter().GetResult();
                channel.ExchangeDeleteAsync(ExchangeName).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                // The host never started: no database or exchange to drop.
            }
            Directory.Delete(Root, true);
        }
        base.Dispose(disposing);
    }

    private sealed class ListLoggerProvider(List<(LogLevel, string, Exception?)> logs) : ILoggerProvider
    {
        public ILogger CreateLogger(string categoryName) => new ListLogger(logs);

        public void Dispose()
        {
        }
    }

    private sealed class ListLogger(List<(LogLevel, string, Exception?)> logs) : ILogger
    {
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel >= LogLevel.Error;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (IsEnabled(logLevel))
            {
                lock (logs)
                {
                    logs.Add((logLevel, formatter(state, exception), exception));
                }
            }
        }
    }
}
