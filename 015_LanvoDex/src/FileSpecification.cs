/*
 * Holds a file location that starts empty and fills the inherited Dictionary's "F" key. Initialize
 * puts a NameObject there, and Save replaces it with FileName as a PdfStringValue.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;

internal class FileSpecification:PdfFileSpecificationBase
{
    public FileSpecification(string A_0):base(A_0)
    {
        currentFileName = string.Empty;
    }
    public override string FileLocation()
    {
        return currentFileName;
    }
    public override void SetFileLocation(string A_0)
    {
        // A null value is rejected before an empty one, so only a non-empty string can replace the
        // empty starting location.
        if (A_0 == null)
            throw new ArgumentNullException("value");
        if (A_0.Length == 0)
            throw new ArgumentException("value");
        if (currentFileName != A_0)
        {
            currentFileName = A_0;
        }
    }
    protected override void Initialize()
    {
        // Base initialization runs first, and only then is the "F" entry added.
        base.Initialize();
        Dictionary.ᜁ("F", new NameObject("F"));
    }
    protected override void Save()
    {
        // The value written here comes from FileName, not from FileLocation().
        Dictionary.ᜁ("F", new PdfStringValue(FileName));
    }
}
