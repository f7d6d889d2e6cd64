namespace Brinotro.Service.CalriRiaor.Domain.VisionAPI
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.1.0))")]
    public interface IVisionAPIClient
    {
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<TextAnnotationResult> TextAnnotationsDetection_UploadAsync(FileParameter file);

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<TextAnnotationResult> TextAnnotationsDetection_UploadAsync(FileParameter file, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<TextAnnotationResult> TextAnnotationsDetection_UploadPDFAsync(Provider? provider, int? page, FileParameter file);

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<TextAnnotationResult> TextAnnotationsDetection_UploadPDFAsync(Provider? provider, int? page, FileParameter file, System.Threading.CancellationToken cancellationToken);

        /// <returns>OK</returns>
        System.Threading.Tasks.Task<string> TextDetection_UploadAsync(FileParameter file);

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<string> TextDetection_UploadAsync(FileParameter file, System.Threading.CancellationToken cancellationToken);
    }
}
