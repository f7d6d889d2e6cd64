/// <summary>
/// Command with Begin taking a point, plus separate Commit and Cancel steps.
/// </summary>
internal interface IStatefulCommand
{
    void Begin(IPoint point);
    void Commit();
    void Cancel();
}
