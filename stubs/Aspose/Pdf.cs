// Plain stand-in for Aspose.Pdf: the members 038_ZalviTraor calls; opening, converting and saving refuse, no licence is granted.
using System;
using System.Collections.Generic;

namespace Aspose.Pdf
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw Unavailable.Library("Aspose.Pdf licence");
        }
    }

    public class Page
    {
    }

    public class PageCollection
    {
        private readonly List<Page> pages = new List<Page>();

        public int Count
        {
            get { return pages.Count; }
        }

        public Page this[int index]
        {
            get { return pages[index - 1]; }
        }

        public void Add(Page page)
        {
            pages.Add(page);
        }
    }

    public enum SaveFormat
    {
        MobiXml,
    }

    public enum PdfFormat
    {
        PDF_A_1B,
    }

    public enum ConvertErrorAction
    {
        Delete,
    }

    public class Document : IDisposable
    {
        private readonly PageCollection pages = new PageCollection();

        public Document()
        {
        }

        public Document(string filename, string password)
        {
            throw Unavailable.Library("Aspose.Pdf");
        }

        public PageCollection Pages
        {
            get { return pages; }
        }

        public void BindXml(string file)
        {
            throw Unavailable.Library("Aspose.Pdf");
        }

        public object GetObjectById(string id)
        {
            throw Unavailable.Library("Aspose.Pdf");
        }

        public bool Convert(string outputLog, PdfFormat format, ConvertErrorAction action)
        {
            throw Unavailable.Library("Aspose.Pdf");
        }

        public void Save(string outputFileName)
        {
            throw Unavailable.Library("Aspose.Pdf");
        }

        public void Save(string outputFileName, SaveFormat format)
        {
            throw Unavailable.Library("Aspose.Pdf");
        }

        public void Save(string outputFileName, SaveOptions options)
        {
            throw Unavailable.Library("Aspose.Pdf");
        }

        public void Dispose()
        {
        }
    }

    public abstract class SaveOptions
    {
    }

    public class SvgSaveOptions : SaveOptions
    {
        public bool CompressOutputToZipArchive { get; set; }
    }

    public class XpsSaveOptions : SaveOptions
    {
    }

    public class PptxSaveOptions : SaveOptions
    {
    }

    public class HtmlSaveOptions : SaveOptions
    {
    }

    public class LaTeXSaveOptions : SaveOptions
    {
        public string OutDirectoryPath { get; set; }
    }

    public class ExcelSaveOptions : SaveOptions
    {
        public enum ExcelFormat
        {
            XLSX,
        }

        public bool InsertBlankColumnAtFirst { get; set; }
        public bool MinimizeTheNumberOfWorksheets { get; set; }
        public ExcelFormat Format { get; set; }
    }

    public class DocSaveOptions : SaveOptions
    {
        public enum DocFormat
        {
            Doc,
            DocX,
        }

        public DocFormat Format { get; set; }
    }
}

namespace Aspose.Pdf.Text
{
    public class TextSegment
    {
    }
}
