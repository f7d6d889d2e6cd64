// Classes held by no folder: the options of the HTML export (XlsWorkbook.SaveAsHtml, IWorksheet.SaveToHtml),
// written from what the HTML writers read: which text of a cell goes out, and where the images go.
namespace MellaRio
{
    public class HTMLOptions
    {
        // The cell text written: the displayed (formatted) text, or with code 0 the value's own text
        // (HtmlExporter tests (int)TextMode == 0).
        public GetText TextMode { get; set; } = GetText.DisplayText;

        // Images written inside the HTML (data URIs) instead of as files beside it.
        public bool ImageEmbedded { get; set; }

        // Folder of the image files; the writer resets it after a sheet.
        public string ImagePath { get; set; }
    }

    public enum GetText
    {
        DisplayText = 1
    }
}
