/// <summary>
///     A report controller without additional behaviour.
/// </summary>
internal class EmptyRecord : ReportController
{
    public EmptyRecord()
    {
    }
}
