/// <summary>
/// Six quality levels, 0 through 5, each named by its value.
/// </summary>
internal enum RecordKind : int
{
    Quality0 = 0,

    Quality1 = 1,

    Quality2 = 2,

    Quality3 = 3,

    Quality4 = 4,

    Quality5 = 5
}
