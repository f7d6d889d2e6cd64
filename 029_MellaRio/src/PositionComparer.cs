/*
 * Orders ColorScale2 objects by ascending Scale() value, and equal values compare as 0.
 */
using System.Collections;

internal class PositionComparer : IComparer {
    public int Compare(object x, object y) {
        ColorScale2 first = (ColorScale2)x;
        ColorScale2 second = (ColorScale2)y;
        if (first.Scale() < second.Scale())
            return -1;
        if (first.Scale() > second.Scale())
            return 1;
        return 0;
    }

    public PositionComparer() {
    }
}
