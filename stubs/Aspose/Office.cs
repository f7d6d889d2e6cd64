// Plain stand-in for Aspose.Words, Aspose.Slides and Aspose.Cells: the members 038_ZalviTraor and 046_PDFpagesDLL call; loading refuses, no licence is granted.
// Aspose.Words.Document is a small working replacement for plain text only (041_wordtohtml1: a .txt file saved as .html
// by the target's extension); other formats refuse as before.
using System;
using System.IO;
using System.Net;
using System.Text;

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
        private readonly string[] lines;

        public Document(string fileName)
        {
            if (!IsText(fileName))
            {
                throw Unavailable.Library("Aspose.Words");
            }
            lines = File.ReadAllLines(fileName);
        }

        /// <summary>Saves in the format the file name's extension gives: .html/.htm as a page with one paragraph a line.</summary>
        public void Save(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            if (extension != ".html" && extension != ".htm")
            {
                throw Unavailable.Library("Aspose.Words " + extension + " writer");
            }
            StringBuilder html = new StringBuilder("<html><body>\n");
            foreach (string line in lines)
            {
                html.Append("<p>").Append(WebUtility.HtmlEncode(line)).Append("</p>\n");
            }
            File.WriteAllText(fileName, html.Append("</body></html>\n").ToString());
        }

        private static bool IsText(string fileName)
        {
            return string.Equals(Path.GetExtension(fileName), ".txt", StringComparison.OrdinalIgnoreCase);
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
