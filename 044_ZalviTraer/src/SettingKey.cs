// The app.config keys FormMain reads (missing from the part). DefaultPath is the PDF output folder the user picks, read by
// the converters under "/PDFToolkit/ToPdf/ExportDir" (ImageConverter, HTMLConverter's output_folder); WaterMarkFileName is
// the watermark image whose existence FormMain checks before converting, the key BaseConverter.WaterMark checks and reads.
namespace ZalviTraer
{
    internal static class SettingKey
    {
        public const string DefaultPath = "/PDFToolkit/ToPdf/ExportDir";
        public const string WaterMarkFileName = "/PDFToolkit/Global/WaterMark/File";
    }
}
