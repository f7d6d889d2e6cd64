/// <summary>
/// Builds an ExtendedFormat record, passing its factory and parent straight to the base
/// constructor.
/// </summary>
internal class RecordWrapper : ExtendedFormat
{
    #region Constructor

    internal RecordWrapper(SpreadsheetFactory factory, object parent)
        : base(factory, parent)
    {
    }

    #endregion
}
