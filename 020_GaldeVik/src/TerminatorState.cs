/*
 * A decoder state that consumes one codeword, records that it ran in terminated, and always hands
 * back mode 1, whatever mode it received.
 */
using System;

internal sealed class TerminatorState : CodecState
{
    internal Boolean terminated;

    public int Process(int[] codewords, ref int position, ref int remaining, ref IntList2 output, int mode)
    {
        position = position + 1;
        remaining = remaining - 1;
        terminated = true;
        return 1;
    }

}
