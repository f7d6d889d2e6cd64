/*
 * Describes a file that a PDF refers to, and records whether its path is absolute or relative. The
 * constructor stores the path type, and that setting decides how AbsoluteFileName is stored and
 * how Save formats FileName before writing it into the dictionary.
 */
using System;
using System.IO;
using System.Security;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class PdfExternalFileSpecification : PdfFileSpecificationBase
{
    [SecurityCritical]
    public PdfExternalFileSpecification(string fileName, LanvoDex.Actions.PdfFilePathType pathType)
        : base(fileName)
    {
        this.afb = string.Empty;
        this.afc = pathType;
        this.FileName = fileName;
    }

    public override string AbsoluteFileName
    {
        get
        {
            return this.afb;
        }
        set
        {
            int num = 14;
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b(string.Empty, num));
            if (value.Length == 0)
                throw new ArgumentException(PdfNamedAction.b(string.Empty, num));
            // A path type other than Absolute or Relative leaves the stored value unchanged.
            if (this.afc != LanvoDex.Actions.PdfFilePathType.Absolute)
            {
                if (this.afc == LanvoDex.Actions.PdfFilePathType.Relative)
                    this.afb = value;
            }
            else
            {
                // Path.GetFullPath resolves a relative value against the current working directory
                // and throws on malformed paths.
                this.afb = Path.GetFullPath(value);
            }
        }
    }

    protected override void Save()
    {
        int num = 17;
        // The flag tells FormatFileName to produce a relative form. Save writes FileName, never
        // AbsoluteFileName.
        string FileName = this.FormatFileName(this.FileName, this.afc == LanvoDex.Actions.PdfFilePathType.Relative);
        this.Dictionary.ᜁ(PdfNamedAction.b(string.Empty, num), (sprញ)new sprឍ(FileName));
    }

}
