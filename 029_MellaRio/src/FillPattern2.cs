internal enum FillPattern2 : int
{
    Pattern0 = 0,

    Pattern1 = 1,

    Pattern2 = 2
}
