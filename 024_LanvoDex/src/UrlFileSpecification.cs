/*
 * Holds a file name string for a PDF file specification: Initialize adds an
 * EmbeddedFileSpecificationEntry to the dictionary, and Save writes FileName into it as a
 * PdfStringObject.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex.Actions;

class UrlFileSpecification : PdfFileSpecificationBase
{
    global::System.String filePath;

    public override System.String FileName
    {
        get
        {
            return this.filePath;
        }
        set
        {
            if (value == null) throw new ArgumentNullException(PdfNamedAction.b("",18));
            else if (value.Length == 0) throw new ArgumentException(PdfNamedAction.b("", 18));
            else if (this.filePath != value)
            {
                this.filePath = value;
            }
        }
    }

    public UrlFileSpecification(string fileName)
        : base(fileName) 
    {
        // The path starts empty, so Save writes an empty string unless FileName is assigned after
        // construction.
        this.filePath = string.Empty;
    }

    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.ᜁ(PdfNamedAction.b("", 14), new EmbeddedFileSpecificationEntry(PdfNamedAction.b("", 14)));
    }

    protected override void Save()
    {
        Dictionary.ᜁ(PdfNamedAction.b("", 14), new PdfStringObject(this.FileName));
    }
}
