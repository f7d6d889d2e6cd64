/*
 * Culture-independent helpers for case mapping and for testing whether a character is in the
 * Unicode private-use category.
 */
using System;
using System.Globalization;

namespace LanvoDex.Security.ObjectEncryption
{
	internal class CharCase
	{
		private CharCase()
		{
		}

		public static char ToLowerCase(char A_0)
		{
			// The invariant culture gives the same result on every machine, for example 'I'
			// becomes 'i' even under a Turkish culture.
			return char.ToLower(A_0, CultureInfo.InvariantCulture);
		}

		public static char ToUpperCase(char A_0)
		{
			return char.ToUpper(A_0, CultureInfo.InvariantCulture);
		}

		public static bool IsPrivateUse(char A_0)
		{
			return char.GetUnicodeCategory(A_0) == UnicodeCategory.PrivateUse;
		}
	}
}
