/*
 * Renders a RangeImage as a picture of the given width and height to a file, a caller's stream, or
 * a Bitmap. Each entry point builds an EmfExportJob describing the request and calls Render, which
 * creates a Canvas through EmfExportFactory using its current ExportModeFlag. The file and stream
 * paths then call Prepare on the Canvas, while the bitmap path calls CreateBitmap. Files are
 * opened with FileMode.Create, so an existing file is overwritten, and are closed here. Streams
 * passed in are left open for the caller.
 */
using System;
using Spire.License;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet.Exporting;
using Enums = MellaRio.Core.ExEnums;

internal class RangeImageExporter
{
    /// <summary>
    /// A null or empty path does nothing; the image format comes from the path's extension, with
    /// Bmp given as the second argument, and no setting is passed on.
    /// </summary>
    public static void WriteImageFile(string A_0, SheetContext2 A_1, RangeImage A_2, int A_3, int A_4)
    {
        Canvas a = null;
        System.Drawing.Imaging.ImageFormat b;
        IObjectReference c;
        System.IO.FileStream d = null;

        if (A_0 != string.Empty)
        {
            if (A_0 != null)
            {
                b = System.Drawing.Imaging.ImageFormat.Bmp;
                b = ImageFormatHelper.GetImageFormat(System.IO.Path.GetExtension(A_0), b);

                c = new EmfExportJob(A_0, null, A_1, A_2, A_3, A_4);
                // The file is disposed in the finally block even if Render or Prepare throws.
                d = new System.IO.FileStream(A_0, System.IO.FileMode.Create);
                try
                {
                    a = Render(A_3, A_4, d, b, null, c);
                    if (a != null)
                    {
                        a.Prepare();
                    }
                }
                finally
                {
                    d.Dispose();
                }
            }
        }

        return;
    }

    /// <summary>
    /// No stream is passed, and a null Canvas from the factory gives a null Bitmap.
    /// </summary>
    public static System.Drawing.Bitmap RenderBitmap(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_0, SheetContext2 A_1, RangeImage A_2, int A_3, int A_4)
    {
        System.Drawing.Imaging.ImageFormat a = A_0.ImageFormat;
        IObjectReference b = new EmfExportJob(A_0, A_1, A_2, A_3, A_4);
        Canvas c = Render(A_3, A_4, null, a, A_0, b);
        if (c != null)
        {
            System.Drawing.Bitmap d = c.CreateBitmap();

            return d;
        }
        return null;
    }

    public static void WriteImageFileWithSettings(string A_0, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_1, SheetContext2 A_2, RangeImage A_3, int A_4, int A_5)
    {
        Canvas a = null;
        System.Drawing.Imaging.ImageFormat b;
        IObjectReference c;
        System.IO.FileStream d = null;

        if (A_0 != string.Empty)
        {
            if (A_0 != null)
            {
                // The setting's format is passed as the second argument to ImageFormatHelper, in
                // place of Bmp.
                b = A_1.ImageFormat;
                b = ImageFormatHelper.GetImageFormat(System.IO.Path.GetExtension(A_0), b);

                c = new EmfExportJob(A_0, A_1, A_2, A_3, A_4, A_5);
                d = new System.IO.FileStream(A_0, System.IO.FileMode.Create);
                try
                {
                    a = Render(A_4, A_5, d, b, A_1, c);
                    if (a != null)
                    {
                        a.Prepare();
                    }
                }
                finally
                {
                    d.Dispose();
                }
            }
        }

        return;
    }

    /// <summary>
    /// A null stream does nothing; the format comes only from the setting, since there is no file
    /// extension.
    /// </summary>
    public static void WriteImageStream(System.IO.Stream A_0, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_1, SheetContext2 A_2, RangeImage A_3, int A_4, int A_5)
    {
        Canvas c = null;

        if (A_0 != null)
        {
            System.Drawing.Imaging.ImageFormat a = A_1.ImageFormat;

            IObjectReference b = new EmfExportJob(A_0, A_1, A_2, A_3, A_4, A_5);
            c = Render(A_4, A_5, A_0, a, A_1, b);
            if (c != null)
            {
                 c.Prepare();
            }
        }

        return;
    }

    private static Canvas Render(int A_0, int A_1, System.IO.Stream A_2, System.Drawing.Imaging.ImageFormat A_3, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_4, IObjectReference A_5)
    {
        // The mode is read from the static EmfExportFactory.ExportModeFlag on every call, so a
        // change to it affects the next render.
        int a = EmfExportFactory.ExportModeFlag;
        Canvas b = EmfExportFactory.CreateExport(a, A_0, A_1, A_3, A_4, A_2, A_5);
        return b;
    }
}
