// Plain stand-in for Aspose.CAD: the members 038_ZalviTraor's CadExport calls; loading refuses, no licence is granted.
using System;

namespace Aspose.CAD
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw Unavailable.Library("Aspose.CAD licence");
        }
    }

    public class Image : IDisposable
    {
        public static Image Load(string filePath)
        {
            throw Unavailable.Library("Aspose.CAD");
        }

        public void Save(string filePath, ImageOptionsBase options)
        {
            throw Unavailable.Library("Aspose.CAD");
        }

        public void Dispose()
        {
        }
    }

    public abstract class ImageOptionsBase
    {
    }
}

namespace Aspose.CAD.ImageOptions
{
    public class CadRasterizationOptions
    {
        public float PageWidth { get; set; }
        public float PageHeight { get; set; }
        public bool AutomaticLayoutsScaling { get; set; }
        public CadDrawTypeMode DrawType { get; set; }
    }

    public enum CadDrawTypeMode
    {
        UseDrawColor = 0,
    }

    public class PdfOptions : ImageOptionsBase
    {
        public CadRasterizationOptions VectorRasterizationOptions { get; set; }
    }
}
