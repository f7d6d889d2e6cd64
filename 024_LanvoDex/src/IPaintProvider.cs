/// <summary>
/// Single-method contract that returns an IPaint built from an spr1039 source.
/// </summary>
internal interface IPaintProvider {
    IPaint GetPaint(spr1039 source);
}
