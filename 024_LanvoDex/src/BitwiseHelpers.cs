/*
 * Small integer helpers for shifts, rounding and block copies, plus the static ZigZagOrder table
 * that the static constructor fills once. The copy methods move the first length bytes of count
 * consecutive blocks, taking the blocks either from byte[][] arrays or from the arrays a
 * BlockSource returns through vyp.
 */
using System;

internal class BitwiseHelpers
{
    /// <summary>
    /// Holds 80 entries: the first 64 each lie in 0 to 63 and the last 16 all repeat 63, so an
    /// index up to 79 stays in range and resolves to 63.
    /// </summary>
    public static int[] ZigZagOrder;
    public static int ShiftRight(int value, int shift)
    {
        // Arithmetic shift, so negative values round toward minus infinity, e.g. -5 >> 1 is -3.
        return value >> shift;
    }
    public static int ShiftRightRoundUp(int value, int shift)
    {
        // Adds half of 2^shift before shifting, which rounds to nearest with halves going up:
        // value 6 with shift 2 gives (6 + 2) >> 2 = 2, while value 5 gives (5 + 2) >> 2 = 1.
        return ShiftRight(value + (1 << shift - 1), shift);
    }
    public static int DivideRoundUp(int value, int divisor)
    {
        // Ceiling division for a non-negative value and positive divisor: 10 and 4 give 13 / 4 =
        // 3; a zero divisor throws DivideByZeroException.
        return (value + divisor - 1) / divisor;
    }
    public static int RoundUpToMultiple(int value, int multiple)
    {
        // For value 10 and multiple 8 this gives 17 - 17 % 8 = 16; a value already on a multiple,
        // such as 16, stays 16.
        value += multiple - 1;
        return value - value % multiple;
    }
    public static void CopyBlocks(BlockSource source, int sourceIndex, byte[][] target, int targetIndex, int count, int length)
    {
        for (int i = 0; i < count; i++)
        {
            // Each target block must hold at least length bytes or BlockCopy throws; any bytes
            // past length in a target block are left unchanged.
            System.Buffer.BlockCopy(source.vyp(sourceIndex + i), 0, target[targetIndex + i], 0, length);
        }
    }
    public static void CopyBlocksBetween(BlockSource source, int sourceIndex, BlockSource target, int targetIndex, int count, int length)
    {
        for (int i = 0; i < count; i++)
        {
            System.Buffer.BlockCopy(source.vyp(sourceIndex + i), 0, target.vyp(targetIndex + i), 0, length);
        }
    }
    public static void CopyBlocksArrays(byte[][] source, int sourceIndex, byte[][] target, int targetIndex, int count, int length)
    {
        for (int i = 0; i < count; i++)
        {
            System.Buffer.BlockCopy(source[sourceIndex++], 0, target[targetIndex++], 0, length);
        }
    }
    public BitwiseHelpers()
    {
    }
    static BitwiseHelpers()
    {
        ZigZagOrder = new int[]
        {
            0,
            1,
            8,
            16,
            9,
            2,
            3,
            10,
            17,
            24,
            32,
            25,
            18,
            11,
            4,
            5,
            12,
            19,
            26,
            33,
            40,
            48,
            41,
            34,
            27,
            20,
            13,
            6,
            7,
            14,
            21,
            28,
            35,
            42,
            49,
            56,
            57,
            50,
            43,
            36,
            29,
            22,
            15,
            23,
            30,
            37,
            44,
            51,
            58,
            59,
            52,
            45,
            38,
            31,
            39,
            46,
            53,
            60,
            61,
            54,
            47,
            55,
            62,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63,
            63
        };
    }
}
