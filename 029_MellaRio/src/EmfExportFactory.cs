/// <summary>
/// Chooses which Canvas to build for an export. When mode is not ExportModeFlag, CreateExport
/// returns an EmfPageConverter that carries a TextMeasurer2 wrapping it. When mode is
/// ExportModeFlag, it returns an EmfExporter for the EMF format, or for any other format an
/// EmfImageExporter that draws onto a new bitmap. Only the ExportModeFlag results are registered
/// with reference.
/// </summary>
internal class EmfExportFactory
{
    internal static readonly int ExportModeFlag = 1;
    internal static readonly int AltExportModeFlag = 2;

    public static IGraphicsContext CreateDefaultSink()
    {
        return new GraphicsMeasurer();
    }

    public static Canvas CreateExport(int mode, int width, int height, System.Drawing.Imaging.ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, IObjectReference reference)
    {
        if (mode != ExportModeFlag)
        {
            var converter = new EmfPageConverter(width, height, format, setting, stream, reference);
            converter.SetRenderer(new TextMeasurer2(converter));
            return converter;
        }

        Canvas result;

        if (format.Equals(System.Drawing.Imaging.ImageFormat.Emf))
        {
            result = new EmfExporter(width, height, setting, stream, reference);
        }
        else
        {
            var bitmap = new System.Drawing.Bitmap(width, height);
            var snapshot = System.Drawing.Graphics.FromImage(bitmap);
            // Color.Empty has zero alpha, so this fill leaves the new bitmap transparent.
            snapshot.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Empty), 0, 0, width, height);
            result = new EmfImageExporter(snapshot, bitmap, format, setting, stream, reference);
            ((EmfImageExporter)result).SetHost(new GraphicsMeasurer(snapshot));
        }

        reference.Register(result);
        return result;
    }
}
