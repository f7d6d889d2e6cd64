/*
 * Keeps its own file name, separate from the name given to the base, and writes FileName under the
 * UF key. Initialize first puts a name object in UF, and Save replaces it with a string of
 * FileName.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;

internal class RawFileSpecification : PdfFileSpecificationBase
{
    private string fileName;

    public RawFileSpecification(String fileName)
        : base(fileName)
    {
        this.fileName = string.Empty;
    }

    public override string GetFileName()
    {
        return fileName;
    }

    /// <summary>
    /// Rejects null and empty names, so any name set here is non-empty.
    /// </summary>
    public override void SetFileName(String value)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        if (value.Length == 0)
            throw new ArgumentException("value");
        if (fileName != value)
        {
            fileName = value;
        }
    }
    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.SetProperty("UF", new NameObject("UF"));
    }
    protected override void Save()
    {
        Dictionary.SetProperty("UF", new PdfString(FileName));
    }
}
