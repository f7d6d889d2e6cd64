/// <summary>
/// Four stroke kinds valued 0 through 3 as int.
/// </summary>
internal enum StrokeKind : int
{
    Stroke0 = 0,

    Stroke1 = 1,

    Stroke2 = 2,

    Stroke3 = 3
}
