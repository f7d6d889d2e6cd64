/// <summary>
/// Callback reporting a finished batch by its start index, item count, items and sender.
/// </summary>
delegate void BatchCompletedHandler(int start,
 int count,
 ArgumentItem[] items,
 object sender
 );
