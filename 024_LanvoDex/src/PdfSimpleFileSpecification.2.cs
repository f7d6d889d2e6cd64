/*
 * Describes a file by its plain name. AbsoluteFileName is stored exactly as given, Initialize adds
 * one dictionary entry after base setup, and Save writes FileName into the dictionary.
 */
using System;
using System.Security;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class PdfSimpleFileSpecification : PdfFileSpecificationBase
{
    [SecurityCritical]
    public PdfSimpleFileSpecification(string fileName)
        : base(fileName)
    {
        this.aex = string.Empty;
    }


    public override string AbsoluteFileName
    {
        get
        {
            return this.aex;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 12));
            if (value.Length == 0)
                throw new ArgumentException(PdfNamedAction.b(string.Empty, 12));
            // Assigning a string equal to the current value changes nothing.
            if (this.aex == value)
                return;
            this.aex = value;
        }
    }

    protected override void Initialize()
    {
        int num = 13;
        base.Initialize();
        // The key and the name value come from identical PdfNamedAction.b arguments.
        this.Dictionary.ᜁ(PdfNamedAction.b(string.Empty, num), (sprញ)new sprᝯ(PdfNamedAction.b(string.Empty, num)));
    }

    protected override void Save()
    {
        int num = 15;
        // Writes FileName unformatted, unlike the external specification's Save.
        this.Dictionary.ᜁ(PdfNamedAction.b(string.Empty, num), (sprញ)new sprឍ(this.FileName));
    }
}
