// The Workspace API client: the generated class the interface comes from, with its DTOs, written from their callers.
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI
{
    public class FileParameter
    {
        public FileParameter(Stream data, string? fileName = null, string? contentType = null)
        {
            Data = data;
            FileName = fileName;
            ContentType = contentType;
        }

        public Stream Data { get; }

        public string? FileName { get; }

        public string? ContentType { get; }
    }

    public class FileResponse : IDisposable
    {
        public FileResponse(int statusCode, Stream stream)
        {
            StatusCode = statusCode;
            Stream = stream;
        }

        public int StatusCode { get; }

        public Stream Stream { get; }

        public void Dispose() => Stream.Dispose();
    }

    /// <summary>A file stored in a workspace.</summary>
    public class WorkspaceFile
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("workspace")]
        public string? Workspace { get; set; }

        [JsonProperty("fileName")]
        public string? FileName { get; set; }
    }

    public class ApiException : Exception
    {
        public ApiException(string message, int statusCode, string? response) : base(message + " Status: " + statusCode + " Response: " + response)
        {
            StatusCode = statusCode;
            Response = response;
        }

        public int StatusCode { get; }

        public string? Response { get; }
    }

    /// <summary>Uploads, finds and downloads files of the workspaces.</summary>
    public partial class WorkspaceAPIClient : IWorkspaceAPIClient
    {
        private readonly HttpClient _httpClient;

        public WorkspaceAPIClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public string BaseUrl { get; set; } = "";

        public Task<WorkspaceFile> WorkspaceFile_UploadAsync(string workspace, FileParameter file) => WorkspaceFile_UploadAsync(workspace, file, CancellationToken.None);

        public async Task<WorkspaceFile> WorkspaceFile_UploadAsync(string workspace, FileParameter file, CancellationToken cancellationToken)
        {
            using var content = new MultipartFormDataContent();
            var fileContent = new StreamContent(file.Data);
            fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse(file.ContentType ?? "application/octet-stream");
            content.Add(fileContent, "file", file.FileName ?? "file");
            using var response = await _httpClient.PostAsync(Url("api/WorkspaceFile/Upload/" + Uri.EscapeDataString(workspace)), content, cancellationToken);
            return JsonConvert.DeserializeObject<WorkspaceFile>(await ReadAsync(response, cancellationToken))!;
        }

        public Task<Guid> WorkspaceFile_GetIdAsync(string workspaceName, string fileName) => WorkspaceFile_GetIdAsync(workspaceName, fileName, CancellationToken.None);

        public Task<Guid> WorkspaceFile_GetIdAsync(string workspaceName, string fileName, CancellationToken cancellationToken)
            => GetAsync<Guid>("api/WorkspaceFile/GetId?workspaceName=" + Uri.EscapeDataString(workspaceName) + "&fileName=" + Uri.EscapeDataString(fileName), cancellationToken);

        public Task<FileResponse> WorkspaceFile_DownloadAsync(Guid id) => WorkspaceFile_DownloadAsync(id, CancellationToken.None);

        public async Task<FileResponse> WorkspaceFile_DownloadAsync(Guid id, CancellationToken cancellationToken)
        {
            var response = await _httpClient.GetAsync(Url("api/WorkspaceFile/Download/" + id), HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                await ReadAsync(response, cancellationToken);
            }
            return new FileResponse((int)response.StatusCode, await response.Content.ReadAsStreamAsync(cancellationToken));
        }

        public Task<Guid> WorkspaceFile_GetDataFileIdAsync(string workspaceName, long? dataFileId) => WorkspaceFile_GetDataFileIdAsync(workspaceName, dataFileId, CancellationToken.None);

        public Task<Guid> WorkspaceFile_GetDataFileIdAsync(string workspaceName, long? dataFileId, CancellationToken cancellationToken)
            => GetAsync<Guid>("api/WorkspaceFile/GetDataFileId?workspaceName=" + Uri.EscapeDataString(workspaceName) + "&dataFileId=" + dataFileId, cancellationToken);

        private string Url(string path) => BaseUrl.TrimEnd('/') + "/" + path;

        private async Task<T> GetAsync<T>(string path, CancellationToken cancellationToken)
        {
            using var response = await _httpClient.GetAsync(Url(path), cancellationToken);
            return JsonConvert.DeserializeObject<T>(await ReadAsync(response, cancellationToken))!;
        }

        private static async Task<string> ReadAsync(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            var body = await response.Content.ReadAsStringAsync(cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                throw new ApiException("The HTTP status code of the response was not expected.", (int)response.StatusCode, body);
            }
            return body;
        }
    }
}
