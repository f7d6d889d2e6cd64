/// <summary>
/// Holds an error level and mask pattern decoded from a format value. Create matches the value
/// against a lookup table and tolerates a small distance, retrying without the XOR mask if the
/// masked match fails.
/// </summary>
internal class FormatInfo
{
    private int errorLevel;
    private byte maskPattern;

    private FormatInfo(int A_0) {
        // Bits 3 and 4 select the level through a fixed remap: 0→1, 1→0, 2→3, 3→2. For example, 21
        // gives (21>>3)&3 = 2, so level 3, and mask 21&7 = 5.
        int a = A_0 >> 3 & 3;
        int b = a;
        switch (b) {
        case 3:
            errorLevel = 2;
            break;
        case 1:
            errorLevel = 0;
            break;
        default:
            errorLevel = 0;
            break;
        case 0:
            errorLevel = 1;
            break;
        case 2:
            errorLevel = 3;
            break;
        }
        maskPattern = (byte)(A_0 & 7);
    }

    /// <summary>
    /// XORs the two values and sums CodeTables.BitCounts for each of the eight 4-bit nibbles. Find
    /// uses this sum as the distance between two values.
    /// </summary>
    internal static int ComputeChecksum(int A_0, int A_1) {
        A_0 ^= A_1;
        return CodeTables.BitCounts[A_0 & 15] + CodeTables.BitCounts[A_0 >> 4 & 15] + CodeTables.BitCounts[A_0 >> 8 & 15] + CodeTables.BitCounts[A_0 >> 12 & 15] + CodeTables.BitCounts[A_0 >> 16 & 15] + CodeTables.BitCounts[A_0 >> 20 & 15] + CodeTables.BitCounts[A_0 >> 24 & 15] + CodeTables.BitCounts[A_0 >> 28 & 15];
    }

    internal static FormatInfo Create(int A_0) {
        FormatInfo a = FormatInfo.Find(A_0);
        if (a == null) {
            int b = 21522;
            // Find XORs with the same constant again, so this retry compares the unmasked input
            // against the table.
            return FormatInfo.Find(A_0 ^ b);
        }
        return a;
    }

    private static FormatInfo Find(int A_0) {
        int a = 21522;
        int value = A_0 ^ a;
        int bestDistance = int.MaxValue;
        int bestBits = 0;
        for (int i = 0; i < CodeTables.FormatInfoLookup.Length; i++) {
            int[] entry = CodeTables.FormatInfoLookup[i];
            int target = entry[0];
            if (target == value) {
                return new FormatInfo(entry[1]);
            }
            int distance = FormatInfo.ComputeChecksum(value, target);
            // A strict comparison keeps the earliest table entry on ties.
            if (distance < bestDistance) {
                bestBits = entry[1];
                bestDistance = distance;
            }
        }
        // When there is no exact match, the nearest entry is accepted only if its distance is 3 or
        // less.
        if (bestDistance <= 3) {
            return new FormatInfo(bestBits);
        }
        return null;
    }

    internal int ErrorLevel {
        get {
            return this.errorLevel;
        }
    }

    internal byte MaskPattern {
        get {
            return this.maskPattern;
        }
    }
}
