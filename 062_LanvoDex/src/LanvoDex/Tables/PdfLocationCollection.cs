namespace LanvoDex.Tables
{
    /// <summary>
    /// Event handler for the PdfTable.QueryColumnCount event.
    /// </summary>
    public delegate void QueryColumnCountEventHandler(object sender, QueryColumnCountEventArgs args);	
    /// <summary>
    /// Event handler for the PdfTable.QueryRowCount event.
    /// </summary>
    public delegate void QueryRowCountEventHandler(object sender, QueryRowCountEventArgs args);	
    /// <summary>
    /// Event handler for the PdfTable.QueryNextRow event.
    /// </summary>
    public delegate void QueryNextRowEventHandler(object sender, QueryNextRowEventArgs args);	
    /// <summary>
    /// Event handler for the PdfTable.BeginRowLayout event.
    /// </summary>
    public delegate void BeginRowLayoutEventHandler(object sender, BeginRowLayoutEventArgs args);	
    /// <summary>
    /// Event handler for the PdfTable.BeginCellLayout event.
    /// </summary>
    public delegate void BeginCellLayoutEventHandler(object sender, BeginCellLayoutEventArgs args);	
    /// <summary>
    /// Event handler for the PdfTable.EndRowLayout event.
    /// </summary>
    public delegate void EndRowLayoutEventHandler(object sender, EndRowLayoutEventArgs args);	
    /// <summary>
    /// Event handler for the PdfTable.EndCellLayout event.
    /// </summary>
    public delegate void EndCellLayoutEventHandler(object sender, EndCellLayoutEventArgs args);
}
