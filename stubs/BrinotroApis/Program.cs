// Stand-in for the remote Vision API (OCR) and Workspace API (file storage) that the CalriRiaor service calls.
// Listens on 127.0.0.1 only. OCR is handed on to Debian's tesseract (tesseract-ocr) and, for PDF pages,
// pdftoppm (poppler-utils); files are kept under the folder set by WorkspaceFolder.
using System.Diagnostics;
using System.Globalization;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["Urls"] ?? "http://127.0.0.1:5080");
var app = builder.Build();
var workspaceFolder = Path.GetFullPath(app.Configuration["WorkspaceFolder"] ?? Path.Combine(Path.GetTempPath(), "brinotro-workspaces"));

app.MapPost("/api/TextDetection/Upload", async (IFormFile file) =>
    Results.Json(string.Join("\n", (await Ocr.ImageAsync(file)).Select(word => word.Text)))).DisableAntiforgery();

app.MapPost("/api/TextAnnotationsDetection/Upload", async (IFormFile file) =>
    Results.Json(Ocr.Annotation(await Ocr.ImageAsync(file)))).DisableAntiforgery();

app.MapPost("/api/TextAnnotationsDetection/UploadPDF", async (IFormFile file, string? provider, int? page) =>
    Results.Json(Ocr.Annotation(await Ocr.PdfPageAsync(file, page ?? 1, words: provider == "Google")))).DisableAntiforgery();

app.MapPost("/api/WorkspaceFile/Upload/{workspace}", async (string workspace, IFormFile file) =>
{
    var id = Guid.NewGuid();
    var folder = Directory.CreateDirectory(Path.Combine(workspaceFolder, Path.GetFileName(workspace), id.ToString())).FullName;
    await using (var stream = File.Create(Path.Combine(folder, Path.GetFileName(file.FileName))))
    {
        await file.CopyToAsync(stream);
    }
    return Results.Json(new { id, workspace, fileName = file.FileName });
}).DisableAntiforgery();

app.MapGet("/api/WorkspaceFile/GetId", (string workspaceName, string fileName) =>
{
    var folder = Path.Combine(workspaceFolder, Path.GetFileName(workspaceName));
    var match = Directory.Exists(folder)
        ? new DirectoryInfo(folder).GetFiles(Path.GetFileName(fileName), SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()
        : null;
    return match is null ? Results.NotFound() : Results.Json(Guid.Parse(match.Directory!.Name));
});

app.MapGet("/api/WorkspaceFile/Download/{id:guid}", (Guid id) =>
{
    var file = Directory.Exists(workspaceFolder)
        ? Directory.GetDirectories(workspaceFolder, id.ToString(), SearchOption.AllDirectories).SelectMany(Directory.GetFiles).FirstOrDefault()
        : null;
    return file is null ? Results.NotFound() : Results.File(file, "application/octet-stream", Path.GetFileName(file));
});

// Uploads carry no data file id, so no file is ever found by one.
app.MapGet("/api/WorkspaceFile/GetDataFileId", (string workspaceName, long? dataFileId) => Results.NotFound());

app.Run();

record Word(string Text, double X1, double Y1, double X2, double Y2, double Confidence);

static class Ocr
{
    public static async Task<List<Word>> ImageAsync(IFormFile file)
    {
        var input = Path.GetTempFileName();
        try
        {
            await using (var stream = File.Create(input))
            {
                await file.CopyToAsync(stream);
            }
            return await WordsAsync(input);
        }
        finally
        {
            File.Delete(input);
        }
    }

    public static async Task<List<Word>> PdfPageAsync(IFormFile file, int page, bool words)
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var pdf = Path.Combine(folder, "in.pdf");
            await using (var stream = File.Create(pdf))
            {
                await file.CopyToAsync(stream);
            }
            await RunAsync("pdftoppm", "-r", "300", "-png", "-f", page.ToString(), "-l", page.ToString(), "-singlefile", pdf, Path.Combine(folder, "page"));
            return await WordsAsync(Path.Combine(folder, "page.png"), words);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Text blocks with their boxes, from tesseract's TSV output: single words (as the Google
    /// provider gives them), or else the words of one line that stand closer than a character
    /// height apart joined in one block (as a line-reading service gives them).
    /// </summary>
    private static async Task<List<Word>> WordsAsync(string image, bool words = false)
    {
        var tsv = await RunAsync("tesseract", image, "stdout", "-l", "eng", "tsv");
        var blocks = new List<Word>();
        string? lastLine = null;
        foreach (var line in tsv.Split('\n').Skip(1))
        {
            var cells = line.Split('\t');
            if (cells.Length < 12 || cells[0] != "5" || string.IsNullOrWhiteSpace(cells[11]))
            {
                continue;
            }
            double Number(int index) => double.Parse(cells[index], CultureInfo.InvariantCulture);
            var word = new Word(cells[11].Trim(), Number(6), Number(7), Number(6) + Number(8), Number(7) + Number(9), Number(10) / 100);
            var lineKey = cells[2] + "/" + cells[3] + "/" + cells[4];
            var last = blocks.LastOrDefault();
            if (!words && last is not null && lineKey == lastLine && word.X1 - last.X2 < (last.Y2 - last.Y1))
            {
                blocks[^1] = new Word(last.Text + " " + word.Text, last.X1, Math.Min(last.Y1, word.Y1), word.X2, Math.Max(last.Y2, word.Y2), Math.Min(last.Confidence, word.Confidence));
            }
            else
            {
                blocks.Add(word);
            }
            lastLine = lineKey;
        }
        return blocks;
    }

    public static object Annotation(List<Word> words) => new
    {
        confidence = words.Count == 0 ? 0 : words.Average(word => word.Confidence),
        width = words.Count == 0 ? 0 : words.Max(word => word.X2),
        height = words.Count == 0 ? 0 : words.Max(word => word.Y2),
        angle = 0,
        textBlocks = words.Select(word => new { x1 = word.X1, y1 = word.Y1, x2 = word.X2, y2 = word.Y2, text = word.Text, confidence = word.Confidence })
    };

    private static async Task<string> RunAsync(string program, params string[] arguments)
    {
        var startInfo = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var argument in arguments)
        {
            startInfo.ArgumentList.Add(argument);
        }
        using var process = Process.Start(startInfo)!;
        var output = process.StandardOutput.ReadToEndAsync();
        var error = await process.StandardError.ReadToEndAsync();
        await process.WaitForExitAsync();
        if (process.ExitCode != 0)
        {
            throw new InvalidOperationException(program + " failed: " + error);
        }
        return await output;
    }
}

public partial class Program
{
}
