/*
 * Describes a local file by name, storing that name resolved to a full path or kept as given, and
 * writing it into the specification's dictionary under the "F" key on save. The path type fixed in
 * the constructor decides both how the name is stored and the flag passed to FormatFileName.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Security;
using LanvoDex.Objects;
using LanvoDex.Xfa;
using LanvoDex.Collections;

internal class LocalFileSpecification : PdfFileSpecificationBase
{
    private string m_fileName;

    private PdfFilePathType m_pathType;

    public LocalFileSpecification(string fileName, PdfFilePathType pathType)
        : base(fileName)
    {
        // The switch in the setter has no default, so a path type other than Absolute or Relative
        // leaves this empty string in place.
        this.m_fileName = string.Empty;
        // Must be set before FileName, because the setter branches on it.
        this.m_pathType = pathType;
        this.FileName = fileName;
    }

    public override string FileName
    {
        get
        {
            return this.m_fileName; 
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(MessageResourceManager.GetString("ARGUMENT_CANNOT_NULL"));
            else if (value.Length == 0)
                throw new ArgumentException(MessageResourceManager.GetString("ARGUMENTVALUE_CANNOT_EMPTY"));
            switch (this.m_pathType)
            {                    
                case PdfFilePathType.Absolute:
                    {                            
                        // GetFullPath resolves the name against the current working directory, so
                        // "a.pdf" becomes that directory's full path plus "a.pdf".
                        this.m_fileName = Path.GetFullPath(value);
                        break; 
                    }
                case PdfFilePathType.Relative:
                    {
                        this.m_fileName = value;
                        break;
                    }
            }
        }
    }

    protected override void Save()
    {
        // The flag is true only for relative paths.
        bool hasProtocol = this.m_pathType == PdfFilePathType.Relative;
        string name = this.FormatFileName(this.FileName, hasProtocol);           
        this.Dictionary.SetProperty("F", (IPdfPrimitive)new PdfString(name));
    }        
}
