/*
 * Keeps a non-empty file path for a PDF file specification, and adds entries to the base
 * Dictionary: a DefaultEntry during Initialize and a FileNameEntry built from FileName during
 * Save.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using System;

internal class DocumentFileSpecification : PdfFileSpecificationBase
{
    private string filePath;

    /// <summary>
    /// The argument goes only to the base constructor; FilePath starts empty until it is assigned.
    /// </summary>
    public DocumentFileSpecification(string A_0) : base(A_0)
    {
        this.filePath = string.Empty;
    }

    public override string FilePath
    {
        get
        {
            return this.filePath;
        }
        set
        {
            // A null value throws ArgumentNullException and an empty string throws
            // ArgumentException, so an accepted path is never empty.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 19));
            }
            if (value.Length == 0)
            {
                throw new ArgumentException(PdfNamedAction.b("", 19));
            }
            if (this.filePath != value)
            {
                this.filePath = value;
            }
        }
    }

    protected override void Initialize()
    {
        // The base setup runs before the DefaultEntry is added.
        base.Initialize();
        this.Dictionary.ᜁ(PdfNamedAction.b("", 3), new DefaultEntry(PdfNamedAction.b("", 3)));
    }

    protected override void Save()
    {
        this.Dictionary.ᜁ(PdfNamedAction.b("", 0), new FileNameEntry(this.FileName));
    }
}
