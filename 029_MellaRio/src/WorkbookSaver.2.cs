/*
 * Turns the options into an OptionsWrapper, then hands the workbook, stream and context to a
 * PackageWriter to write the package.
 */
using System.IO;


internal partial class WorkbookSaver
{
	internal static void SaveWorkbook(Workbook3 workbook, Stream stream, RecordContext context, ConverterOptionsBase options)
	{
		if (options == null)
		{
			options = new OptionsWrapper();
		}
		else if (!(options is OptionsWrapper))
		{
			options = new OptionsWrapper(options);
		}

		PackageWriter writer = new PackageWriter(workbook, stream, context, (OptionsWrapper)options);
		writer.WritePackage();
	}
}
