/// <summary>
/// Delegate taking an accumulator and caller state, returning an integer.
/// </summary>
internal delegate int FilterCallback(Accumulator2D accumulator, object state);
