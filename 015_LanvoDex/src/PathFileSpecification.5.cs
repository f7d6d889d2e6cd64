/*
 * Describes an external file by its name and a path type, Absolute or Relative, and writes the
 * formatted name under the F key when saved. The FilePath setter rejects null or empty input and,
 * for Absolute, resolves the value with Path.GetFullPath. Save passes true to FormatFileName only
 * for Relative.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General;
using System.IO;

internal class PathFileSpecification : PdfFileSpecificationBase
{

    #region Fields

    private string filePath;
    private PdfFilePathType pathType;

    #endregion

    #region Constructors

    public PathFileSpecification(string fileName, PdfFilePathType type)
        : base(fileName)
    {
        // Starts empty, and the constructor never sets it, so FilePath reads as empty until its
        // setter is called.
        filePath = string.Empty;
        pathType = type;
        FileName = fileName;
    }

    #endregion

    #region Properties

    public override string FilePath
    {
        get
        {
            return filePath;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (value.Length == 0)
            {
                throw new ArgumentException("The argument can not be empty");
            }
            // A path type other than Absolute or Relative passes the checks but leaves filePath
            // unchanged.
            if (pathType == PdfFilePathType.Absolute)
            {
                filePath = System.IO.Path.GetFullPath(value);
            }
            else if (pathType == PdfFilePathType.Relative)
            {
                filePath = value;
            }
        }
    }

    #endregion

    #region Methods

    protected override void Save()
    {
        bool fileType =false;
        switch (pathType)
        {
            case PdfFilePathType.Absolute:
                fileType = false;
                break;
            case PdfFilePathType.Relative:
                fileType = true;
                break;
            default:
                break;
        }
        string fileName = FormatFileName(FileName, fileType);
        Dictionary[Keys.F] = new FileEntry(fileName);
    }

    #endregion


}
