internal enum AlignmentKind2 : int
{
    Fit0 = 0,

    Fit1 = 1,

    Fit4 = 4,

    Fit7 = 7,

    Fit3 = 3,

    Fit2 = 2
}
