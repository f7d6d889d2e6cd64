internal enum FillKind : int
{
    Phase0 = 0,

    Phase1 = 1,

    Phase2 = 2,

    Phase3 = 3,

    Phase4 = 4,

    Phase5 = 5
}
