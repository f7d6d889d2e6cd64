// The kinds of loaded annotations the page's annotation collection tells apart (024 PdfAnnotationWidgetCollection:
// GetWidgetType from /Subtype and the link action, CreateWidget switches on it). Held by no folder; the members are
// the names its callers use.
namespace LanvoDex.Annotations
{
    public enum PdfAnnotationWidgetTypes
    {
        Null,
        TextAnnotation,
        LinkAnnotation,
        TextWebLinkAnnotation,
        DocumentLinkAnnotation,
        FileLinkAnnotation,
        LnkAnnotation,
        FreeTextAnnotation,
        LineAnnotation,
        SquareandCircleAnnotation,
        PolygonandPolylineAnnotation,
        TextMarkupAnnotation,
        Highlight,
        Underline,
        StrikeOut,
        Squiggly,
        CaretAnnotation,
        RubberStampAnnotation,
        PopupAnnotation,
        FileAttachmentAnnotation,
        SoundAnnotation,
        MovieAnnotation,
        WidgetAnnotation,
        ScreenAnnotation,
        PrinterMarkAnnotation,
        TrapNetworkAnnotation,
        WatermarkAnnotation,
        AnnotationStates
    }
}
