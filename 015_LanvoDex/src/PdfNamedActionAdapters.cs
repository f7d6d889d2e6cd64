/*
 * Two file specifications write the F entry of their PDF dictionary. SpecificationFileName stores
 * a plain non-empty file name and saves it as a string. ResolvedFileSpecification keeps a path
 * type. That type decides how a resolved path is stored and whether the saved name is formatted
 * for form submission. Save overwrites whatever F held before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;
partial class SpecificationFileName : PdfFileSpecificationBase
{
    public SpecificationFileName(string path) : base(path)
    {
        // The name starts empty, and Save writes that empty string if no name has been assigned.
        this.fileName = string.Empty;
    }
    public override string FileName
    {
        get
        {
            return this.fileName;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            // An empty name is rejected here, so after any assignment the name has at least one
            // character.
            if (value.Length == 0)
                throw new ArgumentException("value");
            else
                this.fileName = value;
        }
    }
    protected override void Initialize()
    {
        base.Initialize();
        // Initialize puts a name object under F first, and Save later replaces that entry with a
        // string.
        this.Dictionary.SetProperty(Consts.F, new PdfNameObject(Consts.F));
    }
    protected override void Save()
    {
        this.Dictionary.SetProperty(Consts.F, new PdfStringValue(FileName));
    }
}
partial class ResolvedFileSpecification : PdfFileSpecificationBase
{
    public ResolvedFileSpecification(string fileName, PdfFilePathType filePathType)
        : base(fileName)
    {
        this.filePath = string.Empty;
        this.filePathType = filePathType;
        this.FileName = fileName;
    }
    public override string ResolvedPath
    {
        get
        {
            return this.filePath;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length == 0)
                throw new ArgumentException("value");
            // Absolute paths are expanded against the current directory. Relative paths are kept
            // as given. For any other path type the value is ignored and the old path stays.
            if (this.filePathType == PdfFilePathType.Absolute)
                this.filePath = Path.GetFullPath(value);
            else if (this.filePathType == PdfFilePathType.Relative)
                this.filePath = value;
        }
    }
    protected override void Save()
    {
        bool forSubmitForm;
        switch (this.filePathType)
        {
            case PdfFilePathType.Absolute:
                forSubmitForm = false;
                break;
            // Only Relative sets the flag to true; Absolute and any other value pass false to
            // FormatFileName.
            case PdfFilePathType.Relative:
                forSubmitForm = true;
                break;
            default:
                forSubmitForm = false;
                break;
        }
        string file = FormatFileName(this.FileName, forSubmitForm);
        this.Dictionary.SetProperty(Consts.F, new PdfStringValue(file));
    }
}
