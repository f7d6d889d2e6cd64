using System.Collections;
using System.Xml.Serialization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// This class represents a table row with its cells and row format.
/// </summary>
internal class TableRow2 : System.Collections.ArrayList
{
    #region   Private manageVars
    private RowFormat m_rowFormat;
    private int m_columnCount;
    private string m_rowName;
    #endregion

    #region   Constructor
    /// <summary>
    /// Constructor. Creates new instance of <see cref="TableRow2"/> class.
    /// </summary>
    internal TableRow2()
    {
        this.m_rowFormat = new RowFormat();
        this.m_columnCount = 1;
    }
    #endregion

    #region   Public Properties
    /// <summary>
    /// Gets or sets the <see cref="OpenDocumentCellFormat"/> at the specified index.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public new OpenDocumentCellFormat this[int index]
    {
        get
        {
            return (OpenDocumentCellFormat)(base[index]);
        }
        set
        {
            base[index] = value;
        }
    }
    /// <summary>
    /// Gets or sets the row format.
    /// </summary>
    /// <value>The row format.</value>
    internal RowFormat Format
    {
        get
        {
            return this.m_rowFormat;
        }
        set
        {
            this.m_rowFormat = (RowFormat)value;
        }
    }
    /// <summary>
    /// Gets or sets the open column number.
    /// </summary>
    /// <value>The open column number.</value>
    internal int OpenColumnNumber
    {
        get
        {
            return this.m_columnCount;
        }
        set
        {
            this.m_columnCount = value;
        }
    }
    /// <summary>
    /// Gets or sets the style name of the row.
    /// </summary>
    /// <value>The style name of the row.</value>
    internal string StyleName
    {
        get
        {
            return this.m_rowName;
        }
        set
        {
            this.m_rowName = value;
        }
    }
    #endregion
}
