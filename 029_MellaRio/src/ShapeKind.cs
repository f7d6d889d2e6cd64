/// <summary>
/// Six shape kinds numbered 0 through 5 as int values.
/// </summary>
internal enum ShapeKind : int
{
    Shape0 = 0,

    Shape1 = 1,

    Shape2 = 2,

    Shape3 = 3,

    Shape4 = 4,

    Shape5 = 5
}
