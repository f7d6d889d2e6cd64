/*
 * Picks code pages that can represent a body of text. Callers call InitCounts first, then the
 * Count methods tally each character into a bucket through CodeTables.kce. The scoring methods
 * then test those tallies against per-bucket bit masks in CodeTables.kca, whose bits stand for
 * CodeTables.kcb entries. Lookups by code-page number hash into CodeTables.kbz and confirm the
 * entry's kcf, also accepting two alias pairs.
 */
using System;
using System.IO;

internal struct CodePageSelector {
   /// <summary>
   /// Built once, when the type is first used, from the kcb entries whose CodePageInfo is found and
   /// loaded; later changes are not seen.
   /// </summary>
   internal static uint ReservedMask = GetInstalledMask();
   private int[] counts;
   private int[] scores;
   /// <summary>
   /// Must run before any Count or scoring method, because a default struct has a null counts
   /// array.
   /// </summary>
   public void InitCounts() {
      counts = new int[CodeTables.kca.Length];
   }
   
   /// <summary>
   /// The modulo hash can land on another entry, so kcf is checked; 255 means the slot is empty.
   /// For example, 28598 is accepted when the slot holds 38598.
   /// </summary>
   public static bool IsEligible(int codePage, bool checkInstalled) {
      byte b = CodeTables.kbz[codePage % CodeTables.kbz.Length];
      if (b == 255) {
         return false;
      }
      int code = CodeTables.kcb[b].kcf;
      if (code != codePage && !(code == 38598 && codePage == 28598) && !(code == 936 && codePage == 54936)) {
         return false;
      }
      if (!checkInstalled) {
         return true;
      }
      return !(0u == (ReservedMask & CodeTables.kcb[b].kcg));
   }

   public static char[] GetCharTable() {
      // Returns a copy, so callers cannot change the shared table.
      return CodeTables.kcc.Clone() as char[];
   }

   public static int[] GetCodes() {
      int[] array = new int[CodeTables.kcb.Length];
      for (int i = 0; i < CodeTables.kcb.Length; i++) {
         array[i] = CodeTables.kcb[i].kcf;
      }
      return array;
   }

   public void ClearCounts() {
      for (int i = 0; i < counts.Length; i++) {
         counts[i] = 0;
      }
   }
   
   public void CountChar(char value) {
      counts[CodeTables.kce[value]]++;
   }

   public void CountChars(char[] buffer, int index, int count) {
      while (count-- != 0) {
         counts[CodeTables.kce[buffer[index]]]++;
         index++;
      }
   }

   public void CountString(string text, int index, int count) {
      while (count-- != 0) {
         counts[CodeTables.kce[text[index]]]++;
         index++;
      }
   }

   /// <summary>
   /// Reads in chunks of at most 1024 and stops early when Read returns 0 at end of input.
   /// </summary>
   public void CountReader(TextReader reader, int count) {
      char[] array = new char[1024];
      while (count != 0) {
         int num = Math.Min(array.Length, count);
         int num2 = reader.Read(array, 0, num);
         if (num2 == 0) {
            break;
         }
         for (int i = 0; i < num2; i++) {
            counts[CodeTables.kce[array[i]]]++;
         }
         count -= num2;
      }
   }

   /// <summary>
   /// Intersects the masks of every bucket that has a nonzero count, so only entries able to hold
   /// all the counted characters survive. The low bit of kcd allows fallback, and its other bits
   /// widen the mask. The loop stops early once the mask is 0.
   /// </summary>
   public int ScoreCandidates(int[] preferred, bool useFallback, bool forceFallback, bool installedOnly) {
      uint mask = uint.MaxValue;
      for (int i = 0; i < counts.Length; i++) {
         if (counts[i] != 0) {
            uint charMask = CodeTables.kca[i];
            if (forceFallback || (useFallback && (CodeTables.kcd[i] & 1u) != 0u)) {
               charMask |= (CodeTables.kcd[i] & 4294967294u);
            }
            mask &= charMask;
            if (mask == 0u) {
               break;
            }
         }
      }
      if (installedOnly) {
         mask &= ReservedMask;
      }
      return FindMatchingCode(ref mask, preferred);
   }

   /// <summary>
   /// Clears the chosen entry's bits from the caller's mask, which lets SelectCodes call it
   /// repeatedly. Preferred codes are tried in order, then the table order is used. A zero mask
   /// gives 65001.
   /// </summary>
   internal static int FindMatchingCode(ref uint mask, int[] preferred) {
      if (mask == 0u) {
         return 65001;
      }
      if (preferred != null) {
         for (int i = 0; i < preferred.Length; i++) {
            byte b = CodeTables.kbz[preferred[i] % CodeTables.kbz.Length];
            if (b == 255 || (mask & CodeTables.kcb[b].kcg) == 0u) {
               continue;
            }
            int code = CodeTables.kcb[b].kcf;
            if (code == preferred[i] || (code == 38598 && preferred[i] == 28598) || (code == 936 && preferred[i] == 54936)) {
               mask &= ~CodeTables.kcb[b].kcg;
               return preferred[i];
            }
         }
      }
      for (int k = 0; k < CodeTables.kcb.Length; k++) {
         if ((mask & CodeTables.kcb[k].kcg) != 0u) {
            mask &= ~CodeTables.kcb[k].kcg;
            return CodeTables.kcb[k].kcf;
         }
      }
      return 65001;
   }

   /// <summary>
   /// Returns one more than the number of set bits, for example 0b1011 gives 4.
   /// </summary>
   internal static int BitLength(uint value) {
      int num = 1;
      while (value != 0u) {
         if ((value & 1u) != 0u) {
            num++;
         }
         value >>= 1;
      }
      return num;
   }

   public int[] SelectCodes(int[] preferred, bool useFallback, bool forceFallback, bool installedOnly) {
      uint mask = uint.MaxValue;
      for (int i = 0; i < counts.Length; i++) {
         if (counts[i] != 0) {
            uint charMask = CodeTables.kca[i];
            if (forceFallback || (useFallback && (CodeTables.kcd[i] & 1u) != 0u)) {
               charMask |= (CodeTables.kcd[i] & 4294967294u);
            }
            mask &= charMask;
            if (mask == 0u) {
               break;
            }
         }
      }
      if (installedOnly) {
         mask &= ReservedMask;
      }
      int num3 = 0;
      // The array has one slot per set bit, plus one for the trailing 65001.
      int[] array = new int[BitLength(mask)];
      while (mask != 0u) {
         array[num3++] = FindMatchingCode(ref mask, preferred);
      }
      array[num3] = 65001;
      return array;
   }

   /// <summary>
   /// Gives the share of counted characters whose bucket mask holds all of the page's bits, for
   /// example 30 of 40 gives 75. The product is widened to long before dividing. An unknown page
   /// leaves total at 0 and returns 0.
   /// </summary>
   public int ComputePercent(int codePage) {
      uint mask = 0u;
      int matched = 0;
      int total = 0;
      byte b = CodeTables.kbz[codePage % CodeTables.kbz.Length];
      if (b != 255) {
         int code = CodeTables.kcb[b].kcf;
         if (code == codePage || (code == 38598 && codePage == 28598) || (code == 936 && codePage == 54936)) {
            mask = CodeTables.kcb[b].kcg;
         }
      }
      if (mask != 0u) {
         for (int i = 0; i < counts.Length; i++) {
            if (mask == (CodeTables.kca[i] & mask)) {
               matched += counts[i];
            }
            total += counts[i];
         }
      }
      if (total == 0) {
         return 0;
      }
      return (int)(matched * 100L / total);
   }

   public int PickBest(bool useFallback, bool forceFallback) {
      if (scores == null) {
         scores = new int[CodeTables.kcb.Length + 1];
      }
      for (int i = 0; i < scores.Length; i++) {
         scores[i] = 0;
      }
      for (int i = 0; i < counts.Length; i++) {
         if (counts[i] != 0) {
            uint charMask = CodeTables.kca[i];
            if (forceFallback || (useFallback && (CodeTables.kcd[i] & 1u) != 0u)) {
               charMask |= (CodeTables.kcd[i] & 4294967294u);
            }
            // Only the bits in this constant are scored, and scores are indexed by bit position.
            charMask &= 260038656u;
            for (int bit = 0; charMask != 0u; bit++) {
               if ((charMask & 1u) != 0u) {
                  scores[bit] += counts[i];
               }
               charMask >>= 1;
            }
         }
      }
      int bestScore = 0;
      int best = 0;
      uint remaining = 260038656u;
      // Reads scores[j] next to kcb[j], so bit j is taken as entry j. Entries with kch set win on
      // a higher score, and an entry whose kcf is 1252 takes ties. The loop ends once the kcg bits
      // of the visited entries have covered the constant.
      for (int j = 0; remaining != 0u; j++) {
         if (CodeTables.kcb[j].kch && scores[j] > bestScore) {
            bestScore = scores[j];
            best = j;
         }
         else if (scores[j] == bestScore && CodeTables.kcb[j].kcf == 1252) {
            best = j;
         }
         remaining &= ~CodeTables.kcb[j].kcg;
      }
      return CodeTables.kcb[best].kcf;
   }

   private static uint GetInstalledMask() {
      uint mask = 0u;
      for (int i = 0; i < CodeTables.kcb.Length; i++) {
         CodePageInfo info;
         if (CodePageInfo.TryGetByCodePage(CodeTables.kcb[i].kcf, out info) && info.IsLoaded()) {
            mask |= CodeTables.kcb[i].kcg;
         }
      }
      return mask;
   }
}
