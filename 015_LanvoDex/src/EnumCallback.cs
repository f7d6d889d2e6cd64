/// <summary>
/// Delegate taking a render state, an unsigned value and an accumulator, returning int.
/// </summary>
internal delegate int EnumCallback(RenderState state, uint value, Accumulator2D accumulator);
