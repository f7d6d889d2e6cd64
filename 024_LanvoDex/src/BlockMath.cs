/*
 * Integer helpers for block-based processing: shifts with and without rounding, ceiling division,
 * rounding up to a multiple, row-by-row byte copies and a position table.
 */
using System;

internal class BlockMath
{
	public static int[] ZigZagOrder;

	public static int ShiftRight(int value, int shift) {
		return value >> shift;
	}

	public static int RoundedShiftRight(int value, int shift) {
		// Adding half of 2^shift first rounds to the nearest value, so 5 with shift 1 becomes 6 >>
		// 1 = 3; shift must be at least 1.
		return ShiftRight(value + (1 << shift - 1), shift);
	}

	public static int CeilDivide(int value, int divisor) {
		// Meant for positive inputs: 10 over 8 gives 17 / 8 = 2.
		return (value + divisor - 1) / divisor;
	}

	public static int RoundUpToMultiple(int value, int multiple) {
		value += multiple - 1;
		// For example, 10 rounded to a multiple of 8 gives 17 - 17 % 8 = 16.
		return value - value % multiple;
	}

	/// <summary>
	/// Copies the first length bytes of each row, and ChunkedBytes rows are resolved through its
	/// index table.
	/// </summary>
	public static void CopyRows(ChunkedBytes source, int sourceRow, byte[][] destination, int destinationRow, int rowCount, int length) {
		for (int row = 0; row < rowCount; ) {
			Buffer.BlockCopy(source.GetRow(sourceRow + row), 0, destination[destinationRow + row], 0, length);
			row++;
		}
	}

	public static void CopyRows(ChunkedBytes source, int sourceRow, ChunkedBytes destination, int destinationRow, int rowCount, int length) {
		for (int row = 0; row < rowCount; ) {
			Buffer.BlockCopy(source.GetRow(sourceRow + row), 0, destination.GetRow(destinationRow + row), 0, length);
			row++;
		}
	}

	public static void CopyRows(byte[][] source, int sourceRow, byte[][] destination, int destinationRow, int rowCount, int length) {
		for (int row = 0; row < rowCount; ) {
			Buffer.BlockCopy(source[sourceRow++], 0, destination[destinationRow++], 0, length);
			row++;
		}
	}

	static BlockMath() {
		// Entries past index 63 repeat 63, so an index that overshoots still lands on the last
		// position.
		ZigZagOrder = new int[] { 0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28, 35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63, 63 };
	}
}
