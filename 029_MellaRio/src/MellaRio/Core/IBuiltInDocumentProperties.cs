// Interface held by no folder: the workbook's built-in document properties (IWorkbook.BuiltInDocumentProperties;
// XlsBuiltInDocumentProperties implements it). Members: those its callers reach through the interface (the
// docProps/core.xml writer, the converter's PDF document information); the rest through XlsBuiltInDocumentProperties.
using System;

namespace MellaRio.Core
{
    public interface IBuiltInDocumentProperties
    {
        string Author { get; set; }

        string Title { get; set; }

        string Subject { get; set; }

        string Keywords { get; set; }

        string Comments { get; set; }

        string LastAuthor { get; set; }

        string Category { get; set; }

        DateTime LastPrinted { get; set; }

        string ApplicationName { get; set; }

        string Company { get; set; }

        DateTime CreatedTime { get; set; }
    }
}
