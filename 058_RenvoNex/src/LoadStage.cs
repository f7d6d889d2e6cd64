/// <summary>
/// NotStarted is 0, so a new field starts in that state.
/// </summary>
internal enum LoadStage
{
    NotStarted,
    Loading,
    Loaded,
    Failed,
}
