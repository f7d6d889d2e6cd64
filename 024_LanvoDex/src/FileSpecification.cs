/*
 * Holds a file name and a path type for a file specification dictionary, and on save writes the
 * formatted file name under the file string key. Paths given to SetPath are expanded to full paths
 * only for the absolute path type.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.IO;

/// <summary>
/// Represents the file specification dictionaries
/// </summary>
internal class FileSpecification : PdfFileSpecificationBase
{
    #region fields

    private string resolvedPath;
    private PdfFilePathType pathType;

    #endregion

    #region constructors

    public FileSpecification(string fileName, PdfFilePathType pathType)
        : base(fileName)
    {

        // Starts empty, so GetPath returns an empty string until SetPath is called.
        resolvedPath = string.Empty;
        this.pathType = pathType;
        FileName = fileName;
    }


    #endregion

    #region properties

    public override string GetPath()
    {
        return resolvedPath;
    }

    public override void SetPath(string value)
    {
        if (null == value)
        {
            throw new System.ArgumentNullException("value");
        }

        if (value.Length == 0)
        {
            throw new System.ArgumentException("value");
        }

        // GetFullPath resolves against the current directory, so "a.txt" becomes a rooted path;
        // other path types keep the value unchanged.
        if (pathType == PdfFilePathType.Absolute)
        {
            resolvedPath = System.IO.Path.GetFullPath(value);
        }
        else
        {
            resolvedPath = value;
        }
    }

    protected override void Save()
    {
        // Only the relative path type asks FormatFileName for the DOS-name form.
        bool bIsDOSName = (pathType == PdfFilePathType.Relative);
        string fileName = FormatFileName(FileName, bIsDOSName);

        // Only the file name is written here; resolvedPath is not saved.
        Dictionary[PdfDictionary.FileString] = new PdfStringValue(fileName);
    }


    #endregion
}
