internal class ReservedCodes
{
    internal const uint ReservedCodeMinus4 = 4294967292u;

    internal const uint ReservedCodeMinus3 = 4294967293u;

    internal const uint ReservedCodeMinus2 = 4294967294u;

    internal const uint ReservedCodeMinus1 = 4294967295u;
}
