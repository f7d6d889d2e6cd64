/*
 * Keeps the file path of a PDF file specification and writes it into the dictionary on Save. The
 * FileName setter branches on pathType: absolute values are resolved with Path.GetFullPath unless
 * their first backslash-separated part passes isurl, and relative values are stored as given. The
 * constructor sets pathType before assigning FileName, and that order must stay because the setter
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LanvoDex.General;
using LanvoDex.Actions;

class PathFileSpecification : PdfFileSpecificationBase
{
    global::System.String fullPath;
    global::LanvoDex.Actions.PdfFilePathType pathType;

    public override System.String FileName
    {
        get
        {
            return this.fullPath;
        }
        set
        {
            // Null and empty values throw before pathType is looked at.
            if (value == null) throw new ArgumentNullException(PdfNamedAction.b("", 17));
            else if (value.Length == 0) throw new ArgumentException(PdfNamedAction.b("", 17));
            else if (this.pathType == PdfFilePathType.Absolute)
            {
                //Absolute path
                string[] sa = value.Split('\\');
                // A value like "dir\file.pdf" splits into two parts, so only its first part "dir"
                // goes to isurl; values with no backslash skip that test.
                if (sa.Length > 1)
                {
                    if (isurl(sa[0]))
                    {
                        this.fullPath = value;
                    }
                    else
                    {
                        this.fullPath = Path.GetFullPath(value);
                    }
                }
                else
                {
                    // GetFullPath resolves a bare name against the current directory; any
                    // exception it throws is caught and leaves the path empty.
                    try
                    {
                        this.fullPath = Path.GetFullPath(value);
                    }
                    catch
                    {
                        this.fullPath = string.Empty;
                    }
                }
            }
            else if (this.pathType == PdfFilePathType.Relative)
            {
                //relative path
                this.fullPath = value;
            }
        }
    }

    public PathFileSpecification(string fileName, PdfFilePathType type)
        : base(fileName)
    {
        this.fullPath = string.Empty;
        this.pathType = type;
        FileName = fileName;
    }

    protected override void Save()
    {
        // Relative paths are formatted with the flag true, absolute ones with false.
        bool linux = this.pathType == PdfFilePathType.Relative ? true : false;
     
        string href = FormatFileName(this.FileName, linux);

        Dictionary.ᜁ(PdfNamedAction.b("", 4), new PdfStringObject(href));
    }
    bool isurl(string url)
    {
        string pattern = PdfNamedAction.b("", 18);
        pattern = pattern + pattern.ToLower() + PdfNamedAction.b("", 18);
        string s = url;
        // Returns false at the first character outside the built set and true otherwise, including
        // for an empty string.
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (pattern.Contains(c.ToString()))
                continue;
            else
                return false;
        }
        return true;
    }
}
