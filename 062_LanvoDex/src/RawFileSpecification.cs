/*
 * Keeps a file name string set by the caller and, on save, writes it as it stands into the
 * specification dictionary. Initialize first adds an entry whose key and name value are the same
 * PdfNamedAction.DecryptString result.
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


internal class RawFileSpecification : PdfFileSpecificationBase
{
    //Fields
    private string content;

    //Properties
    public override string FileName
    {
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                throw new ArgumentException("String cannot be empty value");
            if (content != value)
            {
                content = value;
            }
        }

        get { return content; }
    }

    //Constructors
    public RawFileSpecification(string fileName):base(fileName)
    {
        // This runs after the base constructor, so any name stored while base(fileName) ran is
        // reset to empty.
        this.content = string.Empty;
    }

    //Methods
    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfName(PdfNamedAction.DecryptString("", 6)));
    }

    protected override void Save()
    {
        // Unlike the path-based specification, the name goes in without passing through
        // FormatFileName.
        Dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), new PdfString(FileName));
    }
}
