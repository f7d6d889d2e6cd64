/// <summary>
/// Implements CodecState matching that ignores all its arguments and always returns 1.
/// </summary>
internal class AcceptingPatternMatcher : CodecState
{
    public int Match(int[] codewords, ref int index, ref int length, ref IntList2 values, int mode)
    {
        return 1;
    }
}
