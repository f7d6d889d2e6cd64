/*
 * A file specification identified by a name: the FileName setter rejects null or empty values,
 * Initialize adds one name-valued entry after the base setup, and Save writes FileName into the
 * dictionary as a PdfString.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General;

internal class DataFileSpecification : PdfFileSpecificationBase
{
    private string fileName;

    public DataFileSpecification(string fileName)
        : base(fileName)
    {
        // The field starts empty whatever the argument is, so the FileName getter returns an empty
        // string until the setter is called.
        this.fileName = string.Empty;
    }

    public override string FileName
    {
        get { return fileName; }
        set
        {
            // Null and empty values are rejected before any comparison, and assigning the current
            // value leaves the field unchanged.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("76224", 10));
            else if (value.Length == 0)
                throw new ArgumentException(PdfNamedAction.b("76298", 10));
            else if (fileName != value)
                fileName = value;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.SetProperty(PdfNamedAction.b("", 11), new PdfName(PdfNamedAction.b("", 11)));
    }

    protected override void Save()
    {
        Dictionary.SetProperty(PdfNamedAction.b("", 3), new PdfString(FileName));
    }
}
