/// <summary>
/// Four anchor item kinds, int values 0 through 3.
/// </summary>
internal enum AnchorKind : int
{
    ItemKind0 = 0,

    ItemKind1 = 1,

    ItemKind2 = 2,

    ItemKind3 = 3
}
