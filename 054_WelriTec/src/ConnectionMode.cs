/*
 * Represents a border connection mode as one of four shared instances, plain, continuous and two
 * mirrored forms, built once in the static constructor through the private constructor. Plain and
 * continuous can be tested or swapped directly, while a mirrored form is replaced by ResolveFrom
 * with a mode looked up from a SortedObjectCollection.
 */
using System;

internal class ConnectionMode
{
    private const int PlainValue = 0;

    private const int ContinuousValue = 1;

    private const int MirroredValue = 128;

    /// <summary>
    /// MirroredContinuousValue is MirroredValue plus ContinuousValue.
    /// </summary>
    private const int MirroredContinuousValue = 129;

    private readonly int value;

    internal static readonly ConnectionMode Plain2;

    internal static readonly ConnectionMode Continuous2;

    internal static readonly ConnectionMode Mirrored2;

    internal static readonly ConnectionMode MirroredContinuous2;

    private ConnectionMode(int A_0)
    {
        value = A_0;
    }

    internal static ConnectionMode FromFlag(bool A_0)
    {
        if (!A_0)
        {
            return Plain2;
        }
        return Continuous2;
    }

    internal int Value
    {
        get
        {
            return value;
        }
    }

    /// <summary>
    /// Only the two unmirrored modes convert; a mirrored mode throws InvalidOperationException, so
    /// resolve it first.
    /// </summary>
    internal bool IsContinuous()
    {
        switch (value)
        {
            case PlainValue:
                return false;
            case ContinuousValue:
                return true;
            default:
                throw new InvalidOperationException("Cannot be converted.");
        }
    }

    /// <summary>
    /// Swaps plain and continuous; mirrored modes throw instead of swapping.
    /// </summary>
    internal ConnectionMode Mirror()
    {
        switch (value)
        {
            case PlainValue:
                return Continuous2;
            case ContinuousValue:
                return Plain2;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Unmirrored modes return themselves; mirrored ones fetch the entry at A_1 from A_0, used as
    /// is for Mirrored2 and swapped for MirroredContinuous2, so MirroredContinuous2 against a
    /// stored Plain2 gives Continuous2. A stored entry that is itself mirrored makes the Mirror
    /// call throw.
    /// </summary>
    internal ConnectionMode ResolveFrom(SortedObjectCollection A_0, int A_1)
    {
        switch (value)
        {
            case PlainValue:
            case ContinuousValue:
                return this;
            case MirroredValue:
                return (ConnectionMode)A_0.GetValueOrDefault(A_1);
            case MirroredContinuousValue:
                return ((ConnectionMode)A_0.GetValueOrDefault(A_1)).Mirror();
            default:
                throw new InvalidOperationException();
        }
    }

    static ConnectionMode()
    {
        Plain2 = new ConnectionMode(PlainValue);
        Continuous2 = new ConnectionMode(ContinuousValue);
        Mirrored2 = new ConnectionMode(MirroredValue);
        MirroredContinuous2 = new ConnectionMode(MirroredContinuousValue);
    }
}
