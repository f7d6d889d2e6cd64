/*
 * Resolves a file path according to a path type fixed at construction. For absolute
 * specifications, SetPath keeps the input as given when its first backslash-separated segment
 * passes IsDriveName; otherwise it expands the input with Path.GetFullPath. Relative input is
 * stored unchanged. GetPath returns the stored result, which is empty until SetPath succeeds. Save
 * writes FileName under the F key, formatted as relative or absolute by the same path type.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General;
using System.IO;
using LanvoDex.Actions;

internal class PathFileSpecification : PdfFileSpecificationBase
{
    /// <summary>
    /// Holds the result of the last successful SetPath call and is empty before that.
    /// </summary>
    private string resolvedPath;
    private PdfFilePathType pathType;

    public PathFileSpecification(string fileName, PdfFilePathType pathType)
        : base(fileName)
    {
        resolvedPath = string.Empty;
        this.pathType = pathType;
        FileName = fileName;
    }

    public override string GetPath()
    {
        return resolvedPath;
    }

    public override void SetPath(String value)
    {
        String[] parts = null;
        if (value == null)
            throw new ArgumentNullException("value");
        if (value.Length == 0)
            throw new ArgumentException("value");
        if (pathType == PdfFilePathType.Absolute)
        {
            // Splits on backslash only, so "C:\docs\a.pdf" gives three parts and reaches the drive
            // check, while a name with no backslash takes the single-part branch below.
            parts = value.Split(new char[] { '\\' });
            if (parts.Length > 1)
            {
                if (!IsDriveName(parts[0]))
                {
                    resolvedPath = Path.GetFullPath(value);
                    return;
                }
                resolvedPath = value;
                return;
            }
            // Only this single-part branch catches GetFullPath failures and leaves an empty path;
            // the multi-part branch lets them propagate to the caller.
            try
            {
                resolvedPath = Path.GetFullPath(value);
            }
            catch
            {
                resolvedPath = string.Empty;
            }
            return;
        }
        // Any other path type leaves the previously resolved path untouched.
        if (pathType == PdfFilePathType.Relative)
        {
            resolvedPath = value;
        }
    }

    private bool IsDriveName(string path)
    {
        string letter = "A";
        letter = letter + letter.ToLower() + "A";
        foreach (char i in path)
        {
            if (!letter.Contains(i.ToString()))
            {
                return false;
            }
        }
        return true;
    }
    protected override void Save()
    {
        bool isRelative = pathType == PdfFilePathType.Relative;
        String spath = FormatFileName(FileName, isRelative);
        Dictionary.SetProperty("F", new PdfString(spath));
    }
}
