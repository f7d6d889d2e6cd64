/// <summary>
/// Static array helpers that index without null checks, so a null argument throws
/// NullReferenceException and a bad offset or count throws IndexOutOfRangeException; the private
/// constructor prevents instances.
/// </summary>
internal class ArrayUtil
{
	private ArrayUtil() { }
	public static bool ArrayEquals(char[] first, char[] second)
	{
		int i;

		if (first.Length != second.Length)
		{
			return false;
		}
		for (i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	public static bool ArrayEquals(byte[] first, byte[] second)
	{
		int i;

		if (first.Length != second.Length)
		{
			return false;
		}
		for (i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	public static bool ArrayEquals(float[] first, float[] second)
	{
		int i;

		if (first.Length != second.Length)
		{
			return false;
		}
		// The != test makes a NaN element count as unequal even to itself, while 0f and -0f count
		// as equal.
		for (i = 0; i < first.Length; i++)
		{
            if (first[i] != second[i])
            {
                return false;
            }
		}
		return true;
	}

	public static string ToHexString(byte[] bytes)
	{
		return ToHexString(bytes, 0, bytes.Length);
	}

	public static string ToHexString(byte[] bytes, int offset, int count)
	{
		System.Text.StringBuilder stringBuilder;

        stringBuilder = new System.Text.StringBuilder();
		while (count > 0)
		{
			// Each byte becomes two lowercase hex digits, e.g. 10 becomes "0a", so the result has
			// 2 * count characters, and a count of zero or less gives an empty string.
			stringBuilder.AppendFormat("{0:x2}", bytes[offset]);
			offset++;
			count--;
		}
		return stringBuilder.ToString();
	}

	public static int BinarySearch(int[] array, int index, int length, int value)
	{
		int low;
		int high;
		int mid;
		int current;

		low = index;
		high = index + length - 1;
		while (low <= high)
		{
			// Addition binds tighter than the shift, so this is (low + high) / 2, e.g. low 0 and
			// high 4 give 2.
			mid = low + high >> 1;
			current = array[mid];
			if (current == value)
			{
				return mid;
			}
			if (current < value)
			{
				low = mid + 1;
			}
			else
			{
				high = mid - 1;
			}
		}
		// When the value is missing, the complement of the insertion point is returned, which is
		// always negative; e.g. 5 in {1, 3, 7} ends with low 2 and returns -3, and ~ of the result
		// gives back 2.
		return ~low;
	}

	public static void Fill(byte[] array, byte value, int offset, int count)
	{
		int i;

		for (i = 0; i < count; i++)
		{
			array[i + offset] = value;
		}
	}

	/// <summary>
	/// Only the first count elements are compared, and lengths are not checked, so an array shorter
	/// than count throws.
	/// </summary>
	public static bool ArrayEqualsPrefix(byte[] first, byte[] second, int count)
	{
		int i;

		for (i = 0; i < count; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	public static void Swap(ref byte first, ref byte second)
	{
		byte b = first;
		first = second;
		second = b;
	}

}
