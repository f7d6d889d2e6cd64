/// <summary>
/// Four anchor points with int values 0 through 3.
/// </summary>
internal enum AnchorPoint : int
{
    Anchor0 = 0,

    Anchor1 = 1,

    Anchor2 = 2,

    Anchor3 = 3
}
