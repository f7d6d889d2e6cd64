using System;
using System.IO;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.Actions;

/// <summary>
/// Represents a file specification given by a relative or absolute file path.
/// </summary>
internal partial class FilePathFileSpecification : PdfFileSpecificationBase
{
    public FilePathFileSpecification( string fileName, PdfFilePathType pathType )
        : base( fileName )
    {
        this.fileName = String.Empty;
        fileType = pathType;
        FileName = fileName;
    }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>The name of the file.</value>
    public override string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            if ( value == null )
                throw new ArgumentNullException( SR.GetString( SR.ArgumentNull, "The value that is" ) );
            if ( value.Length == 0 )
                throw new ArgumentException( SR.GetString( SR.ArgumentEmpty, "The value that is" ) );

            if ( fileType == PdfFilePathType.Absolute )
                fileName = Path.GetFullPath( value );
            else if ( fileType == PdfFilePathType.Relative )
                fileName = value;
        }
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    protected override void Save()
    {
        bool appendFileTypeToName = ( fileType == PdfFilePathType.Relative ) ? true : false; 
        string formatedFileName = FormatFileName( FileName, appendFileTypeToName );
        Dictionary.Insert( PdfName.F, new PdfString( formatedFileName ) );
    }           
}
