/// <summary>
/// Reports progress as current out of total, along with caller-supplied state.
/// </summary>
internal delegate void ProgressChangedHandler(int current, int total, object state);
