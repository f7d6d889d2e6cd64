/*
 * Declares text detection on an uploaded file, returning either structured annotations or plain
 * text; only the PDF variant takes a provider and a page, with the page defaulting to 1.
 */
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using System.Threading.Tasks;

namespace Brinotro.Service.CalriRiaor.Domain.Visions
{

    public interface IVisionService
    {

        Task<TextAnnotationResult>
        PDFTextAnnotationsDetectionAsync(FileParameter file, Provider? provider = default, int page = 1, System.Threading.CancellationToken cancellationToken = default);

        Task<TextAnnotationResult> TextAnnotationsDetectionAsync(FileParameter file,  System.Threading.CancellationToken cancellationToken);
        Task<string> TextDetectionAsync(FileParameter file,  System.Threading.CancellationToken cancellationToken);
    }
}
