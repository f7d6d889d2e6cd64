/*
 * Two file specification classes set the F entry of the inherited Dictionary. The location variant
 * requires a non-empty location, puts a name object under F in Initialize, and Save then writes
 * the file name there as a string. The wrapper resolves FilePath by its path type: absolute paths
 * are expanded with Path.GetFullPath, while relative paths are stored as given. Its Save writes
 * the formatted file name, DOS-style for relative paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General;

class LocationFileSpecification : PdfFileSpecificationBase
{
    private string location;

    public LocationFileSpecification(string fileName)
        : base(fileName)
    {
        location = string.Empty;
    }

    public override string Location
    {
        get
        {
            return location;
        }
        set
        {
            // Null and empty values are rejected with different exception types, both named from
            // PdfParameterRange.FilePath.
            if (value == null)
                throw new ArgumentNullException(PdfParameterRange.FilePath.ToString());

            if (value.Length == 0)
                throw new ArgumentException(PdfParameterRange.FilePath.ToString());

            if (location != value)
            {
                location = value;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        Dictionary[PdfDictionaryKeys.F] = new NameObject(PdfParameterRange.F.ToString());
    }

    protected override void Save()
    {
        // Overwrites the name object placed under F by Initialize with the plain file name as a
        // string.
        Dictionary[PdfDictionaryKeys.F] = new PdfStringObject(FileName);
    }
}

class PdfFileSpecificationWrapper2 : PdfFileSpecificationBase
{
    private string _filePath;
    private PdfFilePathType _filePathType;

    public PdfFileSpecificationWrapper2(string fileName, PdfFilePathType pathType)
        : base(fileName)
    {
        _filePath = string.Empty;
        _filePathType = pathType;
        FileName = fileName;
    }

    public override string FilePath
    {
        get { return _filePath; }
        set
        {
            string[] names = null;
            if (value == null)
                throw new ArgumentNullException(PdfParameterRange.FilePath.ToString());
            if (value.Length == 0)
                throw new ArgumentException(PdfParameterRange.FilePath.ToString());

            // Relative paths are kept exactly as given, and any other non-absolute type leaves
            // _filePath unchanged once the value has passed validation.
            if (this._filePathType != PdfFilePathType.Absolute)
            {
                if (this._filePathType == PdfFilePathType.Relative)
                    _filePath = value;
                return;
            }

            names = value.Split('\\');
            // For example, "C:\docs\a.pdf" splits into "C:", "docs" and "a.pdf", and only "C:" is
            // tested, so an exception from GetFullPath in this branch reaches the caller.
            if (names.Length > 1)
            {
                if (IsExceptionalFilePath(names[0]))
                {
                    _filePath = value;
                    return;
                }

                _filePath = Path.GetFullPath(value);
                return;
            }

            // A single-segment path falls back to an empty string when GetFullPath throws.
            try
            {
                _filePath = System.IO.Path.GetFullPath(value);
            }
            catch
            {
                _filePath = string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns true only when every character is in the allowed set, so an empty first segment, as
    /// from a leading backslash, counts as exceptional.
    /// </summary>
    private bool IsExceptionalFilePath(string filePath)
    {
        string exceptionalChars = PdfParameterRange.FilePathChars.ToString();
        // Adding the lowercase form lets lowercase versions of the characters match as well.
        exceptionalChars = exceptionalChars + exceptionalChars.ToLower() + PdfParameterRange.FilePathChars.ToString();
        foreach (char eachChar in filePath)
        {
            if (!exceptionalChars.Contains(eachChar.ToString()))
            {
                return false;
            }
        }
        return true;
    }

    protected override void Save()
    {
        bool toDosPath = false;
        string formated = string.Empty;

        // Only relative paths ask FormatFileName for a DOS-style path.
        if (this._filePathType == PdfFilePathType.Relative)
            toDosPath = true;

        formated = this.FormatFileName(this.FileName, toDosPath);
        Dictionary[PdfDictionaryKeys.F] = new PdfStringObject(formated);
    }
}
