/*
 * A PDF file specification that keeps its file name in a local field and rejects null or empty
 * names. Initialize adds a name entry to the dictionary, and Save writes the current file name
 * into it as a PDF string.
 */
using System;
using LanvoDex.Actions;
internal class ManagedFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
    private string fileName;

    public ManagedFileSpecification(string path) : base(path)
    {
        fileName = string.Empty;
    }

    public override string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            // A null name raises ArgumentNullException and an empty one raises ArgumentException,
            // so any name that is assigned has at least one character.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
            }
            if (value.Length == 0)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("", 9));
            }
            if (fileName != value)
            {
                fileName = value;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        // The base setup runs before the extra name entry is added.
        Dictionary.SetProperty(PdfNamedAction.DecryptString("", 9), new PdfName(PdfNamedAction.DecryptString("", 9)));
    }

    protected override void Save()
    {
        // Only this one entry is written here; base Save is not called.
        Dictionary.SetProperty(PdfNamedAction.DecryptString("", 13), new PdfString(FileName));
    }
}
