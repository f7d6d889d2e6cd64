using System;
using LanvoDex;
using LanvoDex.General;

internal partial class UrlFileSpecification : PdfFileSpecificationBase
{
    public UrlFileSpecification( string fileName )
        : base( fileName )
    {
        this.fileName = String.Empty;
    }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>The name of the file.</value>
    public override string FileName
    {
        get { return fileName; }
        set
        {
            if ( value == null )
                throw new ArgumentNullException( SR.GetString( SR.ArgumentNull, "The value that is" ) );
            if ( value.Length == 0 )
                throw new ArgumentException( SR.GetString( SR.ArgumentNull, "The value that is" ) );

            if ( fileName != value )
                fileName = value;
        }
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        Dictionary.Insert( PdfName.N, new PdfName( "D" ) );
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    protected override void Save()
    {
        Dictionary.Insert( PdfName.F, new PdfString( FileName ) );
    }    	
}
