/*
 * Writes resource bytes to files in a given directory and returns a relative reference to each
 * one. Each SaveResource call takes the next name from a per-instance page counter, adds an
 * extension chosen from the resource format, writes the bytes and builds the reference from the
 * directory's last segment. Because the counter only grows, the order of the calls sets the file
 * numbering.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ResourceFileSaver
{
    #region Fields

    private readonly string directory;
    private readonly string folderName;
    private int pageIndex = 1;

    #endregion

    #region Constructors

    public ResourceFileSaver(string uri)
    {
        this.directory = uri;
        // Takes the text after the last backslash; with no backslash LastIndexOf gives -1, so the
        // whole string is used.
        this.folderName = directory.Substring(directory.LastIndexOf('\\') + 1);
    }
    #endregion

    #region Methods
    private string GetFileName(ResourceFormat format)
    {
        string fileName = "Page" + pageIndex.ToString(PdfNamedAction.DecryptString("", 5));
        // The counter advances on every call, even if the file write that follows throws.
        pageIndex = pageIndex + 1;

        return fileName;
    }


    public void SaveResource(byte[] staticResource, ResourceFormat format, out string baseURI)
    {
        string fileName = GetFileName(format);
        if (format == ResourceFormat.Image)
        {
            BitmapImage image = new BitmapImage(staticResource);

            // An image format outside these five cases leaves the name with no extension.
            switch (image.GetFormat())
            {
                case LanvoDex.General.Paper.Base.FileFormat.Png:
                    fileName += ".png";
                    break;
                case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
                    fileName += ".jpg";
                    break;
                case LanvoDex.General.Paper.Base.FileFormat.Gif:
                    fileName += ".gif";
                    break;
                case LanvoDex.General.Paper.Base.FileFormat.Bmp:
                    fileName += ".bmp";
                    break;
                case LanvoDex.General.Paper.Base.FileFormat.Tiff:
                    fileName += ".tif";
                    break;
            }
        }
        else if (format == ResourceFormat.Svg)
            fileName += ".svg";

        // FileMode.Create replaces any existing file with the same name.
        FileStream create = new FileStream(Path.Combine(directory, fileName), FileMode.Create);
        try
        {
            create.Write(staticResource, 0, staticResource.Length);
        }
        finally
        {
            if (create != null)
                ((IDisposable)create).Dispose();
        }
        // The reference always uses a forward slash, whatever separator the directory uses.
        baseURI = folderName + "/" + fileName;
    }

    #endregion

    #region Nested Types

    public enum ResourceFormat
    {
        Image = 0,
        Svg = 1
    }
    #endregion
}
