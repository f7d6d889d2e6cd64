/*
 * A pass-through over IVisionAPIClient: each method awaits one client call with the same file and
 * cancellation token, then returns its possibly null result unchanged.
 */
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;

namespace Brinotro.Service.CalriRiaor.Domain.Visions;

public class VisionService : IVisionService
{
    private readonly IVisionAPIClient _visionAPIClient;

    public VisionService(IVisionAPIClient visionAPIClient)
    {
        _visionAPIClient = visionAPIClient;
    }

    public async Task<string?> TextDetectionAsync(FileParameter file, CancellationToken cancellationToken)
    {
        return await _visionAPIClient.TextDetection_UploadAsync(file, cancellationToken);
    }

    public async Task<TextAnnotationResult?> TextAnnotationsDetectionAsync(FileParameter file,
        CancellationToken cancellationToken)
    {
        return await _visionAPIClient.TextAnnotationsDetection_UploadAsync(file, cancellationToken);
    }

    /// <summary>
    /// Page defaults to 1 and a null provider is forwarded as is; the client takes provider and
    /// page before the file.
    /// </summary>
    public async Task<TextAnnotationResult?> PDFTextAnnotationsDetectionAsync(FileParameter file,
        Provider? provider = null, int page = 1, CancellationToken cancellationToken = default)
    {
        return await _visionAPIClient.TextAnnotationsDetection_UploadPDFAsync(provider, page, file,
            cancellationToken);
    }
}
