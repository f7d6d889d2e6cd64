namespace LanvoDex.Grid
{
	/// <summary>
	/// Specifies PdfHorizontalOverflowType.
	/// </summary>
    public enum PdfHorizontalOverflowType
    {
         /// <summary>
         /// NextPage is 0 and the default.
         /// </summary>
         NextPage,
        LastPage
    }
}
