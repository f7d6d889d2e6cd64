/*
 * Holds the file name of a PDF file specification and writes it into the specification dictionary
 * on save. An absolute path type resolves the name to a full path, while a relative one keeps it
 * as given. The constructor sets the path type before it assigns FileName, because the setter
 * branches on it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Fields;
using LanvoDex.Annotations;
using System.IO;


internal class PdfFileSpecificationForPath : PdfFileSpecificationBase
{
    //Fields
    private string fullPath;
    private PdfFilePathType pathType;

    //Properties
    public override string FileName
    {
        get { return fullPath; }

        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                throw new ArgumentException("String cannot be empty value");
            // Absolute names resolve through Path.GetFullPath against the process's current
            // directory; a type that is neither Absolute nor Relative leaves the stored path
            // unchanged.
            if (pathType == PdfFilePathType.Absolute)
                fullPath = Path.GetFullPath(value);
            else if (pathType == PdfFilePathType.Relative)
                fullPath = value;
        }

    }

    //Constructors
    public PdfFileSpecificationForPath(string filename, PdfFilePathType fileType) : base(filename)
    {

        this.fullPath = string.Empty;
        this.pathType = fileType;
        FileName = filename;
    }

    //Methods
    protected override void Save()
    {
        // This local hides the field of the same name; the flag passed to FormatFileName is true
        // only for Relative paths.
        bool fullPath = true;
        if (pathType != PdfFilePathType.Relative)
            fullPath = false;

        string formatedFileName = FormatFileName(FileName, fullPath);
        Dictionary.SetProperty(PdfNamedAction.DecryptString("", 14), new PdfString(formatedFileName));
    }
}
