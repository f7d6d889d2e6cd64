/// <summary>
/// Passes a sheet handle, converted to ApplicationImplementation, and its owner to CellFormat11.
/// </summary>
internal class ForwardingContext
    : CellFormat11
{
    #region Constructors

    internal ForwardingContext( NativeHandle sheet, object owner )
        : base( (ApplicationImplementation)sheet, owner )
    {
    }

    #endregion
}
