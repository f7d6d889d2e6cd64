/*
 * Turns lists of integers into bar and space width patterns and back: pair sums are rebuilt into
 * width lists, and a combinatorial ranking maps between an integer value and a width sequence with
 * a fixed module total, element count and maximum width. CountPaths gives the rank of a given
 * width sequence, and BuildSequence is its inverse. Both use Combinations, and every builder
 * passes its 100-slot buffer through TrimAndReverse. Subclasses supply the region, size, sample
 * formatting and validity checks.
 */
using System;
using System.Drawing;

internal abstract class BarcodeEncoderBase
{
    internal abstract EncodingMode GetRegion();

    internal abstract int Size();

    internal abstract string FormatSamples(IntegerList A_0);

    internal abstract bool IsValid();

    /// <summary>
    /// Example: a Size of 6 gives 13.
    /// </summary>
    internal virtual int Length()
    {
        return Size() * 2 + 1;
    }

    internal virtual int Offset()
    {
        return 0;
    }

    /// <summary>
    /// Checks whether both sizes leave room for the offset, measured in modules.
    /// </summary>
    protected internal virtual bool CanPlace(int width, int height, int moduleWidth)
    {
        if (Offset() <= 0)
        {
            return true;
        }

        if (width < Offset() * moduleWidth)
        {
            return false;
        }

        return height >= Offset() * moduleWidth;
    }

    /// <summary>
    /// The default returns the input unchanged; subclasses may override it.
    /// </summary>
    internal virtual string Canonicalize(string A_0)
    {
        return A_0;
    }

    /// <summary>
    /// When the common divisor is 1, the same list instance is returned, not a new list.
    /// </summary>
    internal IntegerList ComputeQuotients(IntegerList A_0)
    {
        int divisor = A_0.CommonDivisor();
        if (divisor == 1)
        {
            return A_0;
        }

        IntegerList quotients = new IntegerList();
        foreach (int num in A_0)
        {
            quotients.Add(num / divisor);
        }

        return quotients;
    }

    /// <summary>
    /// Rebuilds widths from adjacent-pair sums, seeding element 0 as 1; the last element takes A_1
    /// minus the rest. Example: sums [4,5], A_1 10, A_2 2 give 1,3,2,4; the smallest odd-slot width
    /// is 3, so the shift makes them 3,1,4,2, which has the same sums and total. A_2 must be at
    /// most 50 so index 2*A_2-1 fits.
    /// </summary>
    internal IntegerList ReconstructBackward(IntegerList A_0, int A_1, int A_2)
    {
        int[] widths = new int[100];
        int smallest = 10;
        widths[0] = 1;
        int total = widths[0];
        int lastIndex = A_2 * 2 - 1;

        for (int index = 1; index < A_2 * 2 - 2; index += 2)
        {
            widths[index] = A_0.ValueAt(index - 1) - widths[index - 1];
            widths[index + 1] = A_0.ValueAt(index) - widths[index];
            total += widths[index] + widths[index + 1];
            if (widths[index] < smallest)
            {
                smallest = widths[index];
            }
        }

        widths[lastIndex] = A_1 - total;
        if (widths[lastIndex] < smallest)
        {
            smallest = widths[lastIndex];
        }

        // Even slots grow and odd slots shrink by the same amount, so each pair sum holds and the
        // narrowest odd-slot element becomes 1.
        if (smallest > 1)
        {
            for (int index = 0; index < A_2 * 2; index += 2)
            {
                widths[index] += smallest - 1;
                widths[index + 1] -= smallest - 1;
            }
        }

        return TrimAndReverse(widths);
    }

    /// <summary>
    /// Same rebuild, but seeded with 8. The minimum is taken over even slots only, and the last
    /// element is left out. Example: sums [10,9], A_1 20, A_2 2 give 8,2,7,3; the minimum is 7, so
    /// the shift makes them 2,8,1,9.
    /// </summary>
    internal IntegerList ReconstructForward(IntegerList A_0, int A_1, int A_2)
    {
        int[] widths = new int[100];
        int smallest = 8;
        widths[0] = 8;
        int total = widths[0];

        for (int index = 1; index < A_2 * 2 - 2; index += 2)
        {
            widths[index] = A_0.ValueAt(index - 1) - widths[index - 1];
            widths[index + 1] = A_0.ValueAt(index) - widths[index];
            total += widths[index] + widths[index + 1];
            if (widths[index + 1] < smallest)
            {
                smallest = widths[index + 1];
            }
        }

        widths[A_2 * 2 - 1] = A_1 - total;

        if (smallest > 1)
        {
            for (int index = 0; index < A_2 * 2; index += 2)
            {
                widths[index] -= smallest - 1;
                widths[index + 1] += smallest - 1;
            }
        }

        return TrimAndReverse(widths);
    }

    /// <summary>
    /// Ranks the width sequence A_0 of A_1 elements. For each element but the last, it adds the
    /// number of valid completions whose element at that position is narrower. Example: [2,1] with
    /// a large A_2 ranks 1 and [1,2] ranks 0.
    /// </summary>
    internal int CountPaths(int[] A_0, int A_1, int A_2, int A_3)
    {
        int value = 0;
        int narrowMask = 0;
        int remaining = 0;

        for (int index = 0; index < A_1; index++)
        {
            remaining += A_0[index];
        }

        for (int bar = 0; bar < A_1 - 1; bar++)
        {
            int elementWidth = 1;
            // The bit for this element stays set only while its width is 1. A zero mask therefore
            // means no element so far is narrow.
            narrowMask |= 1 << bar;

            while (elementWidth < A_0[bar])
            {
                int subValue = Combinations(remaining - elementWidth - 1, A_1 - bar - 2);

                // When A_3 is 0, this subtracts the completions that would still contain no
                // element of width one.
                if (A_3 == 0 && narrowMask == 0
                    && remaining - elementWidth - (A_1 - bar - 1) >= A_1 - bar - 1)
                {
                    subValue -= Combinations(remaining - elementWidth - (A_1 - bar), A_1 - bar - 2);
                }

                // Tallies the completions whose widest remaining element exceeds A_2, weighted by
                // the remaining element count. With a single element left, only one such case can
                // occur.
                if (A_1 - bar - 1 > 1)
                {
                    int excess = 0;
                    int widest = remaining - elementWidth - (A_1 - bar - 2);
                    while (widest > A_2)
                    {
                        excess += Combinations(remaining - elementWidth - widest - 1, A_1 - bar - 3);
                        widest--;
                    }

                    subValue -= excess * (A_1 - bar - 1);
                }
                else if (remaining - elementWidth > A_2)
                {
                    subValue--;
                }

                value += subValue;
                elementWidth++;
                narrowMask &= ~(1 << bar);
            }

            remaining -= elementWidth;
        }

        return value;
    }

    /// <summary>
    /// Inverse of CountPaths. At each position it widens the element, subtracting completion counts
    /// from A_0 until A_0 goes negative. It then restores the last count, and the final element
    /// takes the leftover modules. Example: value 1, 3 modules, 2 elements gives [2,1].
    /// </summary>
    internal IntegerList BuildSequence(int A_0, int A_1, int A_2, int A_3, int A_4)
    {
        int[] widths = new int[100];
        int narrowMask = 0;
        int bar = 0;

        while (bar < A_2 - 1)
        {
            int elementWidth = 1;
            int subValue;
            narrowMask |= 1 << bar;

            while (true)
            {
                subValue = Combinations(A_1 - elementWidth - 1, A_2 - bar - 2);

                if (A_4 == 0 && narrowMask == 0
                    && A_1 - elementWidth - (A_2 - bar - 1) >= A_2 - bar - 1)
                {
                    subValue -= Combinations(A_1 - elementWidth - (A_2 - bar), A_2 - bar - 2);
                }

                if (A_2 - bar - 1 > 1)
                {
                    int excess = 0;
                    int widest = A_1 - elementWidth - (A_2 - bar - 2);
                    while (widest > A_3)
                    {
                        excess += Combinations(A_1 - elementWidth - widest - 1, A_2 - bar - 3);
                        widest--;
                    }

                    subValue -= excess * (A_2 - 1 - bar);
                }
                else if (A_1 - elementWidth > A_3)
                {
                    subValue--;
                }

                A_0 -= subValue;
                if (A_0 < 0)
                {
                    break;
                }

                elementWidth++;
                narrowMask &= ~(1 << bar);
            }

            A_0 += subValue;
            A_1 -= elementWidth;
            widths[bar] = elementWidth;
            bar++;
        }

        widths[bar] = A_1;
        return TrimAndReverse(widths);
    }

    /// <summary>
    /// Collects from the end and skips zeros until the first nonzero. After Reverse the list keeps
    /// array order with trailing zeros dropped; interior zeros are kept.
    /// </summary>
    private static IntegerList TrimAndReverse(int[] widths)
    {
        IntegerList result = new IntegerList();
        for (int index = widths.Length - 1; index >= 0; index--)
        {
            if (widths[index] != 0 || result.Count != 0)
            {
                result.Add(widths[index]);
            }
        }

        result.Reverse();
        return result;
    }

    /// <summary>
    /// Builds the binomial coefficient by multiplying down from A_0 and dividing by 1, 2, … in
    /// between. A product of k consecutive integers is divisible by k!, so each division is exact.
    /// Example: (5,2) gives 5, then 20/2=10.
    /// </summary>
    private static int Combinations(int A_0, int A_1)
    {
        int larger;
        int smaller;
        if (A_0 - A_1 <= A_1)
        {
            larger = A_1;
            smaller = A_0 - A_1;
        }
        else
        {
            smaller = A_1;
            larger = A_0 - A_1;
        }

        int result = 1;
        int divisor = 1;
        for (int factor = A_0; factor > larger; factor--)
        {
            result *= factor;
            if (divisor <= smaller)
            {
                result /= divisor;
                divisor++;
            }
        }

        while (divisor <= smaller)
        {
            result /= divisor;
            divisor++;
        }

        return result;
    }

    protected BarcodeEncoderBase()
    {
    }
}
