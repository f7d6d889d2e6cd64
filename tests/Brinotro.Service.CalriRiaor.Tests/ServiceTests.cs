extern alias apis;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Brinotro.Core.Domain.ServicePipelines;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using Xunit;

namespace Brinotro.Service.CalriRiaor.Tests;

public class ServiceTests
{
    private const string Api = "/CalriRiaor-api/api/";

    [Fact]
    public async Task SearchAndProcessAll_CompleteAFile_PublishItOnce_AndResetToPendingSetsItBack()
    {
        using var host = new ServiceHost();
        var client = host.CreateClient();
        var (connection, channel, queue) = await host.BindQueueAsync("AvailabilityAndReliabilityReport");
        await using var openConnection = connection;
        await using var openChannel = channel;
        ServiceHost.WriteAvailabilityWorkbook(Path.Combine(host.Folder("AvailabilityAndReliabilityReport"), "availability.xlsx"), 20);

        Assert.Equal(HttpStatusCode.Accepted, (await client.PostAsync(Api + "AvailabilityAndReliabilityReport/Search", null)).StatusCode);
        var file = await host.WaitForFileAsync("availability.xlsx", f => f.ProcessStatus == FileProcessStatus.Pending);

        Assert.Equal(HttpStatusCode.Accepted, (await client.PostAsync(Api + "AvailabilityAndReliabilityReport/ProcessAll", null)).StatusCode);
        await host.WaitForFileAsync("availability.xlsx", f => f.ProcessStatus == FileProcessStatus.Completed);
        var message = await channel.BasicGetAsync(queue, true);
        Assert.NotNull(message);
        var report = JsonConvert.DeserializeObject<Domain.AvailabilityAndReliabilityReport.AvailabilityAndReliabilityReport>(Encoding.UTF8.GetString(message!.Body.Span))!;
        Assert.Equal("April 2025", report.MessageIdentifier);
        Assert.Equal(30, report.AvailabilityAndReliabilityList.Count);
        Assert.Equal(("Pumps", "P-101", "20", "04/01/2025"), (report.AvailabilityAndReliabilityList[0].EquipmentType, report.AvailabilityAndReliabilityList[0].EquipmentID, report.AvailabilityAndReliabilityList[0].Uptime, report.AvailabilityAndReliabilityList[0].Date));

        var reset = await client.PatchAsync(Api + "DataFile/ResetToPending?key=" + file.Id, null);
        Assert.Equal(HttpStatusCode.OK, reset.StatusCode);
        Assert.Contains("\"processStatus\":\"Pending\"", await reset.Content.ReadAsStringAsync());
        Assert.Equal(FileProcessStatus.Pending, (await host.WaitForFileAsync("availability.xlsx", f => f.NumberOfAttempts == 0)).ProcessStatus);

        // The same content a second time completes without a new message.
        await client.PostAsync(Api + "AvailabilityAndReliabilityReport/ProcessAll", null);
        await host.WaitForFileAsync("availability.xlsx", f => f.ProcessStatus == FileProcessStatus.Completed);
        await Task.Delay(500);
        Assert.Null(await channel.BasicGetAsync(queue, true));
    }

    [Fact]
    public async Task BackgroundLoops_FindAndProcessADroppedFile()
    {
        using var host = new ServiceHost(withLoops: true);
        host.CreateClient();
        // Written beside the folder and moved in, so the loops never see a half-written file.
        var written = Path.Combine(host.Folder("AvailabilityAndReliabilityReport"), "..", "dropped.xlsx");
        ServiceHost.WriteAvailabilityWorkbook(written, 21);
        File.Move(written, Path.Combine(host.Folder("AvailabilityAndReliabilityReport"), "dropped.xlsx"));

        var file = await host.WaitForFileAsync("dropped.xlsx", f => f.ProcessStatus == FileProcessStatus.Completed);

        Assert.Equal(1, file.NumberOfAttempts);
    }

    [Fact]
    public async Task EveryReportController_ResolvesItsServices()
    {
        using var host = new ServiceHost();
        var client = host.CreateClient();
        var controllers = typeof(Startup).Assembly.GetTypes()
            .Where(t => t.Name.EndsWith("ReportController") && !t.IsAbstract)
            .Select(t => t.Name[..^"Controller".Length]).ToList();

        foreach (var controller in controllers)
        {
            Assert.Equal(HttpStatusCode.Accepted, (await client.PostAsync(Api + controller + "/Search", null)).StatusCode);
            Assert.Equal(HttpStatusCode.Accepted, (await client.PostAsync(Api + controller + "/ProcessAll", null)).StatusCode);
        }
        await Task.Delay(3000);

        Assert.Equal(25, controllers.Count);
        lock (host.Logs)
        {
            Assert.DoesNotContain(host.Logs, log => log.Exception is InvalidOperationException);
        }
    }

    [Fact]
    public async Task ODataCrud_AndBadKeysAnswerProblemDetails()
    {
        using var host = new ServiceHost();
        var client = host.CreateClient();

        var created = await client.PostAsJsonAsync(Api + "SourceFileDirectory", new { Folder = "/in", BackupFolder = "/backup", Section = "Test" });
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);
        var id = JsonDocument.Parse(await created.Content.ReadAsStringAsync()).RootElement.GetProperty("Id").GetInt64();
        var patched = await client.PatchAsync(Api + $"SourceFileDirectory({id})", JsonContent.Create(new { Folder = "/other" }));
        Assert.Equal(HttpStatusCode.NoContent, patched.StatusCode);
        Assert.Equal("/other", (await host.QueryAsync(db => db.SourceFileDirectories.AsNoTracking().SingleAsync(d => d.Id == id))).Folder);
        Assert.Contains("/other", await client.GetStringAsync(Api + "SourceFileDirectory?$filter=Section eq 'Test'"));
        Assert.Equal(HttpStatusCode.NoContent, (await client.DeleteAsync(Api + $"SourceFileDirectory({id})")).StatusCode);

        var missing = await client.GetAsync(Api + "DataFile(999)");
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        Assert.Equal(404, JsonDocument.Parse(await missing.Content.ReadAsStringAsync()).RootElement.GetProperty("status").GetInt32());
        var resetMissing = await client.PatchAsync(Api + "DataFile/ResetToPending?key=999", null);
        Assert.Equal(HttpStatusCode.NotFound, resetMissing.StatusCode);
        Assert.Contains("Status404NotFound", await resetMissing.Content.ReadAsStringAsync());
        var notANumber = await client.GetAsync(Api + "DataFolder(abc)");
        Assert.Equal(HttpStatusCode.BadRequest, notANumber.StatusCode);
        Assert.Contains("\"key\"", await notANumber.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Health_Swagger_AndRedoc_Answer()
    {
        using var host = new ServiceHost();
        var client = host.CreateClient();

        foreach (var path in new[] { "health", "health/ready", "health/ok" })
        {
            Assert.Contains("\"status\":\"Healthy\"", await client.GetStringAsync("/CalriRiaor-api/" + path));
        }
        Assert.Contains("/api/DataFile/ResetToPending", await client.GetStringAsync("/CalriRiaor-api/swagger/v1/swagger.json"));
        Assert.Contains("redoc", await client.GetStringAsync("/CalriRiaor-api/redoc/index.html"), StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public async Task RpcRequestOnTheServiceQueue_IsAnsweredThroughThePipeline()
    {
        using var host = new ServiceHost();
        host.CreateClient();
        await using var connection = await new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnectionAsync();
        await using var channel = await connection.CreateChannelAsync();
        var replyQueue = (await channel.QueueDeclareAsync()).QueueName;
        var answer = new TaskCompletionSource<ServiceResponse>();
        var consumer = new AsyncEventingBasicConsumer(channel);
        consumer.ReceivedAsync += (_, message) =>
        {
            answer.TrySetResult(JsonConvert.DeserializeObject<ServiceResponse>(Encoding.UTF8.GetString(message.Body.Span))!);
            return Task.CompletedTask;
        };
        await channel.BasicConsumeAsync(replyQueue, true, consumer);
        await Task.Delay(1000);

        var request = JsonConvert.SerializeObject(new ServiceRequest { Method = "GET", Path = "/CalriRiaor-api/health/ok" });
        await channel.BasicPublishAsync("", "calririaor-api", false, new BasicProperties { ReplyTo = replyQueue, CorrelationId = "1" }, Encoding.UTF8.GetBytes(request));
        var response = await answer.Task.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.Equal(200, response.StatusCode);
        Assert.Contains("Healthy", response.Body);
    }

    [Fact]
    public async Task UploadToWorkspace_StoresTheFileInTheWorkspaceApi()
    {
        using var apis = new WebApplicationFactory<apis::Program>();
        using var host = new ServiceHost { ApiHandler = () => apis.Server.CreateHandler() };
        host.CreateClient();
        using var scope = host.Services.CreateScope();

        var stored = await scope.ServiceProvider.GetRequiredService<IWorkspaceService>()
            .UploadAsync("Uploads", new Domain.WorkspaceAPI.FileParameter(new MemoryStream(Encoding.UTF8.GetBytes("report body")), "report.txt"));

        var client = scope.ServiceProvider.GetRequiredService<IWorkspaceAPIClient>();
        Assert.Equal(stored.Id, await client.WorkspaceFile_GetIdAsync("Uploads", "report.txt"));
        using var download = await client.WorkspaceFile_DownloadAsync(stored.Id);
        Assert.Equal("report body", await new StreamReader(download.Stream).ReadToEndAsync());
    }
}
