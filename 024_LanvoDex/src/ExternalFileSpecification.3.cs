/*
 * Describes a file that a PDF file specification refers to by name. Initialize adds one
 * name-valued entry to the dictionary after the base setup, and Save writes the current FileName
 * into the dictionary as a PDF string. The constructor leaves the stored name empty, so a name
 * must be assigned before Save writes anything useful.
 */
using System;
using LanvoDex.Annotations;
using LanvoDex.General;

internal class ExternalFileSpecification : PdfFileSpecificationBase
{
    #region Constructors

    /// <summary>
    /// Creates a new File specification.
    /// </summary>
    /// <param name="fileName">FileName value.</param>
    public ExternalFileSpecification ( string fileName )
        : base ( fileName )
    {
        m_fileName = string.Empty;
    }

    #endregion

    #region Methods

    protected override void Initialize ( )
    {
        base.Initialize ( );
        // The base setup runs first, so this entry is added to whatever dictionary the base has
        // already prepared.
        this.Dictionary.Set ( Pdf3DActivation.b ( "洲汬渰䭓慐敨慐獴桷" , 10 ) , new DestinationName ( Pdf3DActivation.b ( "洲汬渰䭓汕" , 10 ) ) );
    }

    protected override void Save ( )
    {
        // Save writes whatever FileName holds when it is called, so a later change to FileName
        // only reaches the dictionary on the next Save.
        this.Dictionary.Set ( Pdf3DActivation.b ( "洲汬渰䭓汕" , 7 ) , new PdfString ( this.FileName ) );
    }

    #endregion

    #region Properties

    public override string FileName
    {
        get
        {
            return m_fileName;
        }
        set
        {
            // Null and empty names are both rejected, so once a name has been assigned it is never
            // blank.
            if ( value == null )
                throw new ArgumentNullException ( Pdf3DActivation.b ( "洲汬渰䭓汕" , 15 ) );
            else if ( value.Length == 0 )
                throw new ArgumentException ( Pdf3DActivation.b ( "洲汬渰䭓汕" , 15 ) );

            if ( m_fileName != value )
                m_fileName = value;
        }
    }

    #endregion

    private string m_fileName;
}
