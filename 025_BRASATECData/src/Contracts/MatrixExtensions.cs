// Two-dimensional array helpers of the BRASATEC libraries that no part holds, written from their
// callers in 010 (Excel cell blocks arrive as [,] arrays): compare, copy, convert to jagged
// rows, and keep or restore the entries a mask selects; and IndexOf/IndicesOf on any sequence (049).
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC
{
	public static class MatrixExtensions
	{
		/// <summary>True when both arrays have the same shape and equal elements.</summary>
		public static bool CompareTo<T>(this T[,] a, T[,] b)
		{
			if (a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1)) return false;
			return a.Cast<T>().SequenceEqual(b.Cast<T>());
		}

		/// <summary>True when the array holds the same elements as the sequence, in order.</summary>
		public static bool CompareTo<T>(this T[] a, IEnumerable<T> b)
		{
			return a.SequenceEqual(b);
		}

		/// <summary>The position of the first element that matches, else -1.</summary>
		public static int IndexOf<T>(this IEnumerable<T> source, System.Func<T, bool> match)
		{
			int i = 0;
			foreach (var x in source)
			{
				if (match(x)) return i;
				i++;
			}
			return -1;
		}

		/// <summary>The positions of all elements that match, in order.</summary>
		public static IEnumerable<int> IndicesOf<T>(this IEnumerable<T> source, System.Func<T, bool> match)
		{
			return source.Select((x, i) => match(x) ? i : -1).Where(i => i >= 0).ToList();
		}

		public static T[,] Copy<T>(this T[,] matrix) { return (T[,])matrix.Clone(); }

		public static T[][] ToJaggedMatrix<T>(this T[,] matrix)
		{
			var m = new T[matrix.GetLength(0)][];
			for (int i = 0; i < m.Length; i++)
			{
				m[i] = new T[matrix.GetLength(1)];
				for (int j = 0; j < m[i].Length; j++) m[i][j] = matrix[i, j];
			}
			return m;
		}

		/// <summary>The entries (or rows) whose mask flag is set, in order.</summary>
		public static T[] Mask<T>(this T[] array, bool[] mask)
		{
			return array.Where((x, i) => mask[i]).ToArray();
		}

		/// <summary>Undoes Mask: one entry a mask flag, the masked values in the set places, default elsewhere.</summary>
		public static T[] Unmask<T>(this T[] masked, bool[] mask)
		{
			var result = new T[mask.Length];
			for (int i = 0, k = 0; i < mask.Length; i++)
				if (mask[i]) result[i] = masked[k++];
			return result;
		}
	}
}
