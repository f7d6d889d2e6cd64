/*
 * Lock-free read-modify-write operations on a shared int or reference field, built on
 * Interlocked.CompareExchange. The Fetch* methods, DecrementIfPositive and Update share one loop.
 * Each reads the field, computes a new value from that snapshot and tries to swap it in. If
 * another thread changed the field meanwhile, CompareExchange returns the newer value, which
 * becomes the next snapshot, and the loop repeats until a swap succeeds. Every Fetch* method
 * returns the value seen just before its own successful write.
 */
using System.Threading;
using System;
using System.Diagnostics;

[DebuggerStepThrough]
internal static class AtomicOperations
{
    /// <summary>
    /// Callback for Update: gets the current value and the caller's argument, returns the value to
    /// store and passes an extra result out through the out parameter.
    /// </summary>
    internal delegate int AtomicUpdate<T0, T1>(int current, T1 argument, out T0 result);

    public static bool TryCompareExchange(ref int location, int comparand, int value)
    {
        return Interlocked.CompareExchange(ref location, value, comparand) == comparand;
    }

    public static bool TryCompareExchange(ref int location, int comparand, int value, out int original)
    {
        original = Interlocked.CompareExchange(ref location, value, comparand);
        return original == comparand;
    }

    public static bool TryCompareExchange<T0>(ref T0 location, T0 comparand, T0 value) where T0 : class
    {
        // Both sides are cast to object so the check is reference identity, even if T0 defines its
        // own == operator.
        return (object)Interlocked.CompareExchange<T0>(ref location, value, comparand) == (object)comparand;
    }

    public static bool TryCompareExchange<T0>(ref T0 location, T0 comparand, T0 value, out T0 original) where T0 : class
    {
        original = Interlocked.CompareExchange<T0>(ref location, value, comparand);
        return (object)original == (object)comparand;
    }

    public static int FetchAnd(ref int location, int value)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            // On success CompareExchange returns previous and the loop ends; otherwise it returns
            // the value another thread stored, and that value is retried. For example, field
            // 0b1100 and value 0b1010 store 0b1000 and return 0b1100.
            current = Interlocked.CompareExchange(ref location, previous & value, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchOr(ref int location, int value)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref location, previous | value, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchXor(ref int location, int value)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref location, previous ^ value, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchAndMasked(ref int location, int value, int mask)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref location, (previous & mask) & value, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchOrMasked(ref int location, int value, int mask)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            // Bits outside mask are dropped before value is ORed in: previous 0b1111, mask 0b0011,
            // value 0b0100 stores 0b0111.
            current = Interlocked.CompareExchange(ref location, (previous & mask) | value, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchXorMasked(ref int location, int value, int mask)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref location, (previous & mask) ^ value, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchAndNotOr(ref int location, int clearBits, int setBits)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref location, previous & ~clearBits | setBits, previous);
        }
        while (previous != current);
        return current;
    }

    public static bool TestAndSetBit(ref int location, int bit)
    {
        // C# uses only the low five bits of an int shift count, so bit 32 gives the same mask as
        // bit 0.
        int mask = 1 << bit;
        // True when the bit was already set before this call; false means this caller is the one
        // that set it.
        return (FetchOr(ref location, mask) & mask) != 0;
    }

    public static bool TestAndClearBit(ref int location, int bit)
    {
        int mask = 1 << bit;
        return (FetchAnd(ref location, ~mask) & mask) != 0;
    }

    public static bool TestAndToggleBit(ref int location, int bit)
    {
        int mask = 1 << bit;
        return (FetchXor(ref location, mask) & mask) != 0;
    }

    public static int FetchAddMasked(ref int location, int addend, int mask)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref location, (previous & mask) + addend, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchMax(ref int location, int value)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            // Field 3 with value 7 stores 7 and returns 3; field 9 with value 7 leaves 9 and
            // returns 9.
            current = Interlocked.CompareExchange(ref location, Math.Max(previous, value), previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchMin(ref int location, int value)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            current = Interlocked.CompareExchange(ref location, Math.Min(previous, value), previous);
        }
        while (previous != current);
        return current;
    }

    public static int DecrementIfPositive(ref int location)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            // At zero or below, the same value is written back. A returned value above zero tells
            // the caller its decrement took effect.
            current = Interlocked.CompareExchange(ref location, (previous > 0) ? (previous - 1) : previous, previous);
        }
        while (previous != current);
        return current;
    }

    public static int FetchAddModulo(ref int location, int addend, int modulus)
    {
        int current = location;
        int previous;
        do
        {
            previous = current;
            // Field 4, addend 3, modulus 5 stores 2 and returns 4. A modulus of zero throws
            // DivideByZeroException, and a negative sum leaves a negative remainder.
            current = Interlocked.CompareExchange(ref location, (previous + addend) % modulus, previous);
        }
        while (previous != current);
        return current;
    }

    public static T0 Update<T0, T1>(ref int location, T1 argument, AtomicUpdate<T0, T1> update)
    {
        T0 result;
        int current = location;
        int previous;
        do
        {
            previous = current;
            // Under contention update may run several times, so it should depend only on its
            // inputs; result holds the output of the call whose value was actually stored.
            current = Interlocked.CompareExchange(ref location, update(previous, argument, out result), previous);
        }
        while (previous != current);
        return result;
    }
}
