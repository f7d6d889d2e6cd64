/// <summary>
/// Gives access to the PdfObject that a value came from.
/// </summary>
interface IValueHolder
{
  PdfObject Source { get; }
}
