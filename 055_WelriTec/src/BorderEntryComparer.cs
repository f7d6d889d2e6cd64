/*
 * Orders BorderEntry objects ascending by subtracting one weighted integer key from the other.
 */
using System;
using System.Collections;
using WelriTec.Formatting;

internal class BorderEntryComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        BorderEntry blockX = (BorderEntry)x;
        BorderEntry blockY = (BorderEntry)y;

        Border borderX = (Border)blockX.ᜃ();
        Border borderY = (Border)blockY.ᜃ();

        // Weights 1000, 100 and 10 fold four values into one key; e.g. 2, 3, flag 1, 4 give 2314.
        int retValX = blockX.ᜀ() * 1000 + blockX.ᜁ() * 100 + (borderX == null ? 1 : 0) * 10 + (int)blockX.ᜂ();
        int retValY = blockY.ᜀ() * 1000 + blockY.ᜁ() * 100 + (borderY.Equals(new Border()) ? 1 : 0) * 10 + (int)blockY.ᜂ();

        return retValX - retValY;
    }
}
