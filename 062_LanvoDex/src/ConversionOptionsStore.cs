// The options of the PDF-to-flow-document conversion (recognition mode, the provider of a fallback page for a page that fails to render, and the switches the page renderer reads), written from its callers: 015 ConversionSettings (its settings core), 024 PdfPageRenderer and PdfToHtmlExporter (which name it ConversionOptions, the name of 062's resource-loader interface) and 024 FlowDocumentBuilder2.
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class ConversionOptionsStore
{
    private RecognitionMode recognitionMode;

    private IExceptionMapper recognitionSource;

    private bool autoDetect;

    private bool alignmentEnabled;

    private bool ocrEnabled;

    private bool preserveFormatting;

    private bool tableDetection;

    private bool layoutAnalysis;

    private float confidenceThreshold;

    private bool renderPageContent;

    private bool flipYAxis;

    private bool useEmbeddedFonts;

    private bool isLast;

    private bool qrwFlag;

    public void SetRecognitionMode(RecognitionMode mode)
    {
        recognitionMode = mode;
    }

    public RecognitionMode GetRecognitionMode()
    {
        return recognitionMode;
    }

    // PdfToHtmlExporter sets the mode under this name.
    public void qrw(RecognitionMode mode)
    {
        recognitionMode = mode;
    }

    public void qrw(bool value)
    {
        qrwFlag = value;
    }

    // FlowDocumentBuilder2 reads it as the page context's IsLast.
    public bool qsd()
    {
        return isLast;
    }

    public void qsd(bool value)
    {
        isLast = value;
    }

    public void SetAutoDetect(bool value)
    {
        autoDetect = value;
    }

    public bool GetAutoDetect()
    {
        return autoDetect;
    }

    public bool IsAlignmentEnabled()
    {
        return alignmentEnabled;
    }

    public bool IsOcrEnabled()
    {
        return ocrEnabled;
    }

    public void SetOcrEnabled(bool value)
    {
        ocrEnabled = value;
    }

    public void SetPreserveFormatting(bool value)
    {
        preserveFormatting = value;
    }

    public object GetRecognitionSource()
    {
        return recognitionSource;
    }

    public void SetRecognitionSource(IExceptionMapper source)
    {
        recognitionSource = source;
    }

    // The page renderer asks the recognition source for a replacement page when a page fails (015 DocumentRenderer, the same renderer, casts it to IExceptionMapper).
    public object FallbackProvider()
    {
        return recognitionSource;
    }

    public bool IsTableDetectionEnabled()
    {
        return tableDetection;
    }

    public void SetTableDetection(bool value)
    {
        tableDetection = value;
    }

    public float GetConfidenceThreshold()
    {
        return confidenceThreshold;
    }

    public void SetConfidenceThreshold(float value)
    {
        confidenceThreshold = value;
    }

    public bool IsLayoutAnalysisEnabled()
    {
        return layoutAnalysis;
    }

    public void SetLayoutAnalysis(bool value)
    {
        layoutAnalysis = value;
    }

    public bool RenderPageContent()
    {
        return renderPageContent;
    }

    public bool FlipYAxis()
    {
        return flipYAxis;
    }

    public bool UseEmbeddedFonts()
    {
        return useEmbeddedFonts;
    }
}
