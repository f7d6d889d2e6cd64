/*
 * Holds a local file path and stores it either as a full path or exactly as given, depending on
 * the path type. On save, it formats the path and passes it, wrapped in a PdfString, to the
 * inherited Dictionary.
 */
using System;
using System.IO;
using LanvoDex.Actions;

namespace LanvoDex.General
{
    internal class LocalFileSpecification : PdfFileSpecificationBase
    {
		#region Constructors (1) 

        public LocalFileSpecification(string fileName, PdfFilePathType filePathType)
			: base(fileName)
		{
			this.fileName = string.Empty;
			// The path type must be set before the FileName setter runs, because the setter
			// branches on it.
			this.filePathType = filePathType;
			FileName = fileName;
		}

		#endregion Constructors 

		#region Properties (1) 
        
        public override string FileName
		{
			get { return fileName; }
			set
			{
				// Null or empty names throw; with any other path type, fileName stays as it was.
				if (value == null)
				{
					throw new ArgumentNullException(PdfResetAction.b("", 14));
				}
				if (value.Length == 0)
				{
					throw new ArgumentException(PdfResetAction.b("", 14));
				}
				if (filePathType == PdfFilePathType.Absolute)
				{
					// GetFullPath resolves the name against the current directory, so a bare name
					// gains that directory's prefix.
					fileName = Path.GetFullPath(value);
				}
				else if (filePathType == PdfFilePathType.Relative)
				{
					fileName = value;
				}
			}
        }

		#endregion Properties 

		#region Methods (1) 

        // Protected Methods (1) 
        
        protected override void Save()
		{
			bool isRelative = filePathType == PdfFilePathType.Relative;
			string formattedFileName = FormatFileName(FileName, isRelative);
			Dictionary.ᜁ(PdfResetAction.b("", 7), new PdfString(formattedFileName));
		}

		#endregion Methods 
    }
}
