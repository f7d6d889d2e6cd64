/// <summary>
/// Callback that receives a single string value.
/// </summary>
internal delegate void StringCallback(string value);
