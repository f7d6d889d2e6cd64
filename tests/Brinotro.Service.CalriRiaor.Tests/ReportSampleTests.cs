extern alias apis;
using System.Globalization;
using System.Net;
using System.Text;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Words;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Brinotro.Service.CalriRiaor.Tests;

/// <summary>
/// Each sample under Samples/ names the report's folder ("section"), its controller when another
/// ("controller") or its namespace when it has none ("service"), the routing key it publishes under
/// ("key"), the file name ("file"), settings ("setting Section:Key=value") and the text its
/// published message must hold ("expect", or "nomessage"). The file is a workbook ("sheet NAME",
/// "N: a | b" fills row N from column A, "N@C: a | b" from column C), a PDF ("tj:", "row:", see
/// WritePdf) or a Word document's text ("text:" lines).
/// </summary>
public class ReportSampleTests
{
    public static TheoryData<string> Samples() => new(Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Samples"), "*.txt").Select(Path.GetFileNameWithoutExtension)!);

    [Theory]
    [MemberData(nameof(Samples))]
    public async Task Report_ParsesItsSample_IntoThePublishedModel(string sample)
    {
        var spec = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Samples", sample + ".txt"));
        string Value(string key) => spec.First(line => line.StartsWith(key + " "))[(key.Length + 1)..];
        WebApplicationFactory<apis::Program>? apis = null;
        using var host = new ServiceHost
        {
            ApiHandler = () => apis!.Server.CreateHandler(),
            Settings = spec.Where(line => line.StartsWith("setting ")).Select(line => line["setting ".Length..].Split('='))
                .ToDictionary(pair => pair[0], pair => (string?)pair[1]),
            TestServices = services => services.AddScoped<IWordReader, TextWordReader>()
        };
        using var workspaces = apis = new WebApplicationFactory<apis::Program>()
            .WithWebHostBuilder(builder => builder.UseSetting("WorkspaceFolder", Path.Combine(host.Root, "Workspaces")));
        var client = host.CreateClient();
        var (connection, channel, queue) = await host.BindQueueAsync(Value("key"));
        await using var openConnection = connection;
        await using var openChannel = channel;
        var isPdf = spec.Any(line => line.StartsWith("tj:") || line.StartsWith("row:"));
        var isWord = spec.Any(line => line.StartsWith("text:"));
        var fileName = spec.Any(line => line.StartsWith("file ")) ? Value("file") : sample + (isPdf ? ".pdf" : isWord ? ".doc" : ".xlsx");
        if (isWord)
        {
            File.WriteAllLines(Path.Combine(host.Folder(Value("section")), fileName), spec.Where(line => line.StartsWith("text:")).Select(line => line[5..].Trim()));
        }
        else if (isPdf)
        {
            WritePdf(spec, Path.Combine(host.Folder(Value("section")), fileName));
        }
        else
        {
            WriteWorkbook(spec, Path.Combine(host.Folder(Value("section")), fileName));
        }

        var controller = spec.Any(line => line.StartsWith("controller ")) ? Value("controller") : Value("section");
        var service = spec.Any(line => line.StartsWith("service ")) ? "Brinotro.Service.CalriRiaor.Domain." + Value("service") : null;
        await RunAsync(host, client, service, controller, "SearchFileService", "Search");
        await host.WaitForFileAsync(fileName, f => f.ProcessStatus == FileProcessStatus.Pending);
        await RunAsync(host, client, service, controller, "ReportExtractionService", "ProcessAll");
        var file = await host.WaitForFileAsync(fileName, f => f.ProcessStatus != FileProcessStatus.Pending && f.ProcessStatus != FileProcessStatus.Processing);

        Assert.True(file.ProcessStatus == FileProcessStatus.Completed, file.ErrorMessage);
        var message = await channel.BasicGetAsync(queue, true);
        if (spec.Contains("nomessage"))
        {
            // Catalogue-only reports complete without publishing.
            Assert.Null(message);
            return;
        }
        Assert.NotNull(message);
        var json = Encoding.UTF8.GetString(message!.Body.Span);
        foreach (var expected in spec.Where(line => line.StartsWith("expect ")))
        {
            Assert.True(json.Contains(expected["expect ".Length..]), expected + " in " + json);
        }
    }

    [Theory]
    [InlineData("FPSOProductionDBReport", "broken.xlsx", "not a workbook", "")]
    [InlineData("SK10DailyProductionOperationsReport", "broken.pdf", "not a pdf", "")]
    [InlineData("PIMSAndMETReport", "other report.pdf", "", "Not file PIMSAndMETReport.")]
    public async Task Report_OfTheWrongLayout_Fails(string section, string fileName, string content, string error)
    {
        using var host = new ServiceHost();
        var client = host.CreateClient();
        var (connection, channel, queue) = await host.BindQueueAsync("#");
        await using var openConnection = connection;
        await using var openChannel = channel;
        var path = Path.Combine(host.Folder(section), fileName);
        if (content.Length > 0)
        {
            await File.WriteAllTextAsync(path, content);
        }
        else
        {
            WritePdf(["tj: Daily Totals"], path);
        }

        await client.PostAsync("/CalriRiaor-api/api/" + section + "/Search", null);
        await host.WaitForFileAsync(fileName, f => f.ProcessStatus == FileProcessStatus.Pending);
        await client.PostAsync("/CalriRiaor-api/api/" + section + "/ProcessAll", null);
        var file = await host.WaitForFileAsync(fileName, f => f.ProcessStatus == FileProcessStatus.Failed);

        Assert.Contains(error, file.ErrorMessage);
        Assert.NotEmpty(file.ErrorMessage);
        Assert.Null(await channel.BasicGetAsync(queue, true));
    }

    [Fact]
    public async Task DailyOperationalSummary_TwoFilesWithAVessel_InOneRun_BothComplete()
    {
        using var host = new ServiceHost();
        var client = host.CreateClient();
        foreach (var name in new[] { "first.xlsx", "second.xlsx" })
        {
            WriteWorkbook(["sheet Summary", "1: Daily Operational Summary", "3@2: Logistics", "4@2: Vessel 1", "5@3: Name | | | Sea Horse"],
                Path.Combine(host.Folder("DailyOperationalSummaryReport"), name));
        }

        await client.PostAsync("/CalriRiaor-api/api/DailyOperationalSummaryReport/Search", null);
        await host.WaitForFileAsync("second.xlsx", f => f.ProcessStatus == FileProcessStatus.Pending);
        await client.PostAsync("/CalriRiaor-api/api/DailyOperationalSummaryReport/ProcessAll", null);

        foreach (var name in new[] { "first.xlsx", "second.xlsx" })
        {
            var file = await host.WaitForFileAsync(name, f => f.ProcessStatus is FileProcessStatus.Completed or FileProcessStatus.Failed);
            Assert.True(file.ProcessStatus == FileProcessStatus.Completed, file.ErrorMessage);
        }
    }

    /// <summary>
    /// The text of a Word sample as WelriTec's GetText would give it (WelriTec's .doc load stops at a hidden
    /// string, README): a Word sample holds the document's text lines.
    /// </summary>
    private sealed class TextWordReader : IWordReader
    {
        public async Task<string> ReadAsync(Stream stream) => await new StreamReader(stream).ReadToEndAsync();
    }

    /// <summary>Through the report's controller, or, for a report without one, its service as the loops run it.</summary>
    private static async Task RunAsync(ServiceHost host, HttpClient client, string? service, string controller, string serviceName, string action)
    {
        if (service is null)
        {
            await client.PostAsync("/CalriRiaor-api/api/" + controller + "/" + action, null);
            return;
        }
        using var scope = host.Services.CreateScope();
        var type = typeof(ReportExtractionServiceBase).Assembly.GetType(service + "." + serviceName)!;
        var instance = scope.ServiceProvider.GetRequiredService(type);
        await (instance is ISearchFileService search ? search.ExecuteAsync(CancellationToken.None) : ((IReportExtractionService)instance).ExecuteAsync());
    }

    /// <summary>
    /// One page (A4, or turned by "landscape"), drawn in Helvetica ("fontsize N", else 11), a line
    /// for each "tj: a | b" (one TJ text operator, its parts apart by a blank string) or
    /// "row: x text | x text" (each text drawn from its x).
    /// </summary>
    private static void WritePdf(string[] spec, string path)
    {
        var document = new PdfSharpCore.Pdf.PdfDocument();
        var page = document.AddPage();
        var font = new PdfSharpCore.Pdf.PdfDictionary(document);
        font.Elements["/Type"] = new PdfSharpCore.Pdf.PdfName("/Font");
        font.Elements["/Subtype"] = new PdfSharpCore.Pdf.PdfName("/Type1");
        font.Elements["/BaseFont"] = new PdfSharpCore.Pdf.PdfName("/Helvetica");
        document.Internals.AddObject(font);
        var fonts = new PdfSharpCore.Pdf.PdfDictionary(document);
        fonts.Elements["/F1"] = font.Reference;
        page.Resources.Elements["/Font"] = fonts;
        if (spec.Contains("landscape"))
        {
            (page.Width, page.Height) = (page.Height, page.Width);
        }
        var size = spec.Any(line => line.StartsWith("fontsize ")) ? int.Parse(spec.First(line => line.StartsWith("fontsize "))[9..]) : 11;
        var content = new StringBuilder();
        var y = (int)page.Height.Point - 40;
        static string Text(string text) => "(" + text.Trim().Replace("(", "\\(").Replace(")", "\\)") + ")";
        foreach (var line in spec.Where(line => line.StartsWith("tj:") || line.StartsWith("row:")))
        {
            if (line.StartsWith("tj:"))
            {
                content.Append($"BT /F1 {size} Tf 40 {y} Td [{string.Join(" ( ) ", line[3..].Split('|').Select(Text))}] TJ ET\n");
            }
            else
            {
                foreach (var part in line[4..].Split('|').Select(part => part.Trim().Split(' ', 2)))
                {
                    content.Append($"BT /F1 {size} Tf {part[0]} {y} Td {Text(part[1])} Tj ET\n");
                }
            }
            y -= size * 3 / 2;
        }
        page.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes(content.ToString()));
        document.Save(path);
    }

    private static void WriteWorkbook(string[] spec, string path)
    {
        using var workbook = new XLWorkbook();
        IXLWorksheet? sheet = null;
        foreach (var line in spec)
        {
            if (line.StartsWith("sheet "))
            {
                sheet = workbook.AddWorksheet(line["sheet ".Length..]);
            }
            else if (line.Length > 0 && char.IsDigit(line[0]))
            {
                var place = line[..line.IndexOf(':')].Split('@');
                var row = int.Parse(place[0]);
                var first = place.Length > 1 ? int.Parse(place[1]) : 1;
                var cells = line[(line.IndexOf(':') + 1)..].Split('|');
                for (var column = 0; column < cells.Length; column++)
                {
                    var text = cells[column].Trim();
                    var cell = sheet!.Cell(row, first + column);
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                    {
                        cell.Value = number;
                    }
                    else if (DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    {
                        cell.Value = date;
                    }
                    else
                    {
                        cell.Value = text;
                    }
                }
            }
        }
        workbook.SaveAs(path);
    }
}
