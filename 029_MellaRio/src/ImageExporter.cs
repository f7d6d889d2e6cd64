internal partial class ImageExporter
{
    /// <summary>
    /// Writes the shape to a file with no converter setting. The image format comes from the file
    /// extension, with BMP passed as the fallback. A null or empty name returns silently and
    /// creates no file.
    /// </summary>
    public static void SaveToFile(string fileName, SheetContext2 sheetContext, DrawingShape shape, int width, int height)
    {

        if (fileName != null && fileName != string.Empty)
        {
            System.Drawing.Imaging.ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
            // The extension keeps its leading dot, for example ".png". The current format is
            // passed in so the helper has a default when the extension does not map to a format.
            imageFormat = ImageFormatHelper.GetImageFormat(System.IO.Path.GetExtension(fileName), imageFormat);

            IObjectReference fileContext = new ExportJob(fileName, null, sheetContext, shape, width, height);
            // FileMode.Create overwrites any existing file. The file is opened before the canvas
            // exists, so a failed export can leave an empty or partial file behind.
            System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);

            Canvas canvas = null;
            // The finally block closes the file even when CreateCanvas or Prepare throws. When the
            // factory returns no canvas, the file is still created and then closed.
            try
            {
                canvas = CreateCanvas(width, height, fileStream, imageFormat, null, fileContext);
                if (canvas != null)
                {
                    canvas.Prepare();
                }
            }
            finally { fileStream.Dispose(); }
        }
    }

    /// <summary>
    /// Renders into memory rather than to a stream. The format comes only from the setting, and a
    /// null setting throws when it is read. Returns null when the factory yields no canvas.
    /// </summary>
    public static System.Drawing.Bitmap RenderToBitmap(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, SheetContext2 sheetContext, DrawingShape shape, int width, int height)
    {
        System.Drawing.Imaging.ImageFormat imageFormat = setting.ImageFormat;
        IObjectReference fileContext = new ExportJob(setting, sheetContext, shape, width, height);

        Canvas canvas = CreateCanvas(width, height, null, imageFormat, setting, fileContext);
        if (canvas != null)
        {
            return canvas.CreateBitmap();
        }
        return null;
    }

    public static void SaveToFile(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, SheetContext2 sheetContext, DrawingShape shape, int width, int height)
    {

        if (fileName != null && fileName != string.Empty)
        {
            System.Drawing.Imaging.ImageFormat imageFormat = setting.ImageFormat; 
            // Here the setting's format, not BMP, is the fallback. The file extension can still
            // override the format the setting asks for.
            imageFormat = ImageFormatHelper.GetImageFormat(System.IO.Path.GetExtension(fileName), imageFormat);

            IObjectReference fileContext = new ExportJob(fileName, setting, sheetContext, shape, width, height);
            System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);

            Canvas canvas = null;
            try
            {
                canvas = CreateCanvas(width, height, fileStream, imageFormat, setting, fileContext);
                if (canvas != null)
                {
                    canvas.Prepare();
                }
            }
            finally { fileStream.Dispose(); }
        }
    }

    /// <summary>
    /// Unlike the file overloads, this method does not dispose the stream, so the caller keeps
    /// ownership. The format is never derived from a name.
    /// </summary>
    public static void SaveToStream(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, SheetContext2 sheetContext, DrawingShape shape, int width, int height)
    {
        if (stream != null)
        {
            System.Drawing.Imaging.ImageFormat imageFormat = setting.ImageFormat; 
            IObjectReference fileContext = new ExportJob(stream, setting, sheetContext, shape, width, height);

            Canvas canvas = CreateCanvas(width, height, stream, imageFormat, setting, fileContext);
            if (canvas != null)
            {
                canvas.Prepare();
            }
        }
    }

    /// <summary>
    /// Shared by every entry point. A null stream selects in-memory output, as RenderToBitmap
    /// relies on.
    /// </summary>
    private static Canvas CreateCanvas(int width, int height, System.IO.Stream stream, System.Drawing.Imaging.ImageFormat imageFormat, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, IObjectReference objectReference)
    {
        
        // The static flag is read on each call, so changing it affects every later export.
        int mode = EmfExportFactory.ExportModeFlag;
        return EmfExportFactory.CreateExport(mode, width, height, imageFormat, setting, stream, objectReference);
    }
}
