/*
 * Static helpers that change a character's case under the invariant culture, so the result does
 * not depend on the current thread's culture, and test for private-use characters.
 */
using System;
using System.Globalization;

internal class CharCaseUtil
{
   private CharCaseUtil()
   {
   }

   public static char ToUpperInvariant(char A_0)
   {
      return char.ToUpper(A_0, CultureInfo.InvariantCulture);
   }

   public static char ToLowerInvariant(char A_0)
   {
      return char.ToLower(A_0, CultureInfo.InvariantCulture);
   }

   public static bool IsPrivateUse(char A_0)
   {
      return char.GetUnicodeCategory(A_0) == UnicodeCategory.PrivateUse;
   }
}
