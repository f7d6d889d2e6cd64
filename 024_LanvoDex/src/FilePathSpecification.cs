/*
 * Describes a file by path for a PDF file specification and keeps the chosen PdfFilePathType. The
 * FullPath setter stores relative paths unchanged. It expands other paths with Path.GetFullPath
 * unless their first backslash-separated segment passes IsDriveName. Save formats FileName,
 * treating it as Unicode only for relative paths, and writes it into the dictionary as a
 * PdfString.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General;

internal class FilePathSpecification : PdfFileSpecificationBase
{
    private string fullPath;

    private PdfFilePathType pathType;

    public FilePathSpecification(string filename, PdfFilePathType pathType)
        : base(filename)
    {
        fullPath = string.Empty;
        this.pathType = pathType;
        FileName = filename;
    }

    override public string FullPath
    {
        get { return fullPath; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("76224", 9));
            else if (value.Length == 0)
                throw new ArgumentException(PdfNamedAction.b("76298", 9));
            else if (pathType == PdfFilePathType.Relative)
                this.fullPath = value;
            else
            {
                // For example, "C:\docs\a.pdf" splits into three segments, so IsDriveName on its
                // first segment "C:" decides whether the value is kept as given or expanded.
                string[] s = value.Split('\\');
                if (s.Length > 1)
                {
                    if (IsDriveName(s[0]))
                        this.fullPath = value;
                    else
                        this.fullPath = System.IO.Path.GetFullPath(value);
                }
                else
                {
                    // A value without backslashes is resolved by GetFullPath, and any exception it
                    // throws leaves FullPath empty instead of propagating.
                    try
                    {
                        this.fullPath = System.IO.Path.GetFullPath(value);
                    }
                    catch
                    {
                        this.fullPath = string.Empty;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when every character of path is in the set. An empty segment also returns true,
    /// so "\\server\share", whose first segment is empty, is stored unchanged.
    /// </summary>
    private bool IsDriveName(string path)
    {
        string chars = PdfNamedAction.b("11981", 5);
        // The lookup set joins the returned string, its lowercase form and the same string once
        // more.
        chars += chars.ToLower() + PdfNamedAction.b("11981", 5);
        foreach (char c in path)
        {
            if (chars.Contains(c.ToString()))
                continue;
            return false;
        }
        return true;
    }

    protected override void Save()
    {
        // Relative paths are formatted as Unicode file names, and other path types are not.
        bool isUnicodeFilename = (pathType == PdfFilePathType.Relative);
        string text = FormatFileName(this.FileName, isUnicodeFilename);
        Dictionary.SetProperty(PdfNamedAction.b("76327", 10), new PdfString(text));
    }
}
