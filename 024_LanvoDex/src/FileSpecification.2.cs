using System;
using System.Collections.Generic;
using System.IO;

    /// <summary>
    /// Represents a file specification that refers to an external file.
    /// </summary>
        internal partial class FileSpecification : LanvoDex.General.PdfFileSpecificationBase
    {           
	    #region Constructor
        /// <summary>
        /// Initializes a new instance of the FileSpecification class.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <param name="filePathType">Type of the file path.</param>
        /// <exception cref="ArgumentNullException">filename</exception>
        /// <exception cref="ArgumentException">filename</exception>
        /// <remarks>With an absolute FilePathType the file name is converted to a full path.</remarks>
        public FileSpecification(String filename, LanvoDex.Actions.PdfFilePathType filePathType)
            :base(filename)
        {
            fullPath = String.Empty;
            pathType = filePathType;
            FileName = filename;
        }
        #endregion

        #region Overriden properties

        /// <summary>
        /// Gets or sets the name of the referenced file.
        /// </summary>
        public override string FileName
        {
            get
            {
                return fullPath;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("adcae2875387baa17b21e72c31d23f1e", 8));
                }
                if (value.Length == 0)
                {
                    throw new ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("adcae2875387baa17b21e72c31d23f1e", 8));
                }
                if (pathType == LanvoDex.Actions.PdfFilePathType.Absolute)
                {
                    fullPath = Path.GetFullPath(value);
                }
                else if (pathType == LanvoDex.Actions.PdfFilePathType.Relative)
                {
                    fullPath = value;
                }
            }
        }
        #endregion

        #region Overriden methods

        /// <summary>
        /// Writes the file name into the specification dictionary.
        /// </summary>
        protected override void Save()
        {
            bool isRelativePath = pathType == LanvoDex.Actions.PdfFilePathType.Relative;
            string saveFileName = FormatFileName(FileName, isRelativePath);            
            Dictionary.dih(LanvoDex.Annotations.Pdf3DActivation.b("6c1197337f1be59d9e580ef995e34fdb", 14), new PdfString(saveFileName));
        }

        #endregion        
     }
