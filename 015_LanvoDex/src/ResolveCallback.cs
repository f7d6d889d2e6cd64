/// <summary>
/// Delegate mapping a render state to an integer.
/// </summary>
internal delegate int ResolveCallback(RenderState state);
