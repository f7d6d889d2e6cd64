// Shared helpers of the BRASATEC libraries that no part holds, written from their callers in
// 025, 019, 049 and 010: enum descriptions, array and list helpers, string and number checks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BRASATEC
{
	public static class EnumerationExtensions
	{
		/// <summary>Distinct values in declaration order (aliases are listed once).</summary>
		public static IEnumerable<T> GetValues<T>()
		{
			return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
		}

		/// <summary>The [Description] of the first field with this value, else its name.</summary>
		public static string ToDescription(this Enum value)
		{
			var fields = value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
				.Where(f => Equals(f.GetValue(null), value)).ToArray();
			foreach (var f in fields)
			{
				var att = (DescriptionAttribute)Attribute.GetCustomAttribute(f, typeof(DescriptionAttribute));
				if (att != null) return att.Description;
			}
			return fields.Length > 0 ? fields[0].Name : value.ToString();
		}

		/// <summary>Matches a [Description] first, then a name (as ToString writes it).</summary>
		public static T FromDescription<T>(string description)
		{
			foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
			{
				var att = (DescriptionAttribute)Attribute.GetCustomAttribute(f, typeof(DescriptionAttribute));
				if (att != null && att.Description == description) return (T)f.GetValue(null);
			}
			return FromString<T>(description);
		}

		public static T FromString<T>(string name)
		{
			return (T)Enum.Parse(typeof(T), name.Trim(), true);
		}
	}

	public static class CollectionExtensions
	{
		public static T[][] AllocateMatrix<T>(int size)
		{
			return AllocateMatrix<T>(size, size);
		}

		public static T[][] AllocateMatrix<T>(int rows, int columns)
		{
			var m = new T[rows][];
			for (int i = 0; i < rows; i++) m[i] = new T[columns];
			return m;
		}

		public static int RowCount<T>(this T[][] matrix) { return matrix.Length; }
		public static int RowCount<T>(this T[,] matrix) { return matrix.GetLength(0); }
		public static int ColumnCount<T>(this T[,] matrix) { return matrix.GetLength(1); }

		public static T[] Copy<T>(this T[] array) { return (T[])array.Clone(); }

		public static T[][] Copy<T>(this T[][] matrix)
		{
			return matrix.Select(r => (T[])r.Clone()).ToArray();
		}

		public static void InitializeZero(this double[][] matrix)
		{
			foreach (var r in matrix) Array.Clear(r, 0, r.Length);
		}

		/// <summary>The first <paramref name="count"/> elements (all of them if fewer).</summary>
		public static T[] Truncate<T>(this T[] array, int count)
		{
			return array.Take(count).ToArray();
		}

		/// <summary>True when both arrays have the same length and equal elements.</summary>
		public static bool CompareTo<T>(this T[] a, T[] b)
		{
			return a.Length == b.Length && a.SequenceEqual(b);
		}

		/// <summary>True when both sequences hold equal elements in the same order (049's sensitivity report).</summary>
		public static bool CompareTo<T>(this IEnumerable<T> a, IEnumerable<T> b)
		{
			return a.SequenceEqual(b);
		}

		/// <summary>The elements from <paramref name="start"/> to the end.</summary>
		public static T[] Subset<T>(this T[] array, int start)
		{
			return array.Skip(start).ToArray();
		}

		public static int IndexOf<T>(this IList<T> list, Func<T, bool> match)
		{
			for (int i = 0; i < list.Count; i++)
				if (match(list[i])) return i;
			return -1;
		}

		/// <summary>The values for <paramref name="keys"/> in that order; a missing key gives an empty value or throws.</summary>
		public static string[] GetValuesAsOrderedArray(this Dictionary<string, string> values, IEnumerable<string> keys, bool bThrowIfMissing)
		{
			return keys.Select(k => values.ContainsKey(k) ? values[k]
				: bThrowIfMissing ? throw new KeyNotFoundException(string.Format("The value '{0}' is missing.", k)) : string.Empty).ToArray();
		}

		public static double Median(this IEnumerable<double> values)
		{
			var v = values.OrderBy(x => x).ToArray();
			int n = v.Length;
			if (n == 0) return 0;
			return n % 2 == 1 ? v[n / 2] : (v[n / 2 - 1] + v[n / 2]) / 2;
		}
	}

	public static class StringExtensions
	{
		/// <summary>A copy of the text, null staying null (049 copies labels this way).</summary>
		public static string Copy(this string s) { return s == null ? null : new string(s.ToCharArray()); }

		/// <summary>Elapsed time in words, for example "1 hour, 2 minutes, 3 seconds" (049's report footers).</summary>
		public static string ToFriendlyTimeString(this TimeSpan span)
		{
			var parts = new List<string>();
			if (span.Days > 0) parts.Add(span.Days + (span.Days == 1 ? " day" : " days"));
			if (span.Hours > 0) parts.Add(span.Hours + (span.Hours == 1 ? " hour" : " hours"));
			if (span.Minutes > 0) parts.Add(span.Minutes + (span.Minutes == 1 ? " minute" : " minutes"));
			if (span.Seconds > 0 || parts.Count == 0) parts.Add(span.Seconds + (span.Seconds == 1 ? " second" : " seconds"));
			return string.Join(", ", parts);
		}

		/// <summary>Trim that passes null through.</summary>
		public static string SafeTrim(this string s) { return s == null ? null : s.Trim(); }

		public static bool IsInteger(this string s)
		{
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
		}

		public static bool IsPositiveInteger(this string s)
		{
			return int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out int i) && i > 0;
		}

		public static bool IsNumber(this string s, CultureInfo locale, bool bAllowThousands = true)
		{
			var style = NumberStyles.Float | (bAllowThousands ? NumberStyles.AllowThousands : NumberStyles.None);
			return double.TryParse(s, style, locale, out _);
		}
	}

	public static class NumberExtensions
	{
		/// <summary>False for NaN and infinities.</summary>
		public static bool IsValid(double d) { return !double.IsNaN(d) && !double.IsInfinity(d); }

		/// <summary>Rounds down to a multiple of <paramref name="step"/>.</summary>
		public static double Floor(this double d, double step) { return Math.Floor(d / step) * step; }

		/// <summary>Rounds up to a multiple of <paramref name="step"/>.</summary>
		public static double Ceiling(this double d, double step) { return Math.Ceiling(d / step) * step; }

		/// <summary>The number of decimals the value shows, for example 2 for 3.14 (049's chart axes).</summary>
		public static int GetPrecision(this double d)
		{
			if (!IsValid(d)) return 0;
			string text = d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
			if (text.Contains("E")) text = ((decimal)d).ToString(System.Globalization.CultureInfo.InvariantCulture);
			int dot = text.IndexOf('.');
			return dot < 0 ? 0 : text.Length - dot - 1;
		}
	}

	public static class Statistics
	{
		/// <summary>Kish's effective sample size, (sum w)^2 / sum w^2.</summary>
		public static double EffectiveSampleSize(IEnumerable<double> weights)
		{
			double sum = weights.Sum();
			return sum * sum / weights.Sum(w => w * w);
		}
	}
}
