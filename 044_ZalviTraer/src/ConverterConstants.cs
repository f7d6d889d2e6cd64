// The constants of the ConverterFactory and BaseConverter halves (missing from the part), from their callers:
// the extensions ConverterFactory.GetConverter switches on (Path.GetExtension(...).ToLower()); its messages appended to the
// file name (its exception comments: "The File can not be found.", "The File format can not be supported."); and
// HTMLConverter's message and output key, whose twin statements are WordConverter/TextConverter's
// string.Format("{0}文件不存在", file) and ImageConverter's Path.Combine(Settings["/PDFToolkit/ToPdf/ExportDir"].Value,
// Path.GetFileName(file) + ".pdf").
namespace ZalviTraer
{
	public partial class ConverterFactory
	{
		private const string can_not_be_found = " can not be found.";
		private const string format_could_not_be_supported = " format can not be supported.";
		private const string format_doc = ".doc";
		private const string format_dot = ".dot";
		private const string format_docx = ".docx";
		private const string format_htm = ".htm";
		private const string format_html = ".html";
		private const string format_xls = ".xls";
		private const string format_xlsx = ".xlsx";
		private const string format_txt = ".txt";
		private const string format_jpg = ".jpg";
		private const string format_jpeg = ".jpeg";
		private const string format_png = ".png";
		private const string format_bmp = ".bmp";
		private const string format_tiff = ".tiff";
	}

	public abstract partial class BaseConverter
	{
		protected const string file_can_not_be_found = "{0}文件不存在";
		protected const string output_folder = "/PDFToolkit/ToPdf/ExportDir";
		protected const string file_save_format = ".pdf";
	}
}
