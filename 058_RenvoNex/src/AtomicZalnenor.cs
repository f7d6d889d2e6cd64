/*
 * Lock-free read-modify-write helpers for int and reference fields, all built on
 * Interlocked.CompareExchange. Each Fetch* method reads a snapshot, computes a new value from it,
 * and retries while another thread has changed the field in the meantime. On success it returns
 * the value it replaced. The bit helpers sit on top of FetchOr, FetchAnd and FetchXor.
 * ExchangeWithCallback lets the caller supply the update step, which also yields a separate
 * result.
 */
using System;
using System.Threading;

[System.Diagnostics.DebuggerStepThrough]
internal static class AtomicZalnenor {
	public static bool TryCompareSwap(ref int location, int comparand, int value) {
		// CompareExchange returns what the field held before the call, so equality with comparand
		// means the swap took place.
		return Interlocked.CompareExchange(ref location, value, comparand) == comparand;
	}

	public static bool TryCompareSwapOut(ref int location, int comparand, int value, out int original) {
		original = Interlocked.CompareExchange(ref location, value, comparand);
		return original == comparand;
	}

	public static bool TryCompareSwapRef<T>(ref T location, T comparand, T value) where T : class {
		// Casting both sides to object forces a reference comparison, so an == operator overloaded
		// on T cannot change the outcome.
		return (object)Interlocked.CompareExchange<T>(ref location, value, comparand) == (object)comparand;
	}

	public static bool TryCompareSwapRefOut<T>(ref T location, T comparand, T value, out T original) where T : class {
		original = Interlocked.CompareExchange<T>(ref location, value, comparand);
		return (object)original == (object)comparand;
	}

	public static int FetchAnd(ref int location, int value) {
		int current = location;
		int expected;
		do {
			expected = current;
			// If another thread wrote between the read and this call, CompareExchange returns the
			// newer value, which seeds the next attempt. The loop ends only when the returned
			// value equals the snapshot, so the returned current is the value that was replaced.
			current = Interlocked.CompareExchange(ref location, expected & value, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchOr(ref int location, int value) {
		int current = location;
		int expected;
		do {
			expected = current;
			current = Interlocked.CompareExchange(ref location, expected | value, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchXor(ref int location, int value) {
		int current = location;
		int expected;
		do {
			expected = current;
			current = Interlocked.CompareExchange(ref location, expected ^ value, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchAndMasked(ref int location, int value, int mask) {
		int current = location;
		int expected;
		do {
			expected = current;
			// Bits outside mask are dropped before the operation. For example, with location
			// 1111b, mask 0011b and value 0110b, the field becomes 0010b and the call returns
			// 1111b.
			current = Interlocked.CompareExchange(ref location, (expected & mask) & value, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchOrMasked(ref int location, int value, int mask) {
		int current = location;
		int expected;
		do {
			expected = current;
			current = Interlocked.CompareExchange(ref location, (expected & mask) | value, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchXorMasked(ref int location, int value, int mask) {
		int current = location;
		int expected;
		do {
			expected = current;
			current = Interlocked.CompareExchange(ref location, (expected & mask) ^ value, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchAndNotOrMasked(ref int location, int clearBits, int setBits) {
		int current = location;
		int expected;
		do {
			expected = current;
			// Because & binds tighter than |, the new value is (expected & ~clearBits) | setBits,
			// so a bit named in both arguments ends up set. Passing current as comparand is the
			// same as passing expected, since the two are equal at this point.
			current = Interlocked.CompareExchange(ref location, expected & ~clearBits | setBits, current);
		} while (expected != current);
		return current;
	}

	public static bool TrySetBit(ref int location, int bit) {
		// C# uses only the low five bits of the shift count, so bit 32 acts as bit 0. The result
		// says whether the bit was already set before this call.
		int mask = 1 << bit;
		return (FetchOr(ref location, mask) & mask) != 0;
	}

	public static bool TryClearBit(ref int location, int bit) {
		int mask = 1 << bit;
		return (FetchAnd(ref location, ~mask) & mask) != 0;
	}

	public static bool TryToggleBit(ref int location, int bit) {
		int mask = 1 << bit;
		return (FetchXor(ref location, mask) & mask) != 0;
	}

	public static int FetchAddMasked(ref int location, int value, int mask) {
		int current = location;
		int expected;
		do {
			expected = current;
			current = Interlocked.CompareExchange(ref location, (expected & mask) + value, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchMax(ref int location, int value) {
		int current = location;
		int expected;
		do {
			expected = current;
			current = Interlocked.CompareExchange(ref location, Math.Max(expected, value), expected);
		} while (expected != current);
		return current;
	}

	public static int FetchMin(ref int location, int value) {
		int current = location;
		int expected;
		do {
			expected = current;
			current = Interlocked.CompareExchange(ref location, Math.Min(expected, value), expected);
		} while (expected != current);
		return current;
	}

	public static int DecrementIfPositive(ref int location) {
		int current = location;
		int expected;
		do {
			expected = current;
			// A value of zero or below is written back unchanged, so this call never lowers it.
			// The caller learns from a returned value of 0 or less that nothing was taken.
			current = Interlocked.CompareExchange(ref location, expected > 0 ? expected - 1 : expected, expected);
		} while (expected != current);
		return current;
	}

	public static int FetchAddModulo(ref int location, int value, int modulus) {
		int current = location;
		int expected;
		do {
			expected = current;
			// For example, location 8, value 5 and modulus 10 store 3 and return 8. A modulus of 0
			// throws DivideByZeroException, and a negative sum gives a negative remainder.
			current = Interlocked.CompareExchange(ref location, (expected + value) % modulus, expected);
		} while (expected != current);
		return current;
	}

	public static TResult ExchangeWithCallback<TResult, TArg>(ref int location, TArg argument, AtomicZalnenor.UpdateFunc<TResult, TArg> update) {
		TResult result;
		int current = location;
		int expected;
		do {
			expected = current;
			// Under contention update may run several times. The result returned comes from the
			// last call, whose value was the one stored.
			current = Interlocked.CompareExchange(ref location, update(expected, argument, out result), expected);
		} while (expected != current);
		return result;
	}

	/// <summary>
	/// Returns the int to store and reports the caller's result through the out parameter.
	/// </summary>
	internal delegate int UpdateFunc<TResult, TArg>(int current, TArg argument, out TResult result);
}
