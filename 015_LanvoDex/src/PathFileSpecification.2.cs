/*
 * Stores a file path for a PDF file specification and writes it under the F key on save. The
 * FileName setter rejects null and empty values. For Absolute paths it resolves the value with
 * Path.GetFullPath, and for Relative paths it stores the value unchanged. Save formats the stored
 * path, allowing OS-specific characters only for relative paths.
 */
using System;
using System.IO;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class PathFileSpecification : PdfFileSpecificationBase
{
    public PathFileSpecification(string fileName, PdfFilePathType filePathType)
        : base(fileName)
    {
        // Starts out empty, and stays empty if the path type matches neither branch of the setter.
        m_filePath = String.Empty;
        // Must be stored before FileName is assigned, because the setter branches on it.
        this.m_filePathType = filePathType;
        this.FileName = fileName;
    }

    public override string FileName
    {
        get
        {
            return m_filePath;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("The value is null.");
            }
            else if (value == string.Empty)
            {
                throw new ArgumentException("Parameter can not be empty string.");
            }
            else if (m_filePathType == PdfFilePathType.Absolute)
            {
                m_filePath = Path.GetFullPath(value);
            }
            else if (m_filePathType == PdfFilePathType.Relative)
            {
                m_filePath = value;
            }
        }
    }

    protected override void Save()
    {
        bool allowOSSpecificCharacters = m_filePathType == PdfFilePathType.Relative;
        string resultFileName = FormatFileName(FileName, allowOSSpecificCharacters);
        PdfString pdfName = new PdfString(resultFileName);
        this.Dictionary.SetName(PdfDictionary.DictionaryProperties.F, pdfName);
    }
}
