/// <summary>
/// Takes a GraphicsContext2 and returns an integer result.
/// </summary>
internal delegate int ItemCallback(GraphicsContext2 context);
