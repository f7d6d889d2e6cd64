/// <summary>
/// Callback that receives the sending object and a ResourceEventArgs, and returns nothing.
/// </summary>
internal delegate void ChangeHandler(object sender, ResourceEventArgs e);
