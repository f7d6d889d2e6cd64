internal partial class ImageExporter2
{
    /// <summary>
    /// Writes the shape image to fileName with default options, picking the format from the file
    /// extension with BMP passed as the fallback; a null or empty name returns without creating a
    /// file.
    /// </summary>
    public static void SaveImageFile(string fileName, SheetContext2 context,
                                     DrawingShape shape, int columnPixels, int rowPixels)
    {
        Canvas                                canvas = null;
        System.Drawing.Imaging.ImageFormat    format;
        IObjectReference                      job;

        if (fileName == null || fileName == string.Empty)
        {
            return;
        }

        format = System.Drawing.Imaging.ImageFormat.Bmp;
        format = ImageFormatHelper.GetImageFormat(System.IO.Path.GetExtension(fileName), format);
        job = new ExportJob(fileName, null, context, shape,
                            columnPixels, rowPixels);

        // FileMode.Create overwrites any existing file, and Prepare runs inside the using block so
        // the stream is still open while the canvas uses it.
        using (System.IO.FileStream stream = new System.IO.FileStream(fileName,
               System.IO.FileMode.Create))
        {
            canvas = CreateCanvas(columnPixels, rowPixels, stream, format, null, job);

            if (canvas != null)
            {
                canvas.Prepare();
            }
        }
    }

    /// <summary>
    /// Builds an in-memory image: no stream is given to the canvas, and null is returned when the
    /// factory yields no canvas. settings must not be null because its ImageFormat is read first.
    /// </summary>
    public static System.Drawing.Bitmap CreateBitmap(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings,
            SheetContext2 context, DrawingShape shape, int columnPixels, int rowPixels)
    {
        System.Drawing.Imaging.ImageFormat    format;
        IObjectReference                      job;
        Canvas                                canvas;
        format = settings.ImageFormat;
        job = new ExportJob(settings, context, shape, columnPixels, rowPixels);
        canvas = ImageExporter2.CreateCanvas(columnPixels, rowPixels, null, format, settings, job);

        if (canvas != null)
        {
            return canvas.CreateBitmap();
        }

        return null;
    }

    public static void SaveImageFile(string fileName,
                                     MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings, SheetContext2 context, DrawingShape shape,
                                     int columnPixels, int rowPixels)
    {
        Canvas                                canvas = null;
        System.Drawing.Imaging.ImageFormat    format;
        IObjectReference                      job;

        if (fileName == null || fileName == string.Empty)
        {
            return;
        }

        format = settings.ImageFormat;
        // Here the settings' format rather than BMP is passed as the fallback to the extension
        // lookup.
        format = ImageFormatHelper.GetImageFormat(System.IO.Path.GetExtension(fileName), format);
        job = new ExportJob(fileName, settings, context, shape, columnPixels, rowPixels);

        using (System.IO.FileStream stream = new System.IO.FileStream(fileName,
               System.IO.FileMode.Create))
        {
            // canvas is assigned only if CreateCanvas returns, so when it throws the finally block
            // finds null and skips Prepare.
            try
            {
                canvas = CreateCanvas(columnPixels, rowPixels, stream, format, settings, job);
            }
            finally
            {
                if (canvas != null)
                {
                    canvas.Prepare();
                }
            }
        }
    }

    /// <summary>
    /// Unlike the file overloads, the stream is neither created nor closed here, so the caller
    /// keeps ownership, and the format comes only from settings since there is no extension to
    /// inspect.
    /// </summary>
    public static void SaveImageToStream(System.IO.Stream stream,
                                         MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings, SheetContext2 context, DrawingShape shape,
                                         int columnPixels, int rowPixels)
    {
        Canvas                                canvas = null;
        System.Drawing.Imaging.ImageFormat    format;
        IObjectReference                      job;

        if (stream == null)
        {
            return;
        }

        format = settings.ImageFormat;
        job = new ExportJob(stream, settings, context, shape, columnPixels, rowPixels);

        try
        {
            canvas = CreateCanvas(columnPixels, rowPixels, stream, format, settings, job);
        }
        finally
        {
            if (canvas != null)
            {
                canvas.Prepare();
            }
        }
    }

    private static Canvas CreateCanvas(int columnPixels, int rowPixels,
                                       System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format,
                                       MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings,
                                       IObjectReference job)
    {
        int            mode;
        Canvas         canvas;
        // Every export uses the same factory-wide ExportModeFlag, and the stream is null when
        // called from CreateBitmap.
        mode = EmfExportFactory.ExportModeFlag;
        canvas = EmfExportFactory.CreateExport(mode, columnPixels, rowPixels, format, settings,
                                               stream, job);
        return canvas;
    }
}
