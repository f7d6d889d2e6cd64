/*
 * Static helpers over primitive arrays: element-wise equality tests, hex and bracketed text
 * formatting, binary searches over a slice that return the index or the complement of the
 * insertion point, range fill, prefix comparison, resizing copy, and assertion-style checks that
 * throw InvalidOperationException at the first mismatch. The methods share no state beyond the
 * read-only EmptyBytes instance set by the static constructor, so they can be called in any order.
 * Most arithmetic sits in checked blocks, so an integer overflow throws OverflowException instead
 * of wrapping.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;

namespace LanvoDex.Actions
{
	[DebuggerStepThrough]
	internal class ArrayUtilities
	{
		/// <summary>
		/// A single zero-length array, assigned once in the static constructor at the end of the
		/// class.
		/// </summary>
		public static readonly byte[] EmptyBytes;

		/// <summary>
		/// Private, so the class is never instantiated; every member is static.
		/// </summary>
		private ArrayUtilities()
		{
		}

		/// <summary>
		/// Compares lengths first, then elements in order, and returns false at the first differing
		/// index; there is no reference or null shortcut here, so a null argument throws
		/// NullReferenceException.
		/// </summary>
		public static bool ArraysEqual(char[] first, char[] second)
		{
			if (first.Length != second.Length)
			{
				return false;
			}
			int i = 0;
			while (i < first.Length)
			{
				if (first[i] != second[i])
				{
					return false;
				}
				checked
				{
					i++;
				}
			}
			return true;
		}

		public static bool ArraysEqual(byte[] first, byte[] second)
		{
			if (first.Length != second.Length)
			{
				return false;
			}
			int index = 0;
			while (index < first.Length)
			{
				if (first[index] != second[index])
				{
					return false;
				}
				checked
				{
					index++;
				}
			}
			return true;
		}

		public static bool ArraysEqual(int[] first, int[] second)
		{
			checked
			{
				// The same reference, including two nulls, returns true before any Length access;
				// exactly one null returns false.
				if (first == second)
				{
					return true;
				}
				if (first == null || second == null)
				{
					return false;
				}
				if (first.Length != second.Length)
				{
					return false;
				}
				int index = 0;
				while (index < first.Length)
				{
					if (first[index] != second[index])
					{
						return false;
					}
					index++;
				}
				return true;
			}
		}

		/// <summary>
		/// Uses float ==, so a NaN element never matches, not even in the same array, while 0.0f
		/// and -0.0f count as equal.
		/// </summary>
		public static bool ArraysEqual(float[] first, float[] second)
		{
			checked
			{
				if (first.Length != second.Length)
				{
					return false;
				}
				int index = 0;
				while (index < first.Length)
				{
					if (first[index] != second[index])
					{
						return false;
					}
					index++;
				}
				return true;
			}
		}

		public static string FormatBytes(byte[] bytes)
		{
			checked
			{
				if (bytes == null)
				{
					return "";
				}
				return FormatBytes(bytes, 0, bytes.Length);
			}
		}

		/// <summary>
		/// Each byte becomes two uppercase hex digits with no separator, e.g. {0x0A, 0xFF} gives
		/// "0AFF". A count of zero or less gives an empty string, and a slice past the array end
		/// throws IndexOutOfRangeException.
		/// </summary>
		public static string FormatBytes(byte[] bytes, int offset, int count)
		{
			checked
			{
				if (bytes == null)
				{
					return "";
				}
				StringBuilder stringBuilder = new StringBuilder();
				while (count > 0)
				{
					stringBuilder.AppendFormat("{0:X2}", new object[1] { bytes[offset] });
					offset++;
					count--;
				}
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Joins the values with single spaces inside brackets, e.g. "[1.5 2]" for {1.5f, 2f} under
		/// a culture with a dot decimal separator, because Append(float) uses the current culture;
		/// the capacity guesses ten characters per value.
		/// </summary>
		public static string FormatFloats(float[] values)
		{
			checked
			{
				StringBuilder stringBuilder = new StringBuilder(values.Length * 10);
				stringBuilder.Append("[");
				bool isFirst = true;
				float[] array = values;
				foreach (float value in array)
				{
					if (isFirst)
					{
						isFirst = false;
					}
					else
					{
						stringBuilder.Append(" ");
					}
					stringBuilder.Append(value);
				}
				stringBuilder.Append("]");
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Searches only the sorted slice array[start] to array[start+length-1] and returns the
		/// absolute index of a hit. On a miss it returns ~low, the complement of the insertion
		/// point. Example: {1,3,5}, start 0, length 3, key 4: middle 1 (3&lt;4) sets low 2, middle
		/// 2 (5&gt;4) sets high 1, the loop ends and ~2 = -3 comes back. A length of 0 skips the
		/// loop and returns ~start.
		/// </summary>
		public static int BinarySearch(int[] array, int start, int length, int key)
		{
			checked
			{
				int low = start;
				int high = start + length - 1;
				while (low <= high)
				{
					int middle = (low + high) >> 1;
					int value = array[middle];
					if (value == key)
					{
						return middle;
					}
					if (value < key)
					{
						low = middle + 1;
					}
					else
					{
						high = middle - 1;
					}
				}
				return ~low;
			}
		}

		/// <summary>
		/// Same algorithm as the int overload; bytes compare unsigned, so the slice must be sorted
		/// in 0 to 255 order.
		/// </summary>
		public static int BinarySearch(byte[] array, int start, int length, byte key)
		{
			checked
			{
				int low = start;
				int high = start + length - 1;
				while (low <= high)
				{
					int middle = (low + high) >> 1;
					byte value = array[middle];
					if (value == key)
					{
						return middle;
					}
					if (value < key)
					{
						low = middle + 1;
					}
					else
					{
						high = middle - 1;
					}
				}
				return ~low;
			}
		}

		/// <summary>
		/// Same algorithm again; a NaN key fails both == and &lt;, so every step moves high down
		/// and the result is ~start.
		/// </summary>
		public static int BinarySearch(float[] array, int start, int length, float key)
		{
			checked
			{
				int low = start;
				int high = start + length - 1;
				while (low <= high)
				{
					int middle = (low + high) >> 1;
					float value = array[middle];
					if (value == key)
					{
						return middle;
					}
					if (value < key)
					{
						low = middle + 1;
					}
					else
					{
						high = middle - 1;
					}
				}
				return ~low;
			}
		}

		/// <summary>
		/// Writes value into array[offset] through array[offset+count-1]; a count of zero or less
		/// writes nothing, and a slice past the end throws only after the earlier writes are done.
		/// </summary>
		public static void FillRange(byte[] array, byte value, int offset, int count)
		{
			checked
			{
				for (int i = 0; i < count; i++)
				{
					array[i + offset] = value;
				}
			}
		}

		/// <summary>
		/// Compares indexes 0 to count-1 only and never checks lengths, so count must not exceed
		/// either array's length.
		/// </summary>
		public static bool PrefixEquals(byte[] first, byte[] second, int count)
		{
			checked
			{
				for (int i = 0; i < count; i++)
				{
					if (first[i] != second[i])
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// The shared prefix is checked before the lengths, so {a,b} against {a,c,d} reports
		/// element 1, while {a,b} against {a,b,c} reports lengths 2 and 3; equal arrays return
		/// silently.
		/// </summary>
		public static void RequireEqual(char[] first, char[] second)
		{
			checked
			{
				int count = Math.Min(first.Length, second.Length);
				int index = 0;
				while (index < count)
				{
					if (first[index] != second[index])
					{
						throw new InvalidOperationException(string.Format("Expected same elements have different values: element {0} differs, {1} and {2}", new object[3] { index, first[index], second[index] }));
					}
					index++;
				}
				if (first.Length != second.Length)
				{
					throw new InvalidOperationException(string.Format("Expected same sized arrays have different lengths: {0} and {1}", new object[2] { first.Length, second.Length }));
				}
			}
		}

		public static void RequireEqual(byte[] first, byte[] second)
		{
			checked
			{
				int count = Math.Min(first.Length, second.Length);
				int index = 0;
				while (index < count)
				{
					if (first[index] != second[index])
					{
						throw new InvalidOperationException(string.Format("Expected same elements have different values: element {0} differs, {1} and {2}", new object[3] { index, first[index], second[index] }));
					}
					index++;
				}
				if (first.Length != second.Length)
				{
					throw new InvalidOperationException(string.Format("Expected same sized arrays have different lengths: {0} and {1}", new object[2] { first.Length, second.Length }));
				}
			}
		}

		public static void RequireEqual(short[] first, short[] second)
		{
			checked
			{
				int count = Math.Min(first.Length, second.Length);
				int index = 0;
				while (index < count)
				{
					if (first[index] != second[index])
					{
						throw new InvalidOperationException(string.Format("Expected same elements have different values: element {0} differs, {1} and {2}", new object[3] { index, first[index], second[index] }));
					}
					index++;
				}
				if (first.Length != second.Length)
				{
					throw new InvalidOperationException(string.Format("Expected same sized arrays have different lengths: {0} and {1}", new object[2] { first.Length, second.Length }));
				}
			}
		}

		/// <summary>
		/// A pair passes when its absolute difference is at most tolerance: with 0.1, 1.0 and 1.05
		/// pass but 1.0 and 1.2 throw. Element mismatches are reported before a length mismatch.
		/// </summary>
		public static void RequireWithinTolerance(float[] first, float[] second, float tolerance)
		{
			checked
			{
				int count = Math.Min(first.Length, second.Length);
				for (int j = 0; j < count; j++)
				{
					if (Math.Abs(first[j] - second[j]) > tolerance)
					{
						throw new InvalidOperationException(string.Format("Expected same elements have different values: element {0} differs, {1} and {2}, allowed delta {3}", new object[4] { j, first[j], second[j], tolerance }));
					}
				}
				if (first.Length != second.Length)
				{
					throw new InvalidOperationException(string.Format("Expected same sized arrays have different lengths: {0} and {1}", new object[2] { first.Length, second.Length }));
				}
			}
		}

		public static void RequireEqual2(byte[] first, byte[] second)
		{
			checked
			{
				// The lengths are compared before any element is read.
				if (first.Length != second.Length)
				{
					throw new InvalidOperationException(string.Format("Expected same sized arrays have different lengths: {0} and {1}", new object[2] { first.Length, second.Length }));
				}
				for (int i = 0; i < first.Length; i++)
				{
					_ = first[i];
					_ = second[i];
				}
			}
		}

		/// <summary>
		/// Always returns a new array of exactly length elements, zero-padding or truncating:
		/// source {1,2} with length 4 gives {1,2,0,0}, with length 1 gives {1}. A negative length
		/// throws at allocation.
		/// </summary>
		public static byte[] CopyOf(byte[] source, int length)
		{
			checked
			{
				byte[] array = new byte[length];
				if (length > source.Length)
				{
					length = source.Length;
				}
				Array.Copy(source, array, length);
				return array;
			}
		}

		public static int[] ToIntArray(ArrayList list)
		{
			checked
			{
				int[] array = new int[list.Count];
				for (int j = 0; j < array.Length; j++)
				{
					// Unboxing cast, so every element must be a boxed int; any other type throws
					// InvalidCastException and a null element throws NullReferenceException.
					array[j] = (int)list[j];
				}
				return array;
			}
		}

		/// <summary>
		/// Null and zero-length arrays both count as having no elements.
		/// </summary>
		public static bool HasElements(byte[] array)
		{
			if (array == null)
			{
				return false;
			}
			return checked(array.Length > 0);
		}

		public static bool HasElements(string[] array)
		{
			if (array == null)
			{
				return false;
			}
			return checked(array.Length > 0);
		}

		public static string JoinOrEmpty(string[] parts)
		{
			// Null or empty input returns "" through HasElements; otherwise the parts are joined
			// with no separator.
			if (!HasElements(parts))
			{
				return "";
			}
			return string.Join("", parts);
		}

		static ArrayUtilities()
		{
			EmptyBytes = new byte[0];
		}
	}
}
