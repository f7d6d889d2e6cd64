/*
 * Holds a file path for a PDF file specification and writes it into the dictionary's UF entry on
 * Save. Depending on the path type, the path is either expanded to a full path or kept as given.
 * The constructor stores the path type before assigning FileName, because the setter reads it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General;
using System.IO;

internal class PathFileSpecification : PdfFileSpecificationBase
{
    private string resolvedPath;
    private PdfFilePathType pathType;

    #region Constructors

    public PathFileSpecification(string name, PdfFilePathType pathType)
        : base(name)
    {
        this.resolvedPath = string.Empty;
        this.pathType = pathType;
        this.FileName = name;

    }

    #endregion

    #region Properties
    public override string FileName
    {
        get
        {
            return this.resolvedPath;
        }
        set
        {
            // A null value throws ArgumentNullException, and an empty string throws
            // ArgumentException.
            if (value == null)
            {
                throw new System.ArgumentNullException();
            }
            else
                if (value == null || value.Length == 0)
                {
                    throw new System.ArgumentException();
                }

            // Absolute paths are resolved against the current working directory. Any path type
            // other than Absolute or Relative leaves the stored path unchanged.
            if (this.pathType == PdfFilePathType.Absolute)
            {
                this.resolvedPath = Path.GetFullPath(value);
            }
            else if (this.pathType == PdfFilePathType.Relative)
            {
                this.resolvedPath = value;
            }
        }
    }
    #endregion

    #region Save

    protected override void Save()
    {
        // Only relative paths set the flag passed to FormatFileName.
        bool decript = this.pathType == PdfFilePathType.Relative;
        string name = FormatFileName(FileName, decript);
        this.Dictionary.SetProperty(PdfDictionaryProperties.UF, new PdfFileSpecString(name));


    }
    #endregion
}
