/*
 * Holds a file path for a PDF file specification and fills entries in the underlying dictionary.
 * The FilePath setter rejects null or empty values. Initialize adds a name-valued property after
 * base initialization, and Save writes FileName as a PDF string.
 */
using LanvoDex.General;
using LanvoDex.Actions;

using System;

internal class FileSpecification : PdfFileSpecificationBase
{
    public FileSpecification(string A_0) : base(A_0)
    {
        filePath = string.Empty;
    }

    public override string FilePath
    {
        get
        {
            return filePath;
        }
        set
        {
            int num = 19;
            // Null gets ArgumentNullException and an empty string gets ArgumentException, so a
            // non-empty path is never replaced by a blank one.
            if (value == null)
            {
                throw new ArgumentNullException(PdfResetAction.b("", num));
            }
            if (value.Length == 0)
            {
                throw new ArgumentException(PdfResetAction.b("", num));
            }
            if (filePath != value)
            {
                filePath = value;
            }
        }
    }

    protected override void Initialize()
    {
        int num = 17;
        base.Initialize();
        Dictionary.SetProperty(PdfResetAction.b("", num), new PdfName(PdfResetAction.b("", num)));
    }

    protected override void Save()
    {
        int num = 8;
        Dictionary.SetProperty(PdfResetAction.b("", num), new PdfString(FileName));
    }
}
