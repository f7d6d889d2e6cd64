// Plain stand-in for Aspose.Words, Aspose.Slides and Aspose.Cells: the members 038_ZalviTraor and 046_PDFpagesDLL call; loading refuses, no licence is granted.
using System;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw Unavailable.Library("Aspose.Words licence");
        }
    }

    public enum SaveFormat
    {
        Pdf,
    }

    public class BuiltInDocumentProperties
    {
        public int Pages { get; set; }
    }

    public class Document
    {
        public Document(string fileName)
        {
            throw Unavailable.Library("Aspose.Words");
        }

        public BuiltInDocumentProperties BuiltInDocumentProperties { get; private set; }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            throw Unavailable.Library("Aspose.Words");
        }
    }
}

namespace Aspose.Slides
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw Unavailable.Library("Aspose.Slides licence");
        }
    }

    public class SlideCollection
    {
        public int Count { get; set; }
    }

    public class Presentation : IDisposable
    {
        public Presentation(string file)
        {
            throw Unavailable.Library("Aspose.Slides");
        }

        public SlideCollection Slides { get; private set; }

        public void Save(string fname, Export.SaveFormat format)
        {
            throw Unavailable.Library("Aspose.Slides");
        }

        public void Dispose()
        {
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf,
    }
}

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw Unavailable.Library("Aspose.Cells licence");
        }
    }

    public enum SaveFormat
    {
        Pdf,
    }

    public class Workbook
    {
        public Workbook(string file)
        {
            throw Unavailable.Library("Aspose.Cells");
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            throw Unavailable.Library("Aspose.Cells");
        }
    }
}
