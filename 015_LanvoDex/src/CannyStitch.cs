/// <summary>
/// Callback that receives an x, y position, a DrawContext and a caller-supplied state object.
/// </summary>
internal delegate void DrawCallback(int x, int y, DrawContext context, object state);
