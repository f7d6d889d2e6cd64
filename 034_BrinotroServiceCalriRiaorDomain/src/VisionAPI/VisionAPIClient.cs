// The Vision API client: the generated class the interface and the DTOs come from, written from its callers.
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.VisionAPI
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

    /// <summary>OCR of an image or of one PDF page, posted as a multipart "file".</summary>
    public partial class VisionAPIClient : IVisionAPIClient
    {
        private readonly HttpClient _httpClient;

        public VisionAPIClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public string BaseUrl { get; set; } = "";

        public Task<TextAnnotationResult> TextAnnotationsDetection_UploadAsync(FileParameter file) => TextAnnotationsDetection_UploadAsync(file, CancellationToken.None);

        public Task<TextAnnotationResult> TextAnnotationsDetection_UploadAsync(FileParameter file, CancellationToken cancellationToken)
            => PostFileAsync<TextAnnotationResult>("api/TextAnnotationsDetection/Upload", file, cancellationToken);

        public Task<TextAnnotationResult> TextAnnotationsDetection_UploadPDFAsync(Provider? provider, int? page, FileParameter file) => TextAnnotationsDetection_UploadPDFAsync(provider, page, file, CancellationToken.None);

        public Task<TextAnnotationResult> TextAnnotationsDetection_UploadPDFAsync(Provider? provider, int? page, FileParameter file, CancellationToken cancellationToken)
            => PostFileAsync<TextAnnotationResult>("api/TextAnnotationsDetection/UploadPDF?provider=" + provider + "&page=" + page, file, cancellationToken);

        public Task<string> TextDetection_UploadAsync(FileParameter file) => TextDetection_UploadAsync(file, CancellationToken.None);

        public Task<string> TextDetection_UploadAsync(FileParameter file, CancellationToken cancellationToken)
            => PostFileAsync<string>("api/TextDetection/Upload", file, cancellationToken);

        private async Task<T> PostFileAsync<T>(string url, FileParameter file, CancellationToken cancellationToken)
        {
            using var content = new MultipartFormDataContent();
            var fileContent = new StreamContent(file.Data);
            fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse(file.ContentType ?? "application/octet-stream");
            content.Add(fileContent, "file", file.FileName ?? "file");
            using var response = await _httpClient.PostAsync(BaseUrl.TrimEnd('/') + "/" + url, content, cancellationToken);
            var body = await response.Content.ReadAsStringAsync(cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                throw new ApiException("The HTTP status code of the response was not expected.", (int)response.StatusCode, body);
            }
            return JsonConvert.DeserializeObject<T>(body)!;
        }
    }
}
