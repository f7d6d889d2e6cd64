/*
 * Writes byte arrays as numbered files into one directory and reports where each landed. SaveImage
 * takes the next name from NextFileName, adds a suffix chosen by resource kind and, for raster
 * images, by the FileFormat that BitmapCanvas.akuu reports, writes the bytes, then returns a path
 * built on relativeDirectory. The counter is the only state that changes, so names stay distinct
 * within one instance.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;


internal class ImageExporter
{
    private readonly string directory;
    /// <summary>
    /// Starts at 1 and rises once per generated name, so the first saved file is numbered 1.
    /// </summary>
    private int counter;
    private readonly string relativeDirectory;

    public ImageExporter(string directory)
    {
        this.counter = 1;
        this.directory = directory;
        this.relativeDirectory = PathHelper.adma(this.directory);
    }

    private string NextFileName(ImageExporter.ResourceFormat format)
    {
        string result = PdfNamedAction.b("", 19) + this.counter.ToString(PdfNamedAction.b("", 19));
        ++this.counter;
        return result;
    }

    public void SaveImage(byte[] data, ImageExporter.ResourceFormat format, out string path)
    {
        string fileName = this.NextFileName(format);

        if (format == ImageExporter.ResourceFormat.Image)
        {
            BitmapCanvas canvas = new BitmapCanvas(data);
            // A FileFormat outside these five cases leaves the name with no suffix.
            if (canvas.akuu() == FileFormat.Png)
            {
                fileName += PdfNamedAction.b("", 1);
            }
            else if (canvas.akuu() == FileFormat.Jpeg)
            {
                fileName += PdfNamedAction.b("", 1);
            }
            else if (canvas.akuu() == FileFormat.Gif)
            {
                fileName += PdfNamedAction.b("", 1);
            }
            else if (canvas.akuu() == FileFormat.Bmp)
            {
                fileName += PdfNamedAction.b("", 1);
            }
            else if (canvas.akuu() == FileFormat.Tiff)
            {
                fileName += PdfNamedAction.b("", 1);
            }
        }
        else if (format == ImageExporter.ResourceFormat.Vector)
        {
            fileName += PdfNamedAction.b("", 1);
        }

        // FileMode.Create replaces any file that already has this name.
        using (FileStream stream = new FileStream(Path.Combine(this.directory, fileName), FileMode.Create))
        {
            stream.Write(data, 0, data.Length);
        }

        // The caller receives the relativeDirectory form, not the directory the file was written
        // to.
        path = this.relativeDirectory + PdfNamedAction.b("", 1) + fileName;
    }

    public enum ResourceFormat : int
    {
        Image = 0,
        Vector = 1,
    }
}
